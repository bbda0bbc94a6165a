/*
 * Manages the Yahoo sign-in session and widget subscriptions as a lazily created singleton.
 * Callers queue jobs or ticket-driven service requests, and the worker side calls back into
 * processJob or the service-request overrides, which finish by returning the ticket with a result
 * code. Session info, association and phone-number checks build query URLs and read key=value
 * lines from the reply, while page sharing and widget jobs exchange WBXML. Sign-in state lives in
 * static flags mirrored into StorageManager, so the static constructor restores them at class load
 * and the setters write them back on each change. When widget icons must be preloaded first, a
 * second ticket is queued and ticketReturned finishes the original job, while a login reminder is
 * driven by counters kept in stored data.
 */
using System;

using javaNet.io;
using javaNet.lang;
using javaNet.util;
using com.yahoo.go;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.util;
using com.yahoo.go.net;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.skinui;

using Boolean = javaNet.lang.Boolean;
using Exception = System.Exception;

namespace com.yahoo.go.app
{
	/// <summary>
	/// Singleton manager for account and widget work; as an ITicketListener it receives the
	/// icon-preload tickets it queues itself, so ticketReturned can complete the original widget
	/// job once the icons are loaded.
	/// </summary>
	public class YahooManager : AbstractManager, ITicketListener
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		// ticket results, as the AbstractManager.TICKET_RC_* codes
		public const int YAHOO_MANAGER_OK = TICKET_RC_SUCCESS;
		public const int YAHOO_MANAGER_CANCELLED = TICKET_RC_CANCELED;
		public const int YAHOO_MANAGER_ERROR = TICKET_RC_SERVER_ERROR;
		public const int YAHOO_MANAGER_DEVICE_NOT_RELIABLE = TICKET_RC_NETWORK_PROBLEM;
		
		// job ids
		public const int JOBID_LOGIN = 2;
		public const int JOBID_LOGOUT = 4;
		public const int JOBID_RESET_APPLICATION = 5;
		public const int JOBID_SESSION_INFO_MANAGER = 7;
		public const int JOBID_SHARE_THIS_PAGE = 8;
		public const int JOBID_ASSOCIATE_RALLALIN_MANAGER = 9;		
		public const int JOBID_MSISDN_VERIFICATION_RALLALIN_MANAGER = 10;	
		public const int JOBID_MSISDN_IS_VERIFIED_RALLALIN_MANAGER = 11;	
		
		/// <summary>
		/// processJob does not handle the widget job ids; subscribeWidget and related methods set
		/// them on a ticket, and the service-request overrides below switch on them to pick the
		/// gallery API, build the body and parse the reply.
		/// </summary>
		private const int JOBID_WIDGET_SUBSCRIBE = 12;
		private const int JOBID_WIDGET_UNSUBSCRIBE = 13;
		private const int JOBID_WIDGET_SET_CAROUSEL_FLAG = 14;
		public const int JOBID_WIDGET_SUBSCRIPTION_CHECK = 15;
		public const int JOBID_WIDGET_SUBSCRIPTION_SYNC = 16;
		
		// tickets
		internal const int TICKET_PRELOAD_ICONS = 67;
		
		/// <summary>
		/// Caps login attempts in processLogin: the loop retries only while counter &lt; 15, so at
		/// most 15 attempts run, with 14 pauses of 7.5 seconds between them.
		/// </summary>
		internal const int RETRY_TOTAL_NUMBER = 15;
		
		private AppCfgMgr m_appCfgMgr;
		/// <summary>
		/// Set once http.login succeeds or in finishSignUp, and cleared at the end of processLogin;
		/// isLoggedIn ORs it with s_loggedIn, so code running during sign-in already sees a
		/// logged-in state.
		/// </summary>
		private static bool s_logInSuccessfull = false;
		/// <summary>
		/// Set after an associate request succeeds, so sendAssociateRallaLin queues no second one;
		/// processLogin clears it at the start of each sign-in.
		/// </summary>
		private static bool s_assocAlreadySent = false;

		/// <summary>
		/// Last panel passed to addCustomizeEvent; repeated events from the same panel are ignored,
		/// and showLoginReminder only acts when it is non-null, clearing it on each call.
		/// </summary>
		private static PanelController s_loginReminderLastPanel;
		// used for the storaging of infos for showing login reminder
		private const string RMS_LOGIN_REMINDER_STATS = "lrs";
		/// <summary>
		/// Slots of the stored reminder array: events added since the last showLoginReminder call,
		/// time of the last query that showed nothing, running total, and the event string to show.
		/// </summary>
		private const int LOGIN_REMINDER_STATS_ADDED_EVENTS = 0;
		private const int LOGIN_REMINDER_STATS_LAST_QUERY = 1;
		private const int LOGIN_REMINDER_STATS_TOTAL_EVENTS = 2;
		private const int LOGIN_REMINDER_STATS_EVENT_STRING = 3;
		private const int ARRAY_LENGTH_LOGIN_REMINDER_STATS = 4;
		/// <summary>
		/// showLoginReminder returns the event string once the stored total plus newly added events
		/// exceeds this value, that is, reaches 4.
		/// </summary>
		private const int MIN_LOGIN_REMINDER_EVENTS = 3;
		private const int MIN_LOGIN_REMINDER_QUERIES = 3;
		/// <summary>
		/// 3 × 24 × 60 × 60 × 1000 = 259,200,000; needToVerifyMSISDN compares the stored
		/// verification timestamp plus this value against the current time.
		/// </summary>
		private const long WAIT_TIME_FOR_VERIFICATION = 259200000L; // 3 days in ms
		
		public const int YAHOO_SIGIN_IN_FINISHED_CALLBACK_TICKET = 10245;
		
		/// <summary>
		/// Holds the singleton for getInstance; when its get() yields null, a new manager is built
		/// and wrapped again.
		/// </summary>
		private static com.yahoo.go.util.RallaLinWeakReference ym_instance = null;
		
		// rms keys
		public const string RMS_OBJECT_KEY_RECENT_ACTIVITY = "YM_recentAct";
		/// <summary>
		/// Keys for StorageManager data objects; signInWasInProgress and getYID read the
		/// sign-in-in-progress and YID entries back after a restart.
		/// </summary>
		public const string RMS_OBJECT_KEY_SIGN_IN_INPROGRESS = "YM_si_progress";
		public const string RMS_OBJECT_KEY_SIGN_YID = "YM_keyid";
		public const string RMS_OBJECT_KEY_VERIFIED_MSISDN = "YM_msisdn";
		public const string RMS_OBJECT_KEY_NEED_TO_VERIFY_MSISDN = "YM_V_msisdn";
		
		public static string FLAG_LOADED_ALLICONS = "y.go.cfg.iconsloaded";

		
		/// <summary>
		/// Used by the service response parsers
		/// </summary>
		public const int IDX_WIDGET_ID = 0;
		public const int IDX_WIDGET_TYPE = 1;
		public const int IDX_WIDGET_NAME = 2;
		public const int IDX_WIDGET_ICON = 3;
		public const int IDX_WIDGET_ICON_SIGNATURE = 4;
		public const int IDX_WIDGET_DEFAULT_BUBBLE = 5;
		public const int IDX_WIDGET_ENTRY_POINTS = 6;
		public const int IDX_WIDGET_IS_SUBSCRIBED = 7;
		public const int IDX_WIDGET_IS_CAROUSEL = 8;
		/// <summary>
		/// Each widget is an object[] of this length, indexed by the IDX_WIDGET_* constants.
		/// parseWidget fills the slots, collectURLs reads the icon, signature and bubble slots, and
		/// getDefaultWidgetList sets only id, name, icon and carousel flag.
		/// </summary>
		public const int ARRAY_LENGTH_WIDGET = 9;
		
		public const int IDX_BUBBLE_ICON = 0;
		public const int IDX_BUBBLE_ICON_SIGNATURE = 1;
		public const int IDX_BUBBLE_ICON_FULLSIZE = 2;
		public const int IDX_BUBBLE_TEXT = 3;
		/// <summary>
		/// Bubble arrays come from parseBubble; the full-size slot holds Boolean.TRUE or null,
		/// which collectURLs uses to choose the icon list.
		/// </summary>
		private const int ARRAY_LENGTH_BUBBLE = 4;
		
		public const int IDX_ENTRY_POINT_LABEL = 0;
		public const int IDX_ENTRY_POINT_URI = 1;
		public const int IDX_ENTRY_POINT_DEFAULT = 2;
		/// <summary>
		/// Entry-point arrays come from parseEntryPoint and hold a label, a URI and a Boolean
		/// default flag.
		/// </summary>
		public const int ARRAY_LENGTH_ENTRY_POINT = 3;
		
		/// <summary>
		/// Static account flags shared by every caller; s_recentActivity is refreshed by
		/// needToSignIn, and the other flags are restored by the static constructor below.
		/// </summary>
		public static bool s_hiddenAccountVerified = false;
		public static bool s_recentActivity = false;
		private static bool s_loggedIn = false;
		public static bool s_verifiedMSISDN = false;
		/// <summary>
		/// -1 marks the upgrade counters as unset; the static constructor resets both to -1 if
		/// either is missing, and _isVerifiedMSISDN starts them at 0 and at the current start
		/// number.
		/// </summary>
		public static int s_upgradeAccountCounter = -1;
		public static int s_upgradeAccountStartCounter = -1;
		
		
		/** static initializer called at class loading time */
		static YahooManager()
		{
			// Any failure while restoring is swallowed, leaving the field defaults above in place.
			try
			{
				// A missing stored object leaves the corresponding flag at its default false.
				Boolean b = (Boolean) StorageManager.getProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_LOGGED_IN);
				
				if (b != null)
				{
					s_loggedIn = b.booleanValue();
				}
				
				b = (Boolean) StorageManager.getProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_ACCOUNT_VERIFIED);
				
				if (b != null)
				{
					s_hiddenAccountVerified = b.booleanValue();
				}				
				
				b = (Boolean) StorageManager.getProtectedObject_NE(StorageManager.OBJECT_MSISDN_ACCOUNT_VERIFIED);
				
				if (b != null)
				{
					s_verifiedMSISDN = b.booleanValue();
				}

				
				Integer upgradeAccountCounter = (Integer) StorageManager.getProtectedObject_NE(StorageManager.OBJECT_UPGRADE_ACCOUNT_TIME);
				
				if (upgradeAccountCounter != null)
				{
					s_upgradeAccountCounter = upgradeAccountCounter.intValue();
				}
				
				upgradeAccountCounter = (Integer) StorageManager.getProtectedObject_NE(StorageManager.OBJECT_UPGRADE_ACCOUNT_START_COUNTER);
				
				if (upgradeAccountCounter != null)
				{
					s_upgradeAccountStartCounter = upgradeAccountCounter.intValue();
				}		
				
				// Keeps the two counters consistent: if only one was stored, for example counter 5
				// but no start counter, both become -1 and are written back, so the pair is always
				// stored together.
				if (s_upgradeAccountCounter == -1 || s_upgradeAccountStartCounter == -1)
				{
					s_upgradeAccountCounter = s_upgradeAccountStartCounter = -1;
					storeUpgradeAccountCounter();
				}
				
			}
			catch (Exception e)
			{
			}
		}
		
		/** private constructor */
		private YahooManager() : base("yahoo", "1.0.0")
		{
		}
		
		/**
		* Return the singleton instance of this class.
		*
		* @param  createIfNecessary  if <code>true</code> a new instance is created if
		*                            one doesn't exist already
		* @return YahooManager instance or <code>null</code> if it doesn't exist and
		*         createIfNecessary is set to <code>false</code>
		*/
		public static YahooManager getInstance(bool createIfNecessary)
		{
			// Returns the existing instance while the stored reference still yields one; otherwise
			// it returns null unless createIfNecessary is true.
			YahooManager m = null;
			
			if (ym_instance != null)
			{
				m = (YahooManager) ym_instance.get();
			}
			
			if (createIfNecessary && m == null)
			{
				m = new YahooManager();
				// The held reference is replaced whenever a new manager is built, so later calls
				// share this instance for as long as get() returns it.
				ym_instance = new com.yahoo.go.util.RallaLinWeakReference(m);
			}
			
			return m;
		}
		
		public virtual void resetConfigManager()
		{
			// Only flags the config manager for re-creation; if no manager is set, nothing
			// happens.
			if (m_appCfgMgr != null)
			{
				m_appCfgMgr.m_reCreateManager = true;
			}
		}
		
		public static bool isLoggedIn()
		{
			// True if a login was persisted earlier or one is completing right now in processLogin
			// or finishSignUp.
			return (s_loggedIn || s_logInSuccessfull);
		}
		
		public static void setLogIn(bool loggedIn)
		{
			// The in-memory flag and the stored object are kept in step: true stores Boolean.TRUE,
			// while false deletes the entry rather than storing false, so a missing entry reads as
			// logged out when the static constructor runs.
			s_loggedIn = loggedIn;
			
			if (loggedIn)
			{
				StorageManager.storeProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_LOGGED_IN, Boolean.TRUE);
			}
			else
			{
				StorageManager.deleteProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_LOGGED_IN);
			}
		}
		
		public static bool isHiddenAccountVerfied()
		{
			return s_hiddenAccountVerified;
		}
		
		/// <summary>
		/// Same store-or-delete scheme as setLogIn, applied to the hidden-account flag that the
		/// static constructor reads back.
		/// </summary>
		public static void setAccocuntVerified(bool verified)
		{
			s_hiddenAccountVerified = verified;
			
			if (verified)
			{
				StorageManager.storeProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_ACCOUNT_VERIFIED, Boolean.TRUE);
			}
			else
			{
				StorageManager.deleteProtectedObject_NE(StorageManager.OBJECT_YAHOO_MANAGER_ACCOUNT_VERIFIED);
			}
		}
		
		/// <summary>
		/// Same scheme again for the phone-number verification flag; _getSessionInfo calls it with
		/// every session reply.
		/// </summary>
		public static void setMsisdnVerified(bool verified)
		{
			s_verifiedMSISDN = verified;
			
			if (verified)
			{
				StorageManager.storeProtectedObject_NE(StorageManager.OBJECT_MSISDN_ACCOUNT_VERIFIED, Boolean.TRUE);
			}
			else
			{
				StorageManager.deleteProtectedObject_NE(StorageManager.OBJECT_MSISDN_ACCOUNT_VERIFIED);
			}
		}
		
		/// <summary>
		/// Uses the plain data store with STORE_NOW rather than the protected store; needToSignIn
		/// reads the value back from there.
		/// </summary>
		public static void setRecentActivity(bool recentActivity)
		{
			s_recentActivity = recentActivity;
			
			if (recentActivity)
			{
				StorageManager.storeDataObject_NE(RMS_OBJECT_KEY_RECENT_ACTIVITY, new Boolean(s_recentActivity), StorageManager.STORE_NOW);
			}
			else
			{
				StorageManager.deleteDataObject_NE(RMS_OBJECT_KEY_RECENT_ACTIVITY);
			}
		}
		
		/// <summary>
		/// Writes both counters unconditionally, -1 values included, so the pair on disk matches
		/// memory.
		/// </summary>
		public static void storeUpgradeAccountCounter()
		{
			Integer upgradeAccountCounter = new Integer(s_upgradeAccountCounter);
			StorageManager.storeProtectedObject_NE(StorageManager.OBJECT_UPGRADE_ACCOUNT_TIME, upgradeAccountCounter);
			
			upgradeAccountCounter = new Integer(s_upgradeAccountStartCounter);
			StorageManager.storeProtectedObject_NE(StorageManager.OBJECT_UPGRADE_ACCOUNT_START_COUNTER, upgradeAccountCounter);
		}
		
		public virtual void login(Ticket ticket, string username, string password, string regUser)
		{
			// Requires a ticket and a non-blank username and password; regUser is optional and
			// only changes the parameter count.
			if (ticket != null && username != null && username.Trim().Length > 0 && password != null && password.Trim().Length > 0)
			{
				if (regUser == null || regUser.Trim().Length == 0)
				{
					// Two parameters make processJob call processLogin with a null regUser; three
					// pass regUser along, which enables the retry loop there.
					queueLoginJob(this, ticket, JOBID_LOGIN, new string[]{username, password});
				}
				else
				{
					queueLoginJob(this, ticket, JOBID_LOGIN, new string[]{username, password, regUser});
				}
			}
			else if (ticket != null)
			{
				// Invalid credentials are reported through the ticket with code 12, the code this
				// class returns for missing or malformed input; without a ticket the call does
				// nothing.
				returnTicket(ticket, 12);
			}
		}
		
		public virtual void logout(Ticket ticket)
		{
			// Queued through addNonCancelableJob; processJob routes it to processLogout with the
			// same ticket.
			addNonCancelableJob(this, ticket, JOBID_LOGOUT, null);
		}
		
		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
			// Runs the jobs queued by this manager; ids with no case here, JOBID_RESET_APPLICATION
			// among them, fall through without returning the ticket.
			switch (job)
			{
				
				
				case JOBID_LOGIN: 
					if (params_Renamed != null)
					{
						// The parameter count set in login decides whether regUser is passed; any
						// other count, or a null array, returns code 12.
						if (params_Renamed.Length == 2)
						{
							processLogin(ticket, params_Renamed[0].ToString(), params_Renamed[1].ToString(), null, http);
						}
						else if (params_Renamed.Length == 3)
						{
							processLogin(ticket, params_Renamed[0].ToString(), params_Renamed[1].ToString(), params_Renamed[2].ToString(), http);
						}
						else
						{
							returnTicket(ticket, 12);
						}
					}
					else
					{
						returnTicket(ticket, 12);
					}
					break;
				
				
				case JOBID_LOGOUT: 
					processLogout(ticket);
					break;
				
				
				
				case JOBID_SESSION_INFO_MANAGER: 
					// Session info is requested with the provider value held by RallaLin.
					_getSessionInfo(ticket, RallaLin.s_prov, http);
					break;
				
				
				case JOBID_SHARE_THIS_PAGE: 
					processShareThisPage(ticket, serializer, parser, params_Renamed, http);
					break;
				
				
				case JOBID_ASSOCIATE_RALLALIN_MANAGER: 
					// this job is used after anonymous 'T' login to associate this session with a YId.
					// first param is the flag whether to merge with the old account or not.
					if (params_Renamed != null && params_Renamed.Length > 0)
					{
						// params[0] is the merge flag as a Boolean; the panel and sign-in entries
						// queued by sendAssociateRallaLin are not read here. Without parameters,
						// merging defaults to true.
						_sendAssociateRallaLin(ticket, RallaLin.s_prov, ((Boolean)params_Renamed[0]).booleanValue(), null, true, http);
					}
					else
					{
						_sendAssociateRallaLin(ticket, RallaLin.s_prov, true, null, true, http);
					}
					break;
				
				
				case JOBID_MSISDN_VERIFICATION_RALLALIN_MANAGER: 
					if (params_Renamed != null && params_Renamed.Length > 0)
					{
						// params[0] is the phone number queued by verifyMSISDN.
						_verifyMSISDN(ticket, (string) params_Renamed[0], http);
					}
					else
					{
						returnTicket(ticket, 12);
					}
					break;
				
				
				case JOBID_MSISDN_IS_VERIFIED_RALLALIN_MANAGER: 
					_isVerifiedMSISDN(ticket, http);
					break;
				
				
			}
		}
		
		/// <summary>
		/// Signs in over HTTP, provisions, optionally starts UDP push and marks RallaLin as logged
		/// in. The finally block returns the ticket exactly once, with OK, with 15 for the
		/// resource-error response, or with YAHOO_MANAGER_ERROR.
		/// </summary>
		internal virtual void  processLogin(Ticket ticket, string yahooId, string password, string regUser, YHttp http)
		{
			int returnCode = - 1;
			
			try
			{
				// Flags a sign-in in progress to YHttp for the whole attempt, retries included; it
				// is cleared only after the ticket is returned.
				YHttp.s_signInInProgress = true;
				// Each new sign-in allows one more associate request.
				s_assocAlreadySent = false;
				
				bool needToRetry;
				int counter = 0;
				
				// Each pass tries login, provisioning and RallaLin login; needToRetry is reset at
				// the top, so only the catch block can ask for another pass.
				do 
				{
					needToRetry = false;
					counter++;
					
					try
					{
						// Skips the credential exchange if YHttp already holds a session, for
						// example on a retry after login succeeded but provisioning threw.
						if (!YHttp.isLoggedIn())
						{
							http.login(yahooId, password, PhoneConstants.SupportHTTPS);
						}
						
						// Set before provisioning, so isLoggedIn already reports true to code run
						// by provision and RallaLin.login.
						s_logInSuccessfull = true;
						http.provision(0);
						
						if (RallaLin.s_rallalin.isPushEmailEnabled())
						{
							YUDP.startUDP();
						}
						
						RallaLin.login(true, false);
					}
					catch (Exception e)
					{
						// A YHttpException never retries; only the resource-error response code
						// maps to 15, and other codes leave returnCode at -1, which ends as
						// YAHOO_MANAGER_ERROR.
						if (e is YHttpException)
						{
							if (((YHttpException) e).getRespCode() == HttpStateCodes.MABC00_SVC_LOGIN_FAILED_RESOURCE_ERROR)
							{
								// Resource Error - Sorry, we are unable to access your account right now. Please login again later.
								returnCode = 15;
								needToRetry = false;
							}
						}
						else if (counter < RETRY_TOTAL_NUMBER && regUser != null && regUser.Equals(yahooId))
						{
							// Other exceptions retry only for a freshly registered user whose id
							// matches yahooId, waiting 7.5 seconds per pass; with
							// RETRY_TOTAL_NUMBER at 15, that adds up to 105 seconds of waiting.
							needToRetry = true;
							try
							{
								// Any exception from the pause is ignored, and the loop goes on to
								// the next attempt.
								WMUtils.Sleep(7500);
							}
							catch (Exception ex)
							{
							}
						}
						
						// On a final failure, both RallaLin and YHttp are logged out so that no
						// half-open session remains; errors from the logout are ignored.
						if (!needToRetry)
						{
							RallaLin.login(false, false);
							
							try
							{
								YHttp.logout();
							}
							catch (Exception ex)
							{
							}
						}
					}
				}
				while (needToRetry);
				
				// Success is judged by RallaLin's state after the loop, not by the absence of an
				// exception, and a code already set by the catch block is kept.
				if (RallaLin.loggedIn() && returnCode == - 1)
				{
					returnCode = YAHOO_MANAGER_OK;
				}
				else if (returnCode == - 1)
				{
					returnCode = YAHOO_MANAGER_ERROR;
				}
			}
			catch (Exception e)
			{
				// Unexpected failures outside the inner try still give the ticket an error code
				// instead of -1.
				if (returnCode == - 1)
				{
					returnCode = YAHOO_MANAGER_ERROR;
				}
			}
			finally
			{
				// The token write-back runs before the ticket is returned, whether or not the
				// login succeeded.
				YHttp.writeBackTokenIfNecessary();
				returnTicket(ticket, returnCode);
			}
			
			// These resets run after returnTicket, so a listener reacting to the ticket still sees
			// both flags set.
			YHttp.s_signInInProgress = false;
			s_logInSuccessfull = false;
		}
		
		/// <summary>
		/// Logs out of YHttp, closes the UDP channel and clears RallaLin only when RallaLin reports
		/// a login; otherwise it just returns OK. Any other exception returns YAHOO_MANAGER_ERROR.
		/// </summary>
		internal virtual void  processLogout(Ticket ticket)
		{
			try
			{
				if (RallaLin.loggedIn())
				{
					YHttp.logout();
					
					try
					{
						// An IOException while closing UDP is ignored, so RallaLin is still marked
						// as logged out.
						YUDP.udpClose();
					}
					catch (System.IO.IOException ex)
					{
					}
					
					RallaLin.login(false, false);
				}
				
				returnTicket(ticket, YAHOO_MANAGER_OK);
			}
			catch (Exception e)
			{
				returnTicket(ticket, YAHOO_MANAGER_ERROR);
			}
		}
		
		/// <summary>
		/// Performs the same logout steps as processLogout without a ticket, stops the worker
		/// thread, then asks RallaLin to reset. The result reports whether the caller must create a
		/// new manager, and it is false if the reset throws.
		/// </summary>
		public virtual bool processResetApplication()
		{
			bool needToCreateManager = false;
			
			try
			{
				if (RallaLin.loggedIn())
				{
					YHttp.logout();
					
					try
					{
						YUDP.udpClose();
					}
					catch (System.IO.IOException ex)
					{
					}
					
					RallaLin.login(false, false);
				}
				
				// Stopping the worker is inside the first try, so a logout failure skips it, but
				// the reset below still runs.
				RallaLin.stopWorkerThread(true);
			}
			catch (Exception e)
			{
			}
			
			try
			{
				needToCreateManager = RallaLin.s_rallalin.resetApplication();
			}
			catch (Exception e)
			{
			}
			
			return needToCreateManager;
		}
		
		
		/// <summary>
		/// Sends the associate request up to three times. A 301 reply has already switched the host
		/// inside _sendAssociateRallaLinToServer, so after a one-second pause the next pass goes to
		/// the new host. 200 gives OK, any other code gives YAHOO_MANAGER_DEVICE_NOT_RELIABLE, and
		/// three 301s in a row also end as DEVICE_NOT_RELIABLE.
		/// </summary>
		private int _sendAssociateRallaLin(Ticket ticket, string prov, bool merge, string oldToken, bool b_returnTicket, YHttp http)
		{
			int rc = YAHOO_MANAGER_DEVICE_NOT_RELIABLE;
			
			for (int redirect_retry_count = 0; redirect_retry_count < 3; redirect_retry_count++)
			{
				int response_code = _sendAssociateRallaLinToServer(ticket, prov, merge, oldToken, b_returnTicket, http);
				if (response_code == 301)
				{
					// redirect is happening (QA environment only)
					// and retry here.
					try
					{
						WMUtils.Sleep(1000);
					}
					catch (System.Threading.ThreadInterruptedException te)
					{
					}
				}
				else if (response_code == 200)
				{
					// if we sent off the associate RallaLin, we don't need to send it off again
					// once we switch to regular api. The reason why we need a flag, this
					// method is being called from multiple places.
					rc = YAHOO_MANAGER_OK;
					break;
				}
				else
				{
					rc = YAHOO_MANAGER_DEVICE_NOT_RELIABLE;
					break;
				}
			}
			
			// Marks the association as done, so sendAssociateRallaLin will not queue it again
			// until processLogin clears the flag.
			if (rc == YAHOO_MANAGER_OK)
			{
				s_assocAlreadySent = true;
			}
			
			// With b_returnTicket false, the caller gets only the int result and the ticket is
			// left untouched.
			if (b_returnTicket)
			{
				returnTicket(ticket, rc);
			}
			
			return rc;
		}
		
		
		/// <summary>
		/// Builds the association URL from host, IMEI, app name and version, merge flag and the
		/// optional intl, prov and ygohid values, then reads a status line followed by key=value
		/// lines. Only app and appver go through urlEncode; the other values are appended as they
		/// are.
		/// </summary>
		private int _sendAssociateRallaLinToServer(Ticket ticket, string prov, bool merge, string oldToken, bool b_returnTicket, YHttp http)
		{
			// 500 stands for any failure: an unreadable reply, an empty first line and an
			// exception all end with this code.
			int respCode = 500;
			
			// The api type and request tag are set on the YHttp object before getInputStream uses
			// it for this request.
			http.apiType = api;
			http.apiReqType = "T:assocygo";
			
			StringBuffer sb = new StringBuffer("http://");
			sb.append(YHttp.getRallaLinHost()).append("/dgw/fr/assocygo?imei=");
			sb.append(YHttp.getImei());
			sb.append("&app=");
			sb.append(YHttp.urlEncode("Go"));
			sb.append("&appver=");
			sb.append(YHttp.urlEncode(RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version));
			
			sb.append("&merge=");
			if (merge)
			{
				sb.append("true");
			}
			else
			{
				sb.append("false");
			}
			
			if (RallaLin.s_rallalin_intl != null)
			{
				sb.append("&intl=").append(RallaLin.s_rallalin_intl);
			}
			
			if (prov != null && prov.Length > 0)
			{
				sb.append("&prov=").append(prov);
			}
			
			if (oldToken != null)
			{
				sb.append("&").append("ygohid").append("=");
				sb.append(oldToken);
			}
			
			InputStream input = null;
			Hashtable hash = null;
			
			try
			{
				input = http.getInputStream(sb.ToString(), null);
				// The first line is the status code, such as "200" or "301"; a non-numeric line
				// makes Int32.Parse throw, and the code becomes 500.
				string tmp = Util.readLine(input);
				if (tmp != null)
				{
					respCode = System.Int32.Parse(tmp);
					hash = new Hashtable();
					while ((tmp = Util.readLine(input)) != null)
					{
						// Lines are split at the first '=', so a line such as Y=a=b gives key "Y"
						// and value "a=b"; the first line without '=' ends the reading, and the
						// rest is ignored.
						int idx = tmp.IndexOf('=');
						if (idx < 0)
						{
							break;
						}
						hash.put(tmp.Substring(0, idx), tmp.Substring(idx + 1, tmp.Length - (idx + 1)));
					}
				}
				else
				{
					respCode = 500;
				}
			}
			catch (Exception e)
			{
				// Any exception sets 500; keys read before it stay in hash but are not used,
				// because only 200 and 301 are acted on below.
				respCode = 500;
			}
			finally
			{
				try
				{
					// The stream is closed whatever happened, and close errors are ignored.
					if (input != null)
					{
						input.close();
					}
				}
				catch (Exception e)
				{
				}
			}
			
			if (hash != null)
			{
				if (respCode == 200)
				{
					// Session parameters from the reply are applied only when no login is active,
					// so an associate call made after a full sign-in does not overwrite that
					// sign-in's token and cookies.
					if (!isLoggedIn())
					{
						string Y = (string) hash.get("Y");
						string T = (string) hash.get("T");
						
						if (Y != null)
						{
							// The server sends bare values, so the cookie names are added here: a
							// value abc becomes Y=abc and T=abc respectively.
							Y = "Y=" + Y;
						}
						
						if (T != null)
						{
							T = "T=" + T;
						}
						
						YHttp.setYahooParameters((string) hash.get("token"), Y, T, (string) hash.get("crumb"));
					}
				}
				else if (respCode == 301)
				{
					// On 301 the host for later requests switches to new_host, which is what lets
					// the retry in _sendAssociateRallaLin reach the new server.
					YHttp.setRallaLinHost((string) hash.get("new_host"));
				}
			}
			
			return respCode;
		}
		
		/// <summary>
		/// Fetches session info and copies its flags into static state and storage. A null reply
		/// logs an error and returns YAHOO_MANAGER_DEVICE_NOT_RELIABLE; otherwise the ticket gets
		/// OK. Exceptions from the server call are not caught here.
		/// </summary>
		public virtual void  _getSessionInfo(Ticket ticket, string prov, YHttp http)
		{
			Hashtable hash = _getSessionInfoServerCall(prov, http);
			
			if (hash != null)
			{
				// get Yahoo ID from the session get call also
				string id = (string) hash.get("yid");
				
				// A reply without yid clears the persisted login flag but leaves any earlier
				// YHttp.s_yid in place.
				if (id != null)
				{
					YHttp.s_yid = id;
				}
				else
				{
					setLogIn(false);
				}
				
				id = (string) hash.get("msisdn_assoc_hidden");
				
				// Flag values count as true when they start with "1", and missing values count as
				// false: msisdn_assoc_hidden=1 sets the flag, while msisdn_assoc_hidden=0 or no
				// line at all clears it.
				if (id != null && id.StartsWith("1"))
				{
					s_hiddenAccountVerified = true;
				}
				else
				{
					s_hiddenAccountVerified = false;
				}
				
				id = (string) hash.get("recent_activity");
				
				if (id != null && id.StartsWith("1"))
				{
					s_recentActivity = true;
				}
				else
				{
					s_recentActivity = false;
				}
				
				// Unlike the two flags above, this one is persisted at once through
				// setMsisdnVerified.
				id = (string) hash.get("verified_msisdn");
				
				if (id != null && id.StartsWith("1"))
				{
					setMsisdnVerified(true);
				}
				else
				{
					setMsisdnVerified(false);
				}
				
				if (YHttp.s_yid != null)
				{
					// just made on new YId out of a 'T' sign-in so
					// stash the yid along with the cookies and hid
					// so that when we get killed after this we can
					// restore the anonymous identity
					StorageManager.storeDataObject_NE(RMS_OBJECT_KEY_SIGN_YID, YHttp.s_yid, StorageManager.STORE_NOW);
				}
				
				// set Information
				setAccocuntVerified(s_hiddenAccountVerified);
				setRecentActivity(s_recentActivity);
				// The ticket is returned only after the two setters above have persisted the
				// flags.
				returnTicket(ticket, YAHOO_MANAGER_OK);
			}
			else
			{
				ErrorManager.getInstance().addError(ErrorManager.ERROR_GET_SESSION_RESPONSE, "getSessionInfo retunred null");
				returnTicket(ticket, YAHOO_MANAGER_DEVICE_NOT_RELIABLE);
			}
		}
		
		
		/// <summary>
		/// Prefers the in-memory id after YHttp.initialize() and falls back to the copy stored by
		/// _getSessionInfo; returns null if neither exists.
		/// </summary>
		public static string getYID()
		{
			YHttp.initialize();
			
			if (YHttp.s_yid != null && YHttp.s_yid.Length > 0)
			{
				return YHttp.s_yid;
			}
			
			return (string) StorageManager.getDataObject_NE(RMS_OBJECT_KEY_SIGN_YID);
		}
		
		/// <summary>
		/// Clears the id in YHttp and in storage, and resets the account-verified and
		/// recent-activity flags together with their stored entries.
		/// </summary>
		public static void removeYID()
		{
			YHttp.resetYahooID();
			deleteYIDOutOFRMS();
			setAccocuntVerified(false);
			setRecentActivity(false);
		}
		
		public static void deleteYIDOutOFRMS()
		{
			StorageManager.deleteDataObject_NE(RMS_OBJECT_KEY_SIGN_YID);
		}
		
		
		/// <summary>
		/// Returns a map of the reply's key=value lines only when the first line is exactly "200";
		/// any other status, or any later line without '=', yields null. Exceptions from
		/// getInputStream or from reading propagate to _getSessionInfo after the stream is closed.
		/// </summary>
		private Hashtable _getSessionInfoServerCall(string prov, YHttp http)
		{
			http.apiType = api;
			http.apiReqType = "T:getsessioninfo";
			
			StringBuffer sb = new StringBuffer("http://");
			
			sb.append(YHttp.getRallaLinHost()).append("/dgw/fr/getsessioninfo?imei=").append(YHttp.getImei());
			sb.append("&prov=").append(prov);
			
			// app and appver
			sb.append("&app=");
			sb.append(YHttp.urlEncode("Go"));
			sb.append("&appver=");
			sb.append(YHttp.urlEncode(RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version));
			
			InputStream input = null;
			
			try
			{
				input = http.getInputStream(sb.ToString(), null);
				
				string tmp = Util.readLine(input);
				if (tmp != null && tmp.Equals("200"))
				{
					Hashtable hash = new Hashtable();
					
					while ((tmp = Util.readLine(input)) != null)
					{
						int idx = tmp.IndexOf('=');
						// Stricter than the associate parser: one line without '=' discards the
						// whole reply instead of just ending the reading.
						if (idx < 0)
							{
							return null;
							}
						hash.put(tmp.Substring(0, idx), tmp.Substring(idx + 1, tmp.Length - (idx + 1)));
					}
					
					return hash;
				}
				else
				{
					// The bad status line is included in the error log, for example "wrong get
					// session info response: 500".
					ErrorManager.getInstance().addError(ErrorManager.ERROR_GET_SESSION_RESPONSE, "wrong get session info response: " + tmp);
				}
			}
			finally
			{
				try
				{
					if (input != null)
					{
						input.close();
					}
				}
				catch (Exception e)
				{
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Serializes a share request and parses the reply into params: [0] content type, [1]
		/// Vector of {id, text} items, [2] Vector of contacts whose [0] is the type and [2] the
		/// address; [3] receives the share result code and [4] a Vector of destination arrays. The
		/// ticket gets OK unless an IOException occurred.
		/// </summary>
		private void  processShareThisPage(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, object[] params_Renamed, YHttp http)
		{
			bool ok = true;
			// The manager's api field is switched to the share type for this request and restored
			// in finally, even after an exception.
			string api_save = api;
			
			InputStream l_is = null;
			try
			{
				api = APPTYPE_SHARE;
				
				ByteArrayOutputStream serdata = startRequest(serializer);
				startQuery(ListPanelIfc.COMMAND_SHARE, serializer);
				
				serializer.stringTag(MobileCcmTags.MAIL_INTL, RallaLin.s_rallalin_intl);
				
				serializer.startTag(MobileCcmTags.MAIL_MAILBOXES);
				
				
				// Maps the content type string to a share constant; any other string sends 0.
				string contentType = (string) params_Renamed[0];
				
				int contentTypeAsInt = 0;
				if (contentType.Equals("app"))
				{
					contentTypeAsInt = MobileCcmTags.SHARE_APPLICATION;
				}
				else if (contentType.Equals("news"))
				{
					contentTypeAsInt = MobileCcmTags.SHARE_NEWS;
				}
				else if (contentType.Equals("onesearch"))
				{
					contentTypeAsInt = MobileCcmTags.SHARE_WEB;
				}
				else if (contentType.Equals(APPTYPE_WEATHER))
				{
					contentTypeAsInt = MobileCcmTags.SHARE_WEATHER;
				}
				
				serializer.attribute(MobileCcmTags.MAIL_QUERY, contentTypeAsInt);
				
				// Each item becomes a MAIL_MAILBOX tag with the id as attribute and the optional
				// text as body; a null Vector sends an empty MAIL_MAILBOXES element.
				Vector contentItems = (Vector) params_Renamed[1];
				if (contentItems != null)
				{
					Enumeration enum_Renamed = contentItems.elements();
					while (enum_Renamed.hasMoreElements())
					{
						string[] contentItem = (string[]) enum_Renamed.nextElement();
						serializer.startTag(MobileCcmTags.MAIL_MAILBOX);
						serializer.attribute(MobileCcmTags.MAIL_ITEM_ID, contentItem[0]);
						if (contentItem[1] != null)
						{
							serializer.text(contentItem[1]);
						}
						serializer.endTag(); // MobileCcmTags.MAIL_MAILBOX
					}
				}
				
				serializer.endTag(); // MobileCcmTags.MAIL_MAILBOXES
				
				Vector contacts = (Vector) params_Renamed[2];
				if (contacts != null)
				{
					Enumeration enum_Renamed = contacts.elements();
					while (enum_Renamed.hasMoreElements())
					{
						string[] contact = (string[]) enum_Renamed.nextElement();
						
						serializer.startTag(MobileCcmTags.MAIL_TO);
						
						// Only contacts typed msisdn get the SMS share marker; all others are sent
						// without it.
						if (contact[0] != null && contact[0].Equals("msisdn"))
						{
							serializer.attribute(MobileCcmTags.MAIL_AUTH, MobileCcmTags.SHARE_OF_SMS);
						}
						
						// contact[1] is not sent; only the type at [0] and the value at [2] are
						// used.
						if (contact[2] != null)
						{
							serializer.text(contact[2]);
						}
						
						serializer.endTag(); // MobileCcmTags.MAIL_TO
					}
				}
				
				// These two endTag calls close the elements opened before MAIL_MAILBOXES, the
				// inner one being MAIL_MSG from startQuery.
				serializer.endTag();
				
				serializer.endTag();
				
				serializer.endDocument();
				
				l_is = sendRequest(http, serdata);
				parser.setInput(l_is, "UTF-8");
				
				bool go_on = true;
				
				// Reads the reply tag by tag until END_DOCUMENT; only MAIL_ERROR and MAIL_TO
				// change params.
				while (go_on)
				{
					
					int tag = parser.next();
					
					if (tag == WbxmlParser.END_DOCUMENT)
					{
						go_on = false;
						break;
					}
					else if (tag == WbxmlParser.START_TAG)
					{
						int name = parser.getName();
						
						switch (name)
						{
							case MobileCcmTags.MAIL_ERROR:
								// An error reply overwrites any earlier result, including a
								// partial-completion value set by a previous MAIL_TO.
								Integer rc = parseErrorResp(parser);
								
								params_Renamed[3] = rc;
								break;
							
							case MobileCcmTags.MAIL_RESP:
								break;
							
							case MobileCcmTags.MAIL_TO:
								string[] dest = parseDestResp(parser);
								if (params_Renamed[4] == null)
								{
									params_Renamed[4] = new Vector();
								}
								Vector to_list = (Vector) params_Renamed[4];
								to_list.addElement(dest);
								// The first destination sets partial completion only if no result
								// exists yet. An error followed by a destination keeps the error,
								// and a destination followed by an error also ends with the error.
								if (params_Renamed[3] == null)
								{
									params_Renamed[3] = new Integer(AbstractManager.SHARE_TO_PARTIAL_COMPLETION);
								}
								break;
							
							default: break;

							
						}
					}
				}
			}
			catch (System.IO.IOException e)
			{
				// Only IOException is caught here; the result becomes SHARE_TO_ERROR, and the
				// ticket gets YAHOO_MANAGER_ERROR.
				ok = false;
				params_Renamed[3] = new Integer(AbstractManager.SHARE_TO_ERROR);
			}
			finally
			{
				api = api_save;
				if (l_is != null)
				{
					l_is.close();
				}
			}
			
			// A reply with neither an error nor a destination counts as full success.
			if (params_Renamed[3] == null)
			{
				params_Renamed[3] = new Integer(AbstractManager.SHARE_TO_SUCCESS);
			}
			
			if (ok)
			{
				returnTicket(ticket, YAHOO_MANAGER_OK);
			}
			else
			{
				returnTicket(ticket, YAHOO_MANAGER_ERROR);
			}
		}
		
		/// <summary>
		/// Builds a three-slot destination array: slot 1 holds MAIL_VALUE if present and MAIL_FROM
		/// otherwise, slot 2 holds the tag's text, and slot 0 stays null.
		/// </summary>
		private string[] parseDestResp(WbxmlParser parser)
		{
			string[] dest = new string[3];
			
			string pid = parser.findAttributeValueString(MobileCcmTags.MAIL_FROM);
			if (pid != null)
			{
				dest[1] = pid;
			}
			string mid = parser.findAttributeValueString(MobileCcmTags.MAIL_VALUE);
			if (mid != null)
			{
				dest[1] = mid;
			}
			
			try
			{
				// An IOException while reading the text leaves slot 2 null.
				string status = parser.nextText();
				
				if (status != null)
				{
					dest[2] = status;
				}
			}
			catch (System.IO.IOException ex)
			{
			}
			
			return dest;
		}
		
		/// <summary>
		/// Converts the MAIL_ARGS error attribute into a share result: two codes map to
		/// SHARE_TO_ERROR, the limit code maps to SHARE_TO_LIMIT_EXCEED, and any other value is
		/// returned unchanged.
		/// </summary>
		private Integer parseErrorResp(WbxmlParser parser)
		{
			int share_return_code = parser.findAttributeValue(MobileCcmTags.MAIL_ARGS);
			
			switch (share_return_code)
			{
				
				case AbstractManager.NO_MATCH_ID: 
				case AbstractManager.METHOD_ONLY_SUPPORTS_QUERIES: 
					share_return_code = AbstractManager.SHARE_TO_ERROR;
					break;
				
				case AbstractManager.SHARE_LIMIT_EXCEEDED: 
					share_return_code = AbstractManager.SHARE_TO_LIMIT_EXCEED;
					break;
				}
			
			return new Integer(share_return_code);
		}
		
		/// <summary>
		/// Queues an associate job at most once per sign-in, guarded by s_assocAlreadySent; the
		/// panel and sign-in entries ride along in the parameters, but processJob reads only the
		/// merge flag.
		/// </summary>
		public virtual void  sendAssociateRallaLin(Ticket ticket, bool merge, System.Object panel, bool signIn)
		{
			if (!s_assocAlreadySent)
			{
				queueLoginJob(this, ticket, JOBID_ASSOCIATE_RALLALIN_MANAGER, new System.Object[]{
					merge?Boolean.TRUE:Boolean.FALSE,
					panel,
					signIn?Boolean.TRUE:null
				});
			}
		}
		
		/// <summary>
		/// Reads the flag written by saveSignInState; a missing entry means false.
		/// </summary>
		public static bool signInWasInProgress()
		{
			bool signInInProgress = false;
			Boolean signIn = (Boolean) StorageManager.getDataObject_NE(RMS_OBJECT_KEY_SIGN_IN_INPROGRESS);
			
			if (signIn != null && signIn.booleanValue() == true)
				signInInProgress = true;
			
			return signInInProgress;
		}
		
		/// <summary>
		/// Returns true only when no stored HID object exists; as a side effect, it refreshes
		/// s_recentActivity from storage.
		/// </summary>
		public static bool needToSignIn()
		{
			bool result = false;
			Boolean recentActivity = (Boolean) StorageManager.getDataObject_NE(RMS_OBJECT_KEY_RECENT_ACTIVITY);
			
			if (recentActivity != null)
			{
				s_recentActivity = recentActivity.booleanValue();
			}
			
			// if we don't have a cookie that means it is the 1st time used.
			if (null == StorageManager.getProtectedObject_NE(StorageManager.OBJECT_YAHOO_API_HID))
			{
				result = true;
			}
			
			return result;
		}
		
		/// <summary>
		/// true stores the flag immediately; false deletes it, so signInWasInProgress then reads
		/// false.
		/// </summary>
		public static void saveSignInState(bool state)
		{
			if (state)
			{
				StorageManager.storeDataObject_NE(RMS_OBJECT_KEY_SIGN_IN_INPROGRESS, Boolean.TRUE, StorageManager.STORE_NOW);
			}
			else
			{
				StorageManager.deleteDataObject_NE(RMS_OBJECT_KEY_SIGN_IN_INPROGRESS);
			}
		}
		
		/// <summary>
		/// Returns the same flag as isHiddenAccountVerfied.
		/// </summary>
		public static bool isAccountVerified()
		{
			return s_hiddenAccountVerified;
		}
		
		/// <summary>
		/// Counts an event that may later trigger a login reminder. Nothing is counted while logged
		/// in (the stats are deleted then), during the three-day wait after a verification request,
		/// or for a repeat from the same panel.
		/// </summary>
		public static void addCustomizeEvent(string eventString, PanelController panel)
		{
			if (isLoggedIn())
			{
				StorageManager.deleteDataObject_NE(RMS_LOGIN_REMINDER_STATS);
				return ;
			}
			
			if (needToVerifyMSISDN())
			{
				return ;
			}
			
			// just to do not duplicate events with little distance
			if (panel == s_loginReminderLastPanel)
			{
				return ;
			}
			
			s_loginReminderLastPanel = panel;
			
			object[] lrStats = (object[]) StorageManager.getDataObject_NE(RMS_LOGIN_REMINDER_STATS);
			
			// First event: added and total both start at MIN_LOGIN_REMINDER_EVENTS + 1 = 4, so the
			// next showLoginReminder call already passes the threshold.
			if (lrStats == null)
			{
				lrStats = new object[ARRAY_LENGTH_LOGIN_REMINDER_STATS];
				lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS] = new Integer(MIN_LOGIN_REMINDER_EVENTS + 1);
				lrStats[LOGIN_REMINDER_STATS_LAST_QUERY] = new Long(0);
				lrStats[LOGIN_REMINDER_STATS_TOTAL_EVENTS] = new Integer(MIN_LOGIN_REMINDER_EVENTS + 1);
				lrStats[LOGIN_REMINDER_STATS_EVENT_STRING] = eventString;
				
				StorageManager.storeDataObject_NE(RMS_LOGIN_REMINDER_STATS, lrStats, StorageManager.STORE_NOW);
			}
			else
			{
				// A stored array shorter than four slots is widened, copying the first three, so
				// the event string slot can be written.
				if (lrStats.Length < ARRAY_LENGTH_LOGIN_REMINDER_STATS)
				{
					object[] tmpList = new object[ARRAY_LENGTH_LOGIN_REMINDER_STATS];
					tmpList[LOGIN_REMINDER_STATS_ADDED_EVENTS] = lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS];
					tmpList[LOGIN_REMINDER_STATS_LAST_QUERY] = lrStats[LOGIN_REMINDER_STATS_LAST_QUERY];
					tmpList[LOGIN_REMINDER_STATS_TOTAL_EVENTS] = lrStats[LOGIN_REMINDER_STATS_TOTAL_EVENTS];
					lrStats = tmpList;
				}
				// Later events only increment the added count and replace the event string with
				// the newest one.
				int addedEvents = ((Integer) lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS]).intValue() + 1;
				lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS] = new Integer(addedEvents);
				lrStats[LOGIN_REMINDER_STATS_EVENT_STRING] = eventString;
				
				StorageManager.storeDataObject_NE(RMS_LOGIN_REMINDER_STATS, lrStats, StorageManager.STORE_NOW);
			}
		}
		
		/// <summary>
		/// Returns the event string to show, or null. It needs at least one event since the
		/// previous call, no login and no pending verification wait. Example after
		/// resetLoginReminder(false): two events give total 2 and null, one more gives 3 and null,
		/// and the next gives 4 and the string.
		/// </summary>
		public static string showLoginReminder()
		{
			if (isLoggedIn())
			{
				StorageManager.deleteDataObject_NE(RMS_LOGIN_REMINDER_STATS);
				return null;
			}
			
			if (needToVerifyMSISDN())
			{
				return null;
			}
			
			if (s_loginReminderLastPanel == null)
			{
				return null;
			}
			
			// Cleared before the checks below, so each call consumes the pending event even when
			// it shows nothing.
			s_loginReminderLastPanel = null;
			
			object[] lrStats = (object[]) StorageManager.getDataObject_NE(RMS_LOGIN_REMINDER_STATS);
			
			if (lrStats == null)
			{
				return null;
			}
			
			// An array shorter than four slots never shows a reminder here; addCustomizeEvent
			// widens it on the next event.
			if (lrStats.Length < ARRAY_LENGTH_LOGIN_REMINDER_STATS)
			{
				return null;
			}
			
			int totalEvents = ((Integer) lrStats[LOGIN_REMINDER_STATS_TOTAL_EVENTS]).intValue();
			int addedEvents = ((Integer) lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS]).intValue();
			// The added count is reset in the array, and both branches store it, so the same
			// events are not counted twice.
			lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS] = new Integer(0);
			totalEvents += addedEvents;
			
			// When the reminder fires, the total is not written back, so the stored total keeps
			// its old value; with a stored total of 3, a single further event fires it again.
			if (totalEvents > MIN_LOGIN_REMINDER_EVENTS)
			{
				StorageManager.storeDataObject_NE(RMS_LOGIN_REMINDER_STATS, lrStats, StorageManager.STORE_NOW);
				return (string) lrStats[LOGIN_REMINDER_STATS_EVENT_STRING];
			}
			else
			{
				// Below the threshold, the new total and the query time are stored and nothing is
				// shown.
				lrStats[LOGIN_REMINDER_STATS_TOTAL_EVENTS] = new Integer(totalEvents);
				// set current time
				lrStats[LOGIN_REMINDER_STATS_LAST_QUERY] = new Long(javaNet.lang.System.currentTimeMillis());
				
				StorageManager.storeDataObject_NE(RMS_LOGIN_REMINDER_STATS, lrStats, StorageManager.STORE_NOW);
				return null;
			}
		}
		
		/// <summary>
		/// true removes the stats entirely, so the next event starts again at 4; false keeps them
		/// but zeroes both counts, so four further events are needed. The false branch expects the
		/// stored array to exist.
		/// </summary>
		public static void  resetLoginReminder(bool deleteObject)
		{
			if (deleteObject)
			{
				StorageManager.deleteDataObject_NE(RMS_LOGIN_REMINDER_STATS);
			}
			else
			{
				object[] lrStats = (object[]) StorageManager.getDataObject_NE(RMS_LOGIN_REMINDER_STATS);
				
				lrStats[LOGIN_REMINDER_STATS_TOTAL_EVENTS] = new Integer(0);
				lrStats[LOGIN_REMINDER_STATS_ADDED_EVENTS] = new Integer(0);
				lrStats[LOGIN_REMINDER_STATS_LAST_QUERY] = new Long(javaNet.lang.System.currentTimeMillis());
				lrStats[LOGIN_REMINDER_STATS_EVENT_STRING] = "";
				
				StorageManager.storeDataObject_NE(RMS_LOGIN_REMINDER_STATS, lrStats, StorageManager.STORE_NOW);
			}
		}
		
		/// <summary>
		/// Queues the verification job inside a startPage/endPage pair; processJob then runs
		/// _verifyMSISDN with the phone number.
		/// </summary>
		public virtual void  verifyMSISDN(Ticket ticket, string phoneNumber)
		{
			startPage(this);
			addJobToQueue(ticket, this, JOBID_MSISDN_VERIFICATION_RALLALIN_MANAGER, new object[]{phoneNumber});
			endPage();
		}
		
		/// <summary>
		/// Sends the phone number to the verification endpoint; only a first line of exactly "200"
		/// yields OK, and any other reply or exception yields YAHOO_MANAGER_DEVICE_NOT_RELIABLE.
		/// </summary>
		private void  _verifyMSISDN(Ticket ticket, string phoneNumber, YHttp http)
		{
			http.apiType = api;
			http.apiReqType = "T:verifyMSISDN";
			
			int retCode = YAHOO_MANAGER_DEVICE_NOT_RELIABLE;
			
			StringBuffer sb = new StringBuffer("http://");
			
			sb.append(YHttp.getRallaLinHost()).append("/dgw/fr/verifymsisdn?imei=").append(YHttp.getImei());
			sb.append("&msisdn=").append(YHttp.urlEncode(phoneNumber));
			sb.append("&intl=").append(RallaLin.s_rallalin_intl);
			
			// app and appver
			sb.append("&app=");
			sb.append(YHttp.urlEncode("Go"));
			sb.append("&appver=");
			sb.append(YHttp.urlEncode(RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version));
			
			InputStream input = null;
			
			try
			{
				input = http.getInputStream(sb.ToString(), null);
				
				string tmp = Util.readLine(input);
				if (tmp != null && tmp.Equals("200"))
				{
					retCode = YAHOO_MANAGER_OK;
					
					// we have to wait 3 days before the login reminder appears again
					StorageManager.storeDataObject_NE(RMS_OBJECT_KEY_NEED_TO_VERIFY_MSISDN, new Long(javaNet.lang.System.currentTimeMillis()), StorageManager.STORE_NOW);
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
				try
				{
					if (input != null)
					{
						input.close();
					}
				}
				catch (Exception e)
				{
				}
			}
			
			returnTicket(ticket, retCode);
		}
		
		
		/// <summary>
		/// Queued as a non-cancelable job; processJob then runs _isVerifiedMSISDN.
		/// </summary>
		public virtual void  isVerifiedMSISDN(Ticket ticket)
		{
			addNonCancelableJob(this, ticket, JOBID_MSISDN_IS_VERIFIED_RALLALIN_MANAGER, null);
		}
		
		/// <summary>
		/// Asks the server whether the phone number is verified; a "200" status gives OK even when
		/// the second line does not report verification.
		/// </summary>
		private void  _isVerifiedMSISDN(Ticket ticket, YHttp http)
		{
			http.apiType = api;
			http.apiReqType = "T:hasVerifiedMSISDN ";
			
			int retCode = YAHOO_MANAGER_DEVICE_NOT_RELIABLE;
			
			StringBuffer sb = new StringBuffer("http://");
			
			sb.append(YHttp.getRallaLinHost()).append("/dgw/fr/hasVerifiedMSISDN?imei=").append(YHttp.getImei());
			
			// app and appver
			sb.append("&app=");
			sb.append(YHttp.urlEncode("Go"));
			sb.append("&appver=");
			sb.append(YHttp.urlEncode(RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version));
			
			InputStream input = null;
			
			try
			{
				input = http.getInputStream(sb.ToString(), null);
				
				string tmp = Util.readLine(input);
				if (tmp != null && tmp.Equals("200"))
				{
					retCode = YAHOO_MANAGER_OK;
					
					tmp = Util.readLine(input);
					
					// The second line must split into exactly two parts, verified_msisdn and 1, as
					// in "verified_msisdn=1"; anything else changes no state.
					string[] tmpArray = Util.split(tmp, '=');
					if (tmpArray != null && tmpArray.Length == 2 && Util.isEqual(tmpArray[0],"verified_msisdn") && Util.isEqual("1",tmpArray[1]))
					{
						// account is verified
						setAccocuntVerified(true);
						// we want to show login reminder again :)
						StorageManager.deleteDataObject_NE(RMS_OBJECT_KEY_NEED_TO_VERIFY_MSISDN);
						StorageManager.deleteDataObject_NE(RMS_LOGIN_REMINDER_STATS);
						
						// used for upgrade account part
						s_upgradeAccountCounter = 0;
						// Verification starts the upgrade counters at 0 and at the current start
						// number from RallaLin, and both are persisted together.
						s_upgradeAccountStartCounter = RallaLin.s_rallalin.getStartNum();
						storeUpgradeAccountCounter();
					}
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
				try
				{
					if (input != null)
					{
						input.close();
					}
				}
				catch (Exception e)
				{
				}
			}
			
			returnTicket(ticket, retCode);
		}
		
		/// <summary>
		/// True while an unverified account is within three days of a successful verification
		/// request. Example: requested at t, a call at t + 2 days returns true, while at t + 4 days
		/// the timestamp and reminder stats are deleted and false is returned. A verified account,
		/// or no timestamp, also gives false.
		/// </summary>
		public static bool needToVerifyMSISDN()
		{
			bool isUsingAccount = false;
			long now = javaNet.lang.System.currentTimeMillis();
			
			if (!isAccountVerified())
			{
				Long verifyMSISDN = (Long) StorageManager.getDataObject_NE(RMS_OBJECT_KEY_NEED_TO_VERIFY_MSISDN);
				
				if (verifyMSISDN != null)
				{
					// Expired entries are removed, so the reminder counting starts fresh.
					if (verifyMSISDN.longValue() + WAIT_TIME_FOR_VERIFICATION < now)
					{
						StorageManager.deleteDataObject_NE(RMS_OBJECT_KEY_NEED_TO_VERIFY_MSISDN);
						StorageManager.deleteDataObject_NE(RMS_LOGIN_REMINDER_STATS);
					}
					else
					{
						isUsingAccount = true;
					}
				}
			}
			
			return isUsingAccount;
		}
		
		/// <summary>
		/// Completes a sign-up without the login panel. Without a token, it first logs in with
		/// username and password and gives up silently on failure. Then, if a token was given or
		/// YHttp is logged in, it installs the token, the prefixed cookies and the id, and logs
		/// RallaLin in. Unlike processLogin, it leaves YHttp.s_signInInProgress and
		/// s_logInSuccessfull set.
		/// </summary>
		public virtual void  finishSignUp(string username, string password, string token, string yCookies, string tCookies, string crumb)
		{
			// case: we're not logged in and just received a signup response from
			//       the signup flow on the device.  we now have to login with
			//       the provided username and password from the signup flow, and we
			//       do this from within this class only - never display the login panel.
			
			if (token == null || token.Length == 0)
			{
				if (username != null && password != null)
				{
					try
					{
						if (!YHttp.isLoggedIn())
							new YHttp().login(username, password, PhoneConstants.SupportHTTPS);
					}
					catch (Exception e)
					{
						// not much more we can do besides stopping
						return ;
					}
				}
			}
			
			// An empty token still counts as present here, because only null is checked at this
			// point.
			if (token != null || YHttp.isLoggedIn())
			{
				YHttp.s_signInInProgress = true;
				
				if (yCookies != null)
				{
					yCookies = "Y=" + yCookies;
				}
				if (tCookies != null)
				{
					tCookies = "T=" + tCookies;
				}
				
				if (username != null)
				{
					YHttp.s_yid = username;
				}
				
				// Set before setYahooParameters and RallaLin.login, so isLoggedIn reports true
				// during them; exceptions from starting UDP or from the RallaLin login are
				// ignored.
				s_logInSuccessfull = true;
				
				YHttp.setYahooParameters(token, yCookies, tCookies, crumb);
				
				try
				{
					if (RallaLin.s_rallalin.isPushEmailEnabled())
					{
						YUDP.startUDP();
					}
					
					RallaLin.login(true, true);
				}
				catch (Exception e)
				{
				}
			}
		}
		
		/// <summary>
		/// Opens a MAIL_MSG element with the next request id, the manager timestamp and the query
		/// type, and leaves it open for the caller to fill and close. The widget request builders
		/// below share the same id counter.
		/// </summary>
		public override void  startQuery(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(MobileCcmTags.MAIL_MSG);
			serializer.attribute(MobileCcmTags.MAIL_PREVID, "" + (id++));
			serializer.attribute(MobileCcmTags.MAIL_STATE, timestamp);
			serializer.attribute(MobileCcmTags.MAIL_AUTH, type);
		}
		
		/// <summary>
		/// Opens a MAIL_THIS element carrying the command type; the caller closes it.
		/// </summary>
		public override void  startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(MobileCcmTags.MAIL_THIS);
			serializer.attribute(MobileCcmTags.MAIL_AUTH, type);
		}
		
		/// <summary>
		/// Returns the ticket with OK on every state change, whatever the status.
		/// </summary>
		public override void  stateChanged(Ticket ticket, int status)
		{
			returnTicket(ticket, YAHOO_MANAGER_OK);
		}
		#region Widget

		/// <summary>
		/// Widget job ids are served by the gallery API; all others use the base class choice.
		/// </summary>
		public override string getApiForServiceRequest(Ticket job)
		{
			switch (job.jobID)
			{
				case JOBID_WIDGET_SUBSCRIBE:
				case JOBID_WIDGET_UNSUBSCRIBE:
				case JOBID_WIDGET_SET_CAROUSEL_FLAG:
				case JOBID_WIDGET_SUBSCRIPTION_CHECK:
				case JOBID_WIDGET_SUBSCRIPTION_SYNC:
				{
					return APPTYPE_GALLERY;
				}
				default:
				{
					return base.getApiForServiceRequest(job);
				}
			}
		}

		/// <summary>
		/// Widget requests are pinned to version 1.0.0.
		/// </summary>
		public override string getApiVersionForServiceRequest(Ticket job)
		{
			switch (job.jobID)
			{
				case JOBID_WIDGET_SUBSCRIBE:
				case JOBID_WIDGET_UNSUBSCRIBE:
				case JOBID_WIDGET_SET_CAROUSEL_FLAG:
				case JOBID_WIDGET_SUBSCRIPTION_CHECK:
				case JOBID_WIDGET_SUBSCRIPTION_SYNC:
				{
					return "1.0.0";
				}
				default:
				{
					return base.getApiVersionForServiceRequest(job);
				}
			}
		}

		/// <summary>
		/// Builds the WBXML body for a widget job; other ids yield null, as does the carousel job
		/// when the widget id is empty.
		/// </summary>
		public override byte[] addServiceRequest(Ticket job)
		{
			switch (job.jobID)
			{
				case JOBID_WIDGET_SUBSCRIBE:
				{
					return __addServiceRequestWidgetSubscribe(job);
				}
				case JOBID_WIDGET_UNSUBSCRIBE:
				{
					return __addServiceRequestWidgetUnsubscribe(job);
				}
				case JOBID_WIDGET_SET_CAROUSEL_FLAG:
				{
					return __addServiceRequestWidgetSetCarouselFlag(job);
				}
				case JOBID_WIDGET_SUBSCRIPTION_CHECK:
				{
					return __addServiceRequestWidgetSubscription(job, false);
				}
				case JOBID_WIDGET_SUBSCRIPTION_SYNC:
				{
					return __addServiceRequestWidgetSubscription(job, true);
				}
				default:
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Parses a widget reply as UTF-8 WBXML and dispatches by job id. A null job is ignored, a
		/// null stream returns YAHOO_MANAGER_DEVICE_NOT_RELIABLE, and other ids return without
		/// touching the ticket.
		/// </summary>
		public override void processServiceResponse(Ticket job, string version, InputStream response)
		{
			if (job == null)
			{
				return;
			}
			if (response == null)
			{
				returnTicket(job, YAHOO_MANAGER_DEVICE_NOT_RELIABLE);
				return;
			}
			
			WbxmlParser parser = new WbxmlParser();
			parser.setInput(response, "UTF-8");
			switch (job.jobID)
			{
				case JOBID_WIDGET_SUBSCRIBE:
				{
					__processServiceResponseWidgetSubscribe(job, parser);
					break;
				}
				case JOBID_WIDGET_UNSUBSCRIBE:
				{
					__processServiceResponseWidgetUnsubscribe(job, parser);
					break;
				}	
				case JOBID_WIDGET_SET_CAROUSEL_FLAG:
				{
					__processServiceResponseWidgetSetCarouselFlag(job, parser);
					break;
				}
				case JOBID_WIDGET_SUBSCRIPTION_CHECK:
				{
					__processServiceResponseWidgetSubscription(job, parser, false);
					break;
				}
				case JOBID_WIDGET_SUBSCRIPTION_SYNC:
				{
					__processServiceResponseWidgetSubscription(job, parser, true);
					break;
				}
			}
		}
		#region MBooster
		/// <summary>
		/// jobParams are {widgetID, Boolean showOnCarousel}, as set by subscribeWidget.
		/// </summary>
		private byte[] __addServiceRequestWidgetSubscribe(Ticket job)
		{
			object[] params_Renamed = job.jobParams;
			string widgetID = (string) params_Renamed[0];
			Boolean showOnCarousel = (Boolean) params_Renamed[1];
			
			ByteArrayOutputStream serdata = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(serdata, "UTF-8");
			serializer.startDocument("UTF-8", null);
			
			// Request layout: REQUEST(id, timestamp, namespace) > QUERIES > QUERY(type) > ITEM
			// with KEY, VALUE and AUX children; the four endTag calls below close ITEM, QUERY,
			// QUERIES and REQUEST in that order.
			serializer.startTag(MobileCcmTags2.REQUEST);
			//XML.id
			serializer.attribute(MobileCcmTags2.ID, System.Convert.ToString(id++));
			//XML.timestamp
			serializer.attribute(MobileCcmTags2.TIMESTAMP, timestamp);
			
			//XML.NS.OIX
			serializer.attribute(MobileCcmTags2.NS, MobileCcmTags2.OIX);
			
			serializer.startTag(MobileCcmTags2.QUERIES);
			serializer.startTag(MobileCcmTags2.QUERY);
			//XML.type
			serializer.attribute(MobileCcmTags2.TYPE, MobileCcmTags2.OIX_picker_addwidget_req);
			
			serializer.startTag(MobileCcmTags2.ITEM);
			serializer.stringTag(MobileCcmTags2.KEY, widgetID);
			serializer.stringTag(MobileCcmTags2.VALUE, "widget");
			// A null flag and FALSE both send "false", since only Boolean.TRUE compares equal.
			serializer.stringTag(MobileCcmTags2.AUX, Boolean.TRUE.Equals(showOnCarousel)?"true":"false");
			serializer.endTag();
			
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
			serializer.endDocument();
			// Flushes the serializer before the bytes are taken, so any data still buffered
			// reaches serdata.
			serializer.flush();
			return serdata.toByteArray();
		}
		
		/// <summary>
		/// Same layout as the subscribe request, but with the remove type and no AUX element.
		/// </summary>
		private byte[] __addServiceRequestWidgetUnsubscribe(Ticket job)
		{
			object[] params_Renamed = job.jobParams;
			string widgetID = (string) params_Renamed[0];
			
			ByteArrayOutputStream serdata = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(serdata, "UTF-8");
			serializer.startDocument("UTF-8", null);
			
			serializer.startTag(MobileCcmTags2.REQUEST);
			//XML.id
			serializer.attribute(MobileCcmTags2.ID, System.Convert.ToString(id++));
			//XML.timestamp
			serializer.attribute(MobileCcmTags2.TIMESTAMP, timestamp);
			
			//XML.NS.OIX
			serializer.attribute(MobileCcmTags2.NS, MobileCcmTags2.OIX);
			
			serializer.startTag(MobileCcmTags2.QUERIES);
			serializer.startTag(MobileCcmTags2.QUERY);
			//XML.type
			serializer.attribute(MobileCcmTags2.TYPE, MobileCcmTags2.OIX_picker_removewidget_req);
			
			serializer.startTag(MobileCcmTags2.ITEM);
			serializer.stringTag(MobileCcmTags2.KEY, widgetID);
			serializer.stringTag(MobileCcmTags2.VALUE, "widget");
			serializer.endTag();
			
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
			serializer.endDocument();
			serializer.flush();
			return serdata.toByteArray();
		}
		
		private byte[] __addServiceRequestWidgetSetCarouselFlag(Ticket job)
		{
			object[] params_Renamed = job.jobParams;
			string widgetId = (string) params_Renamed[0];
			Boolean show = (Boolean) params_Renamed[1];
			// An empty widget id returns the ticket with 12 right here and yields no body.
			if (Util.isEmpty(widgetId))
			{
				returnTicket(job, 12);
				return null;
			}
			ByteArrayOutputStream serdata = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(serdata, "UTF-8");
			serializer.startDocument("UTF-8", null);
			
			serializer.startTag(MobileCcmTags2.REQUEST);
			//XML.id
			serializer.attribute(MobileCcmTags2.ID, System.Convert.ToString(id++));
			//XML.timestamp
			serializer.attribute(MobileCcmTags2.TIMESTAMP, timestamp);
			
			//XML.NS.OIX
			serializer.attribute(MobileCcmTags2.NS, MobileCcmTags2.OIX);
			
			serializer.startTag(MobileCcmTags2.QUERIES);
			serializer.startTag(MobileCcmTags2.QUERY);
			//XML.type
			serializer.attribute(MobileCcmTags2.TYPE, MobileCcmTags2.OIX_picker_setcarouselflag_req);
			
			serializer.startTag(MobileCcmTags2.ITEM);
			serializer.stringTag(MobileCcmTags2.KEY, widgetId);
			serializer.stringTag(MobileCcmTags2.VALUE, "widget");
			serializer.stringTag(MobileCcmTags2.AUX, Boolean.TRUE.Equals(show)?"true":"false");
			serializer.endTag();
			
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
			serializer.endDocument();
			serializer.flush();
			return serdata.toByteArray();
		}
		
		/// <summary>
		/// Unlike the other builders, this one puts the query type in the namespace attribute and
		/// writes AUDITRESPONSE and VALUE directly under REQUEST; fullSync sends "true", and the
		/// check sends "false".
		/// </summary>
		private byte[] __addServiceRequestWidgetSubscription(Ticket job, bool fullSync)
		{
			ByteArrayOutputStream serdata = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(serdata, "UTF-8");
			serializer.startDocument("UTF-8", null);
			serializer.startTag(MobileCcmTags2.REQUEST);
			//XML.id
			serializer.attribute(MobileCcmTags2.ID, System.Convert.ToString(id++));
			//XML.timestamp
			serializer.attribute(MobileCcmTags2.TIMESTAMP, timestamp);
			
			serializer.attribute(MobileCcmTags2.NS, MobileCcmTags2.OIX_picker_getsubscriptions_req);
			
			if (fullSync)
			{
				serializer.stringTag(MobileCcmTags2.AUDITRESPONSE, "true");
			}
			else
			{
				serializer.stringTag(MobileCcmTags2.AUDITRESPONSE, "false");
			}
			
			serializer.stringTag(MobileCcmTags2.VALUE, "widget");
			
			serializer.endTag();
			serializer.endDocument();
			serializer.flush();
			return serdata.toByteArray();
		}
		
		/// <summary>
		/// Takes the first ITEM that parses into a complete widget and skips ITEMs that parseWidget
		/// rejects. Cancellation returns CANCELLED, and a reply with no usable ITEM returns 12.
		/// </summary>
		private void  __processServiceResponseWidgetSubscribe(Ticket job, WbxmlParser serviceParser)
		{
			object[] widget = null;
			while (!job.isCanceled() && widget == null)
			{
				int state = AbstractManager.nextHandleErrors(serviceParser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = serviceParser.getName();
					
					switch (tag)
					{
						case MobileCcmTags2.ITEM:
						{
							// parseWidget consumes the ITEM through its end tag, so the loop
							// continues after it.
							widget = parseWidget(serviceParser, false);
							break;
						}
					}
				}
			}
			
			if (job.isCanceled())
			{
				returnTicket(job, YAHOO_MANAGER_CANCELLED);
			}
			else if (widget != null)
			{
				Vector iconsCarousel = new Vector();
				Vector iconsFullSizeBubble = new Vector();
				collectURLs(widget, iconsCarousel, iconsFullSizeBubble);
				// The icons of the widget and its bubble are collected first; without a preload
				// ticket the widget is stored now, otherwise storing waits for ticketReturned.
				Ticket ticket = IconManager.getTicketForIconPreload(TICKET_PRELOAD_ICONS, iconsCarousel, iconsFullSizeBubble);
				if (ticket == null)
				{
					WidgetManager.getInstance().subscribeWidget(widget);
					// If the caller put an object[] in userdata, its first slot receives the
					// widget name; this happens only on the immediate path.
					if (job.userdata is object[])
					{
						((object[]) job.userdata)[0] = widget[IDX_WIDGET_NAME];
					}
					returnTicket(job, YAHOO_MANAGER_OK);
				}
				else
				{
					ticket.setTicketListener(this);
					// ticketReturned reads this userdata layout back: {main ticket, carousel
					// icons, full-size icons, widget}.
					ticket.userdata = new object[]{job, iconsCarousel, iconsFullSizeBubble, widget};
					WorkerThread.queueBackgroundJob(ticket);
				}
			}
			else
			{
				// error: incorrect argument
				returnTicket(job, 12);
			}
		}
		
		/// <summary>
		/// The reply body is only drained; reaching its end without cancellation removes the widget
		/// locally.
		/// </summary>
		private void  __processServiceResponseWidgetUnsubscribe(Ticket job, WbxmlParser serviceParser)
		{
			object[] params_Renamed = job.jobParams;
			string widgetId = (string) params_Renamed[0];
			int returnCode = YAHOO_MANAGER_OK;
			while (!job.isCanceled())
			{
				int state = AbstractManager.nextHandleErrors(serviceParser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
			}
			
			if (job.isCanceled())
			{
				returnCode = YAHOO_MANAGER_CANCELLED;
			}
			else if (returnCode == YAHOO_MANAGER_OK)
			{
				WidgetManager.getInstance().unsubscribeWidget(widgetId);
			}
			returnTicket(job, returnCode);
		}
		
		private void  __processServiceResponseWidgetSetCarouselFlag(Ticket job, WbxmlParser serviceParser)
		{
			int returnCode = YAHOO_MANAGER_OK;
			while (!job.isCanceled())
			{
				int state = AbstractManager.nextHandleErrors(serviceParser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
			}
			
			if (job.isCanceled())
			{
				returnCode = YAHOO_MANAGER_CANCELLED;
			}
			else if (returnCode == YAHOO_MANAGER_OK)
			{
				// update widget.
				object[] params_Renamed = job.jobParams;
				string widgetId = (string) params_Renamed[0];
				Boolean show = (Boolean) params_Renamed[1];
				// Applies the requested visibility locally and tells the navigation bar to
				// refresh.
				WidgetManager.getInstance().setWidgetVisbility(widgetId, show.booleanValue());
				NavigationBar3.getInstance().notifyPanelChange();
			}
			returnTicket(job, returnCode);
		}
		
		/// <summary>
		/// Collects every widget in the reply. In check mode, parseWidget needs only the id, and
		/// the list goes to checkSyncStatusForWidgets; in full sync, the list is stored, possibly
		/// after an icon preload.
		/// </summary>
		private void  __processServiceResponseWidgetSubscription(Ticket job, WbxmlParser serviceParser, bool fullSync)
		{
			bool isMboosterInit = false;
			object[] params_Renamed = job.jobParams;
			// jobParams[0], when present, sets isMboosterInit, which is passed on to
			// storeWidgetList.
			if (!Util.isEmpty(params_Renamed))
			{
				isMboosterInit = Boolean.TRUE.Equals(params_Renamed[0]);
			}
			Vector widgets = new Vector(5, 5);
			while (!job.isCanceled())
			{
				int state = AbstractManager.nextHandleErrors(serviceParser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = serviceParser.getName();
					
					switch (tag)
					{
						case MobileCcmTags2.RESPONSE:
							break;
						
						case MobileCcmTags2.PARAM0:
							break;
						
						case MobileCcmTags2.ITEM:
							object[] result_loc = parseWidget(serviceParser, !fullSync);
							if (result_loc != null)
							{
								widgets.addElement(result_loc);
							}
							break;
						
						// Unknown tags are skipped whole, so their children are not mistaken for
						// widget items.
						default:
							serviceParser.skipCurrentTag();
							break;
					}
				}
				else if (state == AbstractManager.XML_PARSER_END_TAG)
				{
					int tag = serviceParser.getName();
					// The end of PARAM0 ends the widget list, even before END_DOCUMENT.
					if (tag == MobileCcmTags2.PARAM0)
					{
						break;
					}
				}
			}
			int returncode = YAHOO_MANAGER_OK;
			if (job.isCanceled())
			{
				returncode = YAHOO_MANAGER_CANCELLED;
			}
			else if (fullSync)
			{
				Vector iconsCarousel = new Vector();
				Vector iconsFullSizeBubble = new Vector();
				bool hasCarouselWidget = false;
				int size = widgets.size();
				// Walks the list backwards, collecting icon URLs and noting whether any widget is
				// on the carousel.
				while (size-- > 0)
				{
					object[] widget = (object[]) widgets.elementAt(size);
					if (!hasCarouselWidget)
					{
						hasCarouselWidget = Util.isEqual(widget[IDX_WIDGET_IS_CAROUSEL], Boolean.TRUE);
					}
					collectURLs(widget, iconsCarousel, iconsFullSizeBubble);
				}
				// If no widget is on the carousel, the first one is forced onto it, so a non-empty
				// sync always leaves at least one carousel widget.
				if (!hasCarouselWidget &&
						!Util.isEmpty(widgets))
				{
					object[] widget = (object[]) widgets.elementAt(0);
					widget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				}
				Ticket ticket2 = IconManager.getTicketForIconPreload(TICKET_PRELOAD_ICONS, iconsCarousel, iconsFullSizeBubble);
				if (ticket2 == null)
				{
					WidgetManager.getInstance().storeWidgetList(widgets, isMboosterInit);
				}
				else
				{
					ticket2.setTicketListener(this);
					ticket2.userdata = new object[]{job, iconsCarousel, iconsFullSizeBubble, widgets, isMboosterInit?Boolean.TRUE:Boolean.FALSE};
					WorkerThread.queueBackgroundJob(ticket2);
					// -1 means the preload ticket will return the main ticket later through
					// ticketReturned, so it is not returned here.
					returncode = -1;
				}
			}
			else
			{
				WidgetManager.getInstance().checkSyncStatusForWidgets(widgets);
			}
			if (returncode != -1)
			{
				returnTicket(job, returncode);
			}
		}
		
		
		/// <summary>
		/// Completes widget jobs that waited for icons. Tickets with any other state id are
		/// ignored, and errorCode is not checked, so the widgets are stored whatever it reports.
		/// </summary>
		public virtual void ticketReturned(Ticket ticket, int errorCode, string string_Renamed)
		{
			int subticket = Ticket.getTicketStateID(ticket);
			
			if (subticket == TICKET_PRELOAD_ICONS)
			{
				object[] userdata = (object[]) ticket.userdata;
				Ticket mainTicket = (Ticket) userdata[0];
				// userdata[3] is a single widget for subscribe jobs and a Vector for sync jobs;
				// only the sync layout carries the flag at [4].
				if (mainTicket.jobID == JOBID_WIDGET_SUBSCRIBE)
				{
					object[] widget = (object[]) userdata[3];
					WidgetManager.getInstance().subscribeWidget(widget);
					returnTicket(mainTicket, YAHOO_MANAGER_OK);
				}
				else
				{
					Vector result_mbooster = (Vector) userdata[3];
					bool isMboosterInit = Boolean.TRUE.Equals(userdata[4]);
					WidgetManager.getInstance().storeWidgetList(result_mbooster, isMboosterInit);
					returnTicket(mainTicket, YAHOO_MANAGER_OK);
				}
			}
		}
		#endregion
		#region Widget.MBooster
		/// <summary>
		/// Builds a fixed list of built-in widgets, all on the carousel; Local, the news categories
		/// and Mail appear only when their conditions hold.
		/// </summary>
		public static Vector getDefaultWidgetList()
		{
			Vector widgets = new Vector();
			if (LocalManager.isEnabled()
					|| RallaLin.s_localPanelUserSettings == RallaLinSettingVector.LOCAL_PANEL_ENABLED)
			{
				object[] LocalWidget = new object[ARRAY_LENGTH_WIDGET];
				LocalWidget[IDX_WIDGET_ID] = "rallalin-local";
				LocalWidget[IDX_WIDGET_NAME] = "Yahoo! Local";
				LocalWidget[IDX_WIDGET_ICON] = "yicon://misc/local_coloured";
				LocalWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(LocalWidget);
			}
			
			object[] weatherWidget = new object[ARRAY_LENGTH_WIDGET];
			weatherWidget[IDX_WIDGET_ID] = "rallalin-weather";
			weatherWidget[IDX_WIDGET_NAME] = "Weather";
			weatherWidget[IDX_WIDGET_ICON] = "yicon://weather/weather";
			weatherWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
			widgets.addElement(weatherWidget);
			
			// listNewsWidgets supplies {name, icon} pairs under the keys news, sports, business
			// and entertainment; a missing key leaves that widget out.
			Hashtable news_widgets = NewsManager2.listNewsWidgets();
			string[] nt = (string[]) news_widgets.get("news");
			if (nt != null)
			{
				object[] NewsWidget = new object[ARRAY_LENGTH_WIDGET];
				NewsWidget[IDX_WIDGET_ID] = "rallalin-news";
				NewsWidget[IDX_WIDGET_NAME] = nt[0];
				NewsWidget[IDX_WIDGET_ICON] = nt[1];
				NewsWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(NewsWidget);
			}
			nt = (string[]) news_widgets.get("sports");
			if (nt != null)
			{
				object[] SportsWidget = new object[ARRAY_LENGTH_WIDGET];
				SportsWidget[IDX_WIDGET_ID] = "rallalin-sports";
				SportsWidget[IDX_WIDGET_NAME] = nt[0];
				SportsWidget[IDX_WIDGET_ICON] = nt[1];
				SportsWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(SportsWidget);
			}
			nt = (string[]) news_widgets.get("business");
			if (nt != null)
			{
				object[] StocksWidget = new object[ARRAY_LENGTH_WIDGET];
				StocksWidget[IDX_WIDGET_ID] = "rallalin-finance";
				StocksWidget[IDX_WIDGET_NAME] = nt[0];
				StocksWidget[IDX_WIDGET_ICON] = nt[1];
				StocksWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(StocksWidget);
			}
			nt = (string[]) news_widgets.get("entertainment");
			if (nt != null)
			{
				object[] EntertainmentWidget = new object[ARRAY_LENGTH_WIDGET];
				EntertainmentWidget[IDX_WIDGET_ID] = "rallalin-entertainment";
				EntertainmentWidget[IDX_WIDGET_NAME] = nt[0];
				EntertainmentWidget[IDX_WIDGET_ICON] = nt[1];
				EntertainmentWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(EntertainmentWidget);
			}
			
			object[] FlickrWidget = new object[ARRAY_LENGTH_WIDGET];
			FlickrWidget[IDX_WIDGET_ID] = "rallalin-flickr";
			FlickrWidget[IDX_WIDGET_NAME] = Str.t[Str.LBL_FLICKR];
			FlickrWidget[IDX_WIDGET_ICON] = "yicon://image/flickr";
			FlickrWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
			widgets.addElement(FlickrWidget);
			
			// Mail is left out only when hiding on stop is enabled and the mail service is
			// stopped.
			if (!PhoneConstants.MAIL_ON_STOP_HIDE || !RallaLin.s_rallalin.isMailServiceStopped())
			{
				object[] MailWidget = new object[ARRAY_LENGTH_WIDGET];
				MailWidget[IDX_WIDGET_ID] = "rallalin-mail";
				MailWidget[IDX_WIDGET_NAME] = "Yahoo! Mail";
				MailWidget[IDX_WIDGET_ICON] = "yicon://mail/mail";
				MailWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
				widgets.addElement(MailWidget);
			}
			
			object[] FrontPageWidget = new object[ARRAY_LENGTH_WIDGET];
			FrontPageWidget[IDX_WIDGET_ID] = "rallalin-frontpage";
			FrontPageWidget[IDX_WIDGET_NAME] = "Yahoo! Home";
			FrontPageWidget[IDX_WIDGET_ICON] = "yicon://misc/ybang";
			FrontPageWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
			widgets.addElement(FrontPageWidget);
			
			object[] GalleryWidget = new object[ARRAY_LENGTH_WIDGET];
			GalleryWidget[IDX_WIDGET_ID] = "gallery";
			GalleryWidget[IDX_WIDGET_NAME] = "Gallery";
			GalleryWidget[IDX_WIDGET_ICON] = "yicon://carousel/gallery";
			GalleryWidget[IDX_WIDGET_IS_CAROUSEL] = Boolean.TRUE;
			widgets.addElement(GalleryWidget);
			
			return widgets;
		}
		
		/// <summary>
		/// Reads one ITEM up to its end tag into a widget array. It returns null without an id;
		/// when onlyID is false, it also returns null without VALUE, TITLE or at least one entry
		/// point. A missing THUMB text falls back to the default widget icon.
		/// </summary>
		private object[] parseWidget(WbxmlParser parser, bool onlyID)
		{
			string id = null;
			string mailAddress = null;
			string name = null;
			string farmUrl = null;
			string imageSignature = null;
			object[] defaultBubble = null;
			Vector entryPoints = null;
			bool isSubscribed = false;
			bool isCarousel = false;
			
			while (true)
			{
				int state = AbstractManager.nextHandleErrors(parser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = parser.getName();
					
					switch (tag)
					{
						case MobileCcmTags2.KEY: //XML.KEY
							id = parser.nextText();
							break;
						
						case MobileCcmTags2.VALUE: //XML.VALUE
							// VALUE is lower-cased and stored as the widget type.
							mailAddress = parser.nextText();
							if (!Util.isEmpty(mailAddress))
							{
								mailAddress = mailAddress.ToLower();
							}
							break;
						
						case MobileCcmTags2.TITLE: //XML.TITLE
							name = parser.nextText();
							break;
						
						case MobileCcmTags2.THUMB: //XML.THUMB
							// The signature attribute must be read before nextText moves the
							// parser past the start tag.
							imageSignature = parser.findAttributeValueString(MobileCcmTags2.SIGNATURE);
							farmUrl = parser.nextText();
							break;
						
						case MobileCcmTags2.SUBSCRIBED: //XML.SUBSCRIBED
							isSubscribed = "true".Equals(parser.nextText());
							break;
						
						case MobileCcmTags2.CAROUSEL: //XML.CAROUSEL
							isCarousel = "true".Equals(parser.nextText());
							break;
						
						case MobileCcmTags2.DEFAULT_BUBBLE: //XML.DEFAULT_BUBBLE
							defaultBubble = parseBubble(parser);
							break;
						
						case MobileCcmTags2.ENTRYPOINTS: //XML.ENTRPOINTS
							entryPoints = parseEntryPoints(parser);
							break;
						
						default:
							// Other tags are skipped whole, so their nested END_TAGs do not end
							// the loop early.
							parser.skipCurrentTag();
							break;
					}
				}
				else if (state == AbstractManager.XML_PARSER_END_TAG)
				{
					int tag = parser.getName();
					if (tag == MobileCcmTags2.ITEM)
					{
						break;
					}
				}
			}
			if (Util.isEmpty(id))
			{
				return null;
			}
			if (Util.isEmpty(farmUrl))
			{
				farmUrl = "yicon://carousel/widget";
			}
			object[] result_sub = null;
			// With onlyID true, the entry-point slot stays null; otherwise the Vector is copied
			// into an object[] of the same size.
			if (!onlyID)
			{
				if (Util.isEmpty(mailAddress) || Util.isEmpty(name) || Util.isEmpty(entryPoints))
				{
					return null;
				}
				if (Util.isEmpty(entryPoints))
				{
					result_sub = new object[0];
				}
				else
				{
					result_sub = new object[entryPoints.size()];
					entryPoints.CopyTo(result_sub);
				}
			}
			object[] result_loc = new object[ARRAY_LENGTH_WIDGET];
			result_loc[IDX_WIDGET_ID] = id;
			result_loc[IDX_WIDGET_TYPE] = mailAddress;
			result_loc[IDX_WIDGET_NAME] = name;
			result_loc[IDX_WIDGET_ICON] = farmUrl;
			result_loc[IDX_WIDGET_ICON_SIGNATURE] = imageSignature;
			result_loc[IDX_WIDGET_DEFAULT_BUBBLE] = defaultBubble;
			result_loc[IDX_WIDGET_ENTRY_POINTS] = result_sub;
			result_loc[IDX_WIDGET_IS_SUBSCRIBED] = isSubscribed?Boolean.TRUE:Boolean.FALSE;
			result_loc[IDX_WIDGET_IS_CAROUSEL] = isCarousel?Boolean.TRUE:Boolean.FALSE;
			
			return result_loc;
		}
		
		/// <summary>
		/// Reads a DEFAULT_BUBBLE up to its end tag; both text and icon are required, otherwise
		/// null is returned.
		/// </summary>
		private object[] parseBubble(WbxmlParser parser)
		{
			string id = null;
			string farmUrl = null;
			string imageSignature = null;
			Boolean fullSizeBubble = null;
			string text = null;
			
			while (true)
			{
				int state = AbstractManager.nextHandleErrors(parser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = parser.getName();
					
					switch (tag)
					{
						case MobileCcmTags2.THUMB: //XML.THUMB
							string fullType = parser.findAttributeValueString(MobileCcmTags2.FULLSIZE);
							imageSignature = parser.findAttributeValueString(MobileCcmTags2.SIGNATURE);
							farmUrl = parser.nextText();
							// Only FULLSIZE="true" sets Boolean.TRUE; any other value leaves null
							// rather than FALSE.
							if (Util.isEqual("true", fullType))
							{
								fullSizeBubble = Boolean.TRUE;
							}
							break;
						
						case MobileCcmTags2.TEXT: //XML.TEXT
							text = parser.nextText();
							break;
						
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (state == AbstractManager.XML_PARSER_END_TAG)
				{
					int tag = parser.getName();
					if (tag == MobileCcmTags2.DEFAULT_BUBBLE)
					{
						break;
					}
				}
			}
			if (Util.isEmpty(text) || Util.isEmpty(farmUrl))
			{
				return null;
			}
			object[] result_loc = new object[ARRAY_LENGTH_BUBBLE];
			result_loc[IDX_BUBBLE_ICON] = farmUrl;
			result_loc[IDX_BUBBLE_ICON_SIGNATURE] = imageSignature;
			result_loc[IDX_BUBBLE_ICON_FULLSIZE] = fullSizeBubble;
			result_loc[IDX_BUBBLE_TEXT] = text;
			
			return result_loc;
		}
		
		/// <summary>
		/// Collects valid ENTRYPOINT children until the ENTRYPOINTS end tag; invalid ones are
		/// dropped, and the Vector may be empty.
		/// </summary>
		private Vector parseEntryPoints(WbxmlParser parser)
		{
			Vector entryPoints = new Vector(5);
			while (true)
			{
				int state = AbstractManager.nextHandleErrors(parser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = parser.getName();
					
					if (tag == MobileCcmTags2.ENTRYPOINT)
					{
						object[] entryData = parseEntryPoint(parser);
						if (entryData != null)
						{
							entryPoints.addElement(entryData);
						}
					}
					else
					{
						parser.skipCurrentTag();
					}
				}
				else if (state == AbstractManager.XML_PARSER_END_TAG)
				{
					int tag = parser.getName();
					if (tag == MobileCcmTags2.ENTRYPOINTS)
					{
						break;
					}
				}
			}
			return entryPoints;
		}
		
		/// <summary>
		/// Reads one ENTRYPOINT. The DEFAULT attribute is taken while the parser is still on the
		/// start tag, before the loop advances it, and both label and URI are required.
		/// </summary>
		private object[] parseEntryPoint(WbxmlParser parser)
		{
			string uriStr = null;
			string label = null;
			bool isDefault = "true".Equals(parser.findAttributeValueString(MobileCcmTags2.DEFAULT));
			
			while (true)
			{
				int state = AbstractManager.nextHandleErrors(parser);
				
				if (state == AbstractManager.XML_PARSER_END_DOCUMENT)
				{
					break;
				}
				else if (state == AbstractManager.XML_PARSER_START_TAG)
				{
					int tag = parser.getName();
					
					switch (tag)
					{
						case MobileCcmTags2.TEXT:
							label = parser.nextText();
							break;
						
						case MobileCcmTags2.EVENT:
							uriStr = parser.nextText();
							break;
						
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (state == AbstractManager.XML_PARSER_END_TAG)
				{
					int tag = parser.getName();
					if (tag == MobileCcmTags2.ENTRYPOINT)
					{
						break;
					}
				}
			}
			if (Util.isEmpty(label) ||
					Util.isEmpty(uriStr))
			{
				return null;
			}
			
			object[] result_loc = new object[ARRAY_LENGTH_ENTRY_POINT];
			result_loc[IDX_ENTRY_POINT_LABEL] = label;
			result_loc[IDX_ENTRY_POINT_URI] = uriStr;
			result_loc[IDX_ENTRY_POINT_DEFAULT] = isDefault?Boolean.TRUE:Boolean.FALSE;
			return result_loc;
		}
		
		
		/// <summary>
		/// Prepares the caller's ticket as a widget job and queues it in the background; a null
		/// ticket is ignored. The service-request methods above read the job id and parameters set
		/// here.
		/// </summary>
		public virtual void subscribeWidget(Ticket ticket, string widgetID, bool showOnCarousel)
		{
			if (ticket != null)
			{
				// Clears the start-immediately flag before queueing; the job id, params and
				// manager are set before the ticket is handed to the worker.
				ticket.flags &= ~Ticket.TICKET_FLAG_START_IMMEDIATELY;
				ticket.jobID = JOBID_WIDGET_SUBSCRIBE;
				ticket.jobParams = new object[]{widgetID, showOnCarousel?Boolean.TRUE:Boolean.FALSE};
				ticket.manager = this;
				WorkerThread.queueBackgroundJob(ticket);
			}
		}

		/// <summary>
		/// Same preparation as subscribeWidget, with the widget id as the only parameter.
		/// </summary>
		public virtual void unsubscribeWidget(Ticket ticket, string widgetID)
		{
			if (ticket != null)
			{
				ticket.flags &= ~Ticket.TICKET_FLAG_START_IMMEDIATELY;
				ticket.jobID = JOBID_WIDGET_UNSUBSCRIBE;
				ticket.jobParams = new object[]{widgetID};
				ticket.manager = this;
				WorkerThread.queueBackgroundJob(ticket);
			}
		}

		/// <summary>
		/// Same preparation again; the parameters are {widgetID, Boolean show}, which
		/// __processServiceResponseWidgetSetCarouselFlag applies locally.
		/// </summary>
		public virtual void setWidgetCarouselFlag(Ticket ticket, string widgetID, bool show)
		{
			if (ticket != null)
			{
				ticket.flags &= ~Ticket.TICKET_FLAG_START_IMMEDIATELY;
				ticket.jobID = JOBID_WIDGET_SET_CAROUSEL_FLAG;
				ticket.jobParams = new object[]{widgetID, show?Boolean.TRUE:Boolean.FALSE};
				ticket.manager = this;
				WorkerThread.queueBackgroundJob(ticket);
			}
		}
		
		/**
		* @param widget @see #parseWidget(WbxmlParser, bool)
		*/
		private void collectURLs(object[] widget, Vector iconsCarousel, Vector iconsFullSizeBubble)
		{
			// Adds the carousel icon as a plain URL, or as a {url, signature} pair when a
			// signature exists.
			string iconCarousel = (string) widget[IDX_WIDGET_ICON];
			string signatureCarousel = (string) widget[IDX_WIDGET_ICON_SIGNATURE];
			if (Util.isEmpty(signatureCarousel))
			{
				iconsCarousel.addElement(iconCarousel);
			}
			else
			{
				iconsCarousel.addElement(new string[]{iconCarousel, signatureCarousel});
			}
			object[] bubble = (object[]) widget[IDX_WIDGET_DEFAULT_BUBBLE];
			if (bubble != null)
			{
				string iconBubble = (string) bubble[IDX_BUBBLE_ICON];
				string signatureBubble = (string) bubble[IDX_BUBBLE_ICON_SIGNATURE];
				if (!Util.isEmpty(iconBubble))
				{
					Vector iconsToAdd;
					// The bubble icon goes to the full-size list only when its flag is
					// Boolean.TRUE; otherwise it joins the carousel list, and an empty bubble icon
					// is skipped.
					if (Util.isEqual(Boolean.TRUE, bubble[IDX_BUBBLE_ICON_FULLSIZE]))
					{
						iconsToAdd = iconsFullSizeBubble;
					}
					else
					{
						iconsToAdd = iconsCarousel;
					}
					if (Util.isEmpty(signatureBubble))
					{
						iconsToAdd.addElement(iconBubble);
					}
					else
					{
						iconsToAdd.addElement(new string[]{iconBubble, signatureBubble});
					}
				}
			}
		}

		#endregion
		#endregion
	}
}
