/*
 * Runs two worker threads, one foreground and one background, that take Ticket jobs from their own
 * queues, send them to a server and pass each ticket's outcome to a listener. On each pass a
 * worker takes a queued login job first, otherwise the head of its queue; the background worker
 * bundles up to five plain jobs into one group. A job runs either as a legacy per-manager request
 * or as one WBXML envelope holding meta entries plus one service element per leaf ticket. Response
 * services are matched back to tickets by their index attribute, and group tickets get a status
 * built from their children. Each worker's queue, current job and HTTP instance are guarded by its
 * SYNC monitor, which also carries wake-ups; static flags block or stop both workers, and s_meta
 * caches meta values that both share and that are stored under RMS_META.
 */
#pragma warning disable 108
namespace com.yahoo.go.app.protocol
{
	
	public sealed class WorkerThread:SupportClass.ThreadClass
	{
		
		/// <summary>
		/// Selects the worker's behavior: the foreground worker takes jobs one at a time and waits
		/// without a timeout, while the background worker groups jobs, does storage cleanup and
		/// wakes every 10 seconds.
		/// </summary>
		private const int WORKER_TYPE_FOREGROUND = 0;
		private const int WORKER_TYPE_BACKGROUND = 1;
		
		
		/// <summary>
		/// Results of the processing methods. ERROR_LOGIN_REQUIRED makes callers block all job
		/// processing until doUnBlockJobProcessing is called.
		/// </summary>
		internal const int ERROR_NONE = 0;
		internal const int ERROR_SERIALIZATION_FAILED = - 1;
		/// <summary>
		/// PRIORITY_LOW is written as the priority attribute of a service element; PRIORITY_HIGH is
		/// the default and is never written.
		/// </summary>
		internal const int PRIORITY_LOW = 0;
		internal const int PRIORITY_HIGH = 1;
		internal const int ERROR_LOGIN_REQUIRED = - 2;
		internal const int ERROR_INVALID_JOB_STRUCTURE = - 3;
		
		
		/// <summary>
		/// Sent as version attributes: ENVELOPE_VERSION on the envelope, META_VERSION on the meta
		/// element, and the other two on the alerts and data tracking services added each round.
		/// </summary>
		private const string ENVELOPE_VERSION = "0.3";
		private const string META_VERSION = "1.0";
		private const string ALERT_VERSION = "0.0.1";
		private const string DATA_TRACKING_VERSION = "0.0.2";
		
		
		/// <summary>
		/// Written as the api attribute of the services this class adds itself, and compared with
		/// the api attribute of a response service when no ticket manager is found for it.
		/// </summary>
		private const string SERVICE_TYPE_ALERTS = "alerts";
		private const string SERVICE_TYPE_DATA_TRACKING = "data_tracking";
		private const string SERVICE_TYPE_UTIL = "util";
		
		
		/// <summary>
		/// Upper bound on how many queued jobs the background worker bundles into one synthetic
		/// group ticket.
		/// </summary>
		private const int MAX_AUTO_GROUP_COUNT = 5;
		
		
		/// <summary>
		/// Storage key under which the s_meta table is stored and from which it is loaded on first
		/// use.
		/// </summary>
		private const string RMS_META = "w.meta";
		
		//----------------
		public static volatile bool s_stopWorkerThreads = false;
		
		
		/// <summary>
		/// While set, a worker takes only login jobs and sleeps when it finds none. Set by
		/// doBlockJobProcessing and cleared by doUnBlockJobProcessing.
		/// </summary>
		private static volatile bool s_blockWorkerThreads = false;
		
		
		
		/// <summary>
		/// The two worker instances, created together by initializeWorkers and reset to null by
		/// stopWorkers once their threads have ended.
		/// </summary>
		private static WorkerThread s_workerForeground = null;
		private static WorkerThread s_workerBackground = null;
		
		
		/// <summary>
		/// Meta entries sent in every envelope, keyed by an Integer code or a String. Loaded lazily
		/// by addMetaToEnvelope, changed by meta tags in server responses, and stored again after
		/// each such change.
		/// </summary>
		private static javaNet.util.Hashtable s_meta = null;
		
		
		
		/// <summary>
		/// One of the WORKER_TYPE values, fixed at construction.
		/// </summary>
		private int m_type;
		/// <summary>
		/// Pending jobs in FIFO order, except that login jobs are taken out first. Read and changed
		/// only under SYNC.
		/// </summary>
		private javaNet.util.Vector m_jobQueue;
		/// <summary>
		/// The job being run, and the HTTP instance created for it, both set under SYNC so that
		/// cancel calls from other threads can flag the job and abort its request. Both are null
		/// between jobs.
		/// </summary>
		private Ticket m_currentlyExecutedJob;
		private com.yahoo.go.net.YHttp m_currentlyUsedHTTPInstance;
		/// <summary>
		/// Per-worker monitor that guards the fields above. Waiting on it releases it, and
		/// addJobToQueue, stopWorkers and doUnBlockJobProcessing pulse it to end a worker's sleep.
		/// </summary>
		private System.Object SYNC = new System.Object();
		//----------------
		
		
		private WorkerThread(int type, string name):base(name)
		{
			
			// The queue starts with room for 10 jobs and grows by 5 at a time.
			m_type = type;
			
			m_jobQueue = new javaNet.util.Vector(10, 5);
		}
		
		
		/// <summary>
		/// Worker loop, running until s_stopWorkerThreads is set. Under SYNC it picks the next job
		/// or sleeps; outside the lock it runs the job; afterwards it clears the current job and,
		/// on the background worker, flushes storage.
		/// </summary>
		override public void  run()
		{
			
			// HttpWorker.init and the deinit after the loop bracket all HTTP use by this thread.
			com.yahoo.go.net.HttpWorker.init();
			
			
			bool doSleep = false;
			// Carried from one idle pass to the next so that method_doSleep can alternate between
			// timed waits and storage cleanup; reset to false as soon as a job is taken.
			bool cleanUpRMS = false;
			
			while (!s_stopWorkerThreads)
			{
				Ticket job = null;
				
				lock (SYNC)
				{
					doSleep = false;
					
					job = null;
					
					// Login jobs are taken before anything else, and even while processing is
					// blocked, because a login is what clears the block.
					job = getLoginJobFromQueue();
					
					if (job == null)
					{
						if (s_blockWorkerThreads)
						{
							doSleep = true;
						}
						else if (m_jobQueue.isEmpty())
						{
							doSleep = true;
						}
					}
					
					if (doSleep)
					{
						// method_doSleep waits on SYNC while this thread holds it, which releases
						// the monitor so queueing threads can add jobs and pulse. The continue
						// then rechecks the stop flag.
						cleanUpRMS = method_doSleep(cleanUpRMS);
						continue;
					}
					
					cleanUpRMS = false;
					
					
					if (job == null)
					{
						// Get new job, first from queue
						if (m_type == WORKER_TYPE_FOREGROUND)
						{
							// Foreground tickets are always taken one-by-one
							job = (Ticket) m_jobQueue.elementAt(0);
							m_jobQueue.removeElementAt(0);
						}
						else
						{
							// Counts the leading queued jobs that can share one envelope, stopping
							// at the first legacy job or the first job that must not get periodic
							// requests. Example: seven plain jobs give 7, capped to 5, so five are
							// grouped; a queue of [plain, legacy] gives 1, so the head job is
							// taken alone.
							int jobsToDo = 0;
							for (int index = 0; index < m_jobQueue.size(); index++)
							{
								Ticket qT = (Ticket) m_jobQueue.elementAt(index);
								
								if ((qT.flags & Ticket.LEGACY_PROCESS) == Ticket.LEGACY_PROCESS ||
								    (qT.flags & Ticket.DONT_ADD_PERIODIC_REQUESTS) == Ticket.DONT_ADD_PERIODIC_REQUESTS)
								{
									break;
								}
								
								jobsToDo++;
							}
							
							jobsToDo = System.Math.Min(jobsToDo, MAX_AUTO_GROUP_COUNT);
							
							// With fewer than two groupable jobs the head is taken as it is, which
							// also covers a head job that is itself legacy or excluded from
							// grouping (count 0).
							if (jobsToDo < 2)
							{
								job = (Ticket) m_jobQueue.elementAt(0);
								m_jobQueue.removeElementAt(0);
							}
							else
							{
								// Builds a synthetic group that owns the bundled jobs as children,
								// so they are serialized into one envelope and wrapped in one
								// serviceGroup element.
								job = Ticket.getTicket(0, Ticket.GROUP_OWN_CHILDREN | Ticket.SENT);
								job.childs = new Ticket[jobsToDo];
								job.flags &= ~ Ticket.LEGACY_PROCESS;
								
								for (int i = 0; i < jobsToDo; i++)
								{
									// Always removes index 0, because each removal moves the next
									// queued job to the front.
									job.childs[i] = (Ticket) m_jobQueue.elementAt(0);
									m_jobQueue.removeElementAt(0);
								}
							}
						}
					}
					
					
					m_currentlyExecutedJob = job;
					
					// A fresh HTTP instance per job, published under SYNC so that a cancel can
					// abort exactly this job's request.
					m_currentlyUsedHTTPInstance = new com.yahoo.go.net.YHttp();
				} // SYNC
				
				
				try
				{
					RallaLin.busy(true);
					
					doProcessJob(job);
				}
				catch (System.Exception t)
				{
					// Any exception that escapes job processing returns the job and all its
					// descendants as SERVER_FAILURE.
					returnTicket(m_currentlyExecutedJob, Ticket.SERVER_FAILURE, null, true);
				}
				finally
				{
					// Lowers the priority again, because addJobToQueue raises the foreground
					// worker to Highest whenever a job is queued.
					Priority = System.Threading.ThreadPriority.BelowNormal;
					
					
					lock (SYNC)
					{
						m_currentlyExecutedJob = null;
						m_currentlyUsedHTTPInstance = null;
					} // SYNC
					
					if (m_type == WORKER_TYPE_BACKGROUND)
					{
						// Only the background worker persists delayed mail data and flushes
						// storage after each job.
						doCleanupAfterProcess();
					}
					
					RallaLin.busy(false);
				}
			}
			
			
			com.yahoo.go.net.HttpWorker.deinit();
			RallaLin.logThreadActivity(this, false);
		}
		
		
		/// <summary>
		/// Removes and returns the first queued ticket flagged as a login job, or null when there
		/// is none. Must be called under SYNC.
		/// </summary>
		private Ticket getLoginJobFromQueue()
		{
			int c = m_jobQueue.size();
			for (int i = 0; i < c; i++)
			{
				Ticket job = (Ticket) m_jobQueue.elementAt(i);
				
				if ((job.flags & Ticket.JOB_TYPE_LOGIN) == Ticket.JOB_TYPE_LOGIN)
				{
					m_jobQueue.removeElementAt(i);
					return job;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Idle step, called under SYNC. Saves the data counter and records the activity time, then
		/// waits on SYNC. The foreground worker waits until pulsed. The background worker
		/// alternates: an idle pass with cleanUpRMS false waits 10 s and returns true; the next
		/// idle pass runs storage cleanup if no worker has work, returning to timed waits if
		/// cleanUpOverhead returns true and otherwise waiting until pulsed. Returns the flag for
		/// the next pass.
		/// </summary>
		private bool method_doSleep(bool cleanUpRMS)
		{
			Priority = System.Threading.ThreadPriority.BelowNormal;
			
			
			com.yahoo.go.net.YHttp.saveTotalDataCounter();
			
			com.yahoo.go.skinui.UITimerThread.s_lastBackgroundActivity = javaNet.lang.System.currentTimeMillis();
			
			
			if (m_type == WORKER_TYPE_FOREGROUND)
			{
				try
				{
					WMUtils.MonitorHelper.Wait(SYNC);
				}
				catch (System.Threading.ThreadInterruptedException t)
				{
				}
			}
			else
			{
				try
				{
					if (cleanUpRMS)
					{
						// Cleanup is skipped, and the flag cleared so that the next wait is timed,
						// whenever either worker has queued or running work.
						if (!hasWorkOrIsWorking())
						{
							com.yahoo.go.util.StorageManager.reOpen();
							
							if (com.yahoo.go.util.StorageManager.cleanUpOverhead())
							{
								cleanUpRMS = false;
							}
						}
						else
						{
							cleanUpRMS = false;
						}
					}
				}
				catch (System.Exception t)
				{
				}
				
				// A pending cleanUpRMS means the cleanup did not report success, so the worker
				// waits without a timeout until new work or a stop arrives.
				try
				{
					if (cleanUpRMS)
					{
						WMUtils.MonitorHelper.Wait(SYNC);
					}
					else
					{
						WMUtils.MonitorHelper.Wait(SYNC, System.TimeSpan.FromMilliseconds(10000));
						cleanUpRMS = true;
					}
				}
				catch (System.Threading.ThreadInterruptedException t)
				{
				}
			}
			
			
			return cleanUpRMS;
		}
		
		
		/// <summary>
		/// Called after each background job. Each step has its own try so that a failure in the
		/// mail store does not prevent the storage flush.
		/// </summary>
		private void  doCleanupAfterProcess()
		{
			try
			{
				MailManager manager = null;
				// The mail manager is used only if it already exists; this does not create one.
				if (MailManager.hasInstance())
				{
					manager = MailManager.getInstance();
				}
				if (manager != null)
				{
					manager.persistDelayedStore();
				}
			}
			catch (System.Exception t)
			{
			}
			
			
			try
			{
				// Flush storagemgr recordstores to ensure everything is
				// persistent and no open zipstreams keep record stores open
				com.yahoo.go.util.StorageManager.flush();
			}
			catch (System.Exception t)
			{
			}
		}
		
		
		/// <summary>
		/// Legacy jobs are run through their managers' own process calls; all others are packed
		/// into one multi-service envelope.
		/// </summary>
		private int doProcessJob(Ticket job)
		{
			if ((job.flags & Ticket.LEGACY_PROCESS) != 0)
			{
				return doProcessLegacyJob(job);
			}
			
			return doProcessMultiServiceJob(job);
		}
		
		
		/// <summary>
		/// Builds the envelope for the job plus periodic extras, posts it, and parses the reply,
		/// repeating once if the server asks for fresh cookies. ticketsSerialized holds one entry
		/// per service element, in index order; response services null out their slot once handled,
		/// so the final DONE pass only reaches tickets the reply did not answer. groupTickets holds
		/// group tickets, whose status is built from their children in the finally block.
		/// </summary>
		private int doProcessMultiServiceJob(Ticket job)
		{
			javaNet.util.Vector ticketsSerialized = new javaNet.util.Vector(10);
			javaNet.util.Vector groupTickets = new javaNet.util.Vector(10);
			
			
			javaNet.io.InputStream inStream = null;
			
			try
			{
				bool retryFreshLogin;
				int retryRounds = 0;
				int jobTickets = 0;
				int jobGroups = 0;
				
				while (true)
				{
					retryFreshLogin = false;
					retryRounds++;
					
					
					// With a stored token but no cookie, a token login is done first so that the
					// envelope can carry cookies.
					if (!com.yahoo.go.util.Util.isEmpty(com.yahoo.go.net.YHttp.s_token) && com.yahoo.go.util.Util.isEmpty(com.yahoo.go.net.YHttp.s_yCookie))
					{
						m_currentlyUsedHTTPInstance.loginWithToken(com.yahoo.go.net.YHttp.s_token, false, false);
					}
					
					
					//----------------------------------------------------------
					// Create envelope
					
					
					javaNet.io.ByteArrayOutputStream baos = new javaNet.io.ByteArrayOutputStream(1024);
					
					com.yahoo.go.j2me.wbxml.WbxmlSerializer envelopeSerializer = new com.yahoo.go.j2me.wbxml.WbxmlSerializer();
					
					
					envelopeSerializer.setOutput((javaNet.io.OutputStream) baos, "UTF-8");
					
					
					envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.envelope);
					
					
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.version, ENVELOPE_VERSION);
					
					
					addMetaToEnvelope(envelopeSerializer);
					
					// A retry round serializes the job again; the other requests of the round
					// before are not sent again and are returned as failed.
					for (int i = ticketsSerialized.size(); i-- > jobTickets; )
					{
						returnTicket((Ticket) ticketsSerialized.elementAt(i), Ticket.SERVER_FAILURE, null, false);
					}
					ticketsSerialized.removeAllElements();
					// The job's own groups sit at the front of groupTickets and are dropped
					// without being returned, because serializing the job again will add them
					// again; only the groups of the extras are returned here.
					while (jobGroups-- > 0)
					{
						groupTickets.removeElementAt(0);
					}
					returnAllGroupTickets(groupTickets);
					groupTickets.removeAllElements();
					addRequestToEnvelope(job, envelopeSerializer, ticketsSerialized, groupTickets);
					jobTickets = ticketsSerialized.size();
					jobGroups = groupTickets.size();
					
					// If the job produced no service element, addRequestToEnvelope has already
					// returned every ticket, so nothing is sent, not even periodic extras.
					if (ticketsSerialized.size() == 0)
					{
						return ERROR_NONE;
					}
					
					
					if (job.isCanceled())
					{
						returnAllTickets(ticketsSerialized, Ticket.CANCELED, null);
						returnAllGroupTickets(groupTickets);
						return ERROR_NONE;
					}
					
					
					// Periodic extras (alerts, beacon, ads, tracking, update check) ride along
					// only on plain connections and only if the job allows them.
					if ((job.flags & Ticket.DONT_ADD_PERIODIC_REQUESTS) == 0)
					{
						if (!job.useSecureConnection())
						{
							addAdditionalRequestsToEnvelope(envelopeSerializer, ticketsSerialized, groupTickets);
						}
					}
					
					
					envelopeSerializer.endTag(); // envelope
					
					
					envelopeSerializer.endDocument();
					
					
					//----------------------------------------------------------
					// Send / Receive
					
					
					if (com.yahoo.go.util.PhoneConstants.SupportHTTPS == false && job.useSecureConnection())
					{
						throw new com.yahoo.go.net.YHttpException(com.yahoo.go.net.YHttpExceptionTypes.HTTP_SSL_ERROR, "Phone does not support https");
					}
					
					
					inStream = m_currentlyUsedHTTPInstance.getInputStream(com.yahoo.go.net.YHttp.getRallaLinUrlMultiService(job.useSecureConnection()), baos.toByteArray(), false);
					
					
					//----------------------------------------------------------
					// Parse and act on response
					
					
					com.yahoo.go.j2me.wbxml.WbxmlParser envelopeParser = new com.yahoo.go.j2me.wbxml.WbxmlParser();
					
					envelopeParser.setInput(inStream, "UTF-8");
					
					
					// Parsing is checked against the job's cancel flag on every event. Only start
					// tags of the envelope, meta and service elements are acted on; all other
					// events are skipped.
					while (!job.isCanceled())
					{
						int tag = envelopeParser.next();
						
						
						if (tag == com.yahoo.go.j2me.wbxml.WbxmlParser.END_DOCUMENT)
						{
							break;
						}
						
						
						if (tag == com.yahoo.go.j2me.wbxml.WbxmlParser.START_TAG)
						{
							int nameID = envelopeParser.getName();
							
							if (nameID == com.yahoo.go.app.protocol.EnvelopeTags.envelope)
							{
								if (handleResponseTagEnvelope(ticketsSerialized, envelopeParser))
								{
									retryFreshLogin = true;
									
									// retryRounds is 1 in the first round, so a second auth
									// request in the retry round throws a session failure, which
									// handleErrorEnvelope turns into ERROR_LOGIN_REQUIRED.
									if (retryRounds > 1)
									{
										throw new com.yahoo.go.net.YHttpException(com.yahoo.go.net.YHttpExceptionTypes.YAHOO_SESSION_FAILURE, "Retry with fresh cookies failed with AUTH_FAILURE");
									}
									else
									{
										break; // It's ok to retry one more round
									}
								}
							}
							else if (nameID == com.yahoo.go.app.protocol.EnvelopeTags.meta)
							{
								handleResponseTagMeta(envelopeParser);
							}
							else if (nameID == com.yahoo.go.app.protocol.EnvelopeTags.service)
							{
								handleResponseTagService(ticketsSerialized, envelopeParser);
							}
						}
					}
					
					if (!retryFreshLogin)
					{
						break;
					}
				}
				
				// Reached only after a round without a retry; answered slots are null and are
				// skipped by returnTicket.
				returnAllTickets(ticketsSerialized, Ticket.DONE, null);
			}
			catch (System.Exception t)
			{
				int rv;
				
				// Returns the outstanding tickets and the job with an error status mapped from the
				// exception, except in the login-required case, where processing is blocked and
				// the login prompt is posted for serial execution.
				rv = handleErrorEnvelope(t, job, ticketsSerialized);
				
				if (rv == com.yahoo.go.app.protocol.WorkerThread.ERROR_LOGIN_REQUIRED)
				{
					doBlockJobProcessing();
					
					RallaLin.callSeriallyWorkaround(new AnonymousClassRunnable(this));
				}
			}
			finally
			{
				if (inStream != null)
				{
					try
					{
						inStream.close();
					}
					catch (System.IO.IOException t)
					{
					}
				}
				
				// Runs on every exit path, so group tickets always receive a status built from
				// whatever their children got.
				returnAllGroupTickets(groupTickets);
			}
			
			
			return ERROR_NONE;
		}
		
		
		/// <summary>
		/// Acts on the envelope status attribute. AUTH_SUCCESS_FIXED resets the cookies and returns
		/// true so that the caller retries. Internal server error returns every outstanding ticket
		/// as SERVER_FAILURE and any other non-OK status returns them with status 3; both empty the
		/// vector, so later service tags fall outside its range and are routed by service type, and
		/// the final DONE pass reaches nothing.
		/// </summary>
		private bool handleResponseTagEnvelope(javaNet.util.Vector ticketsSerialized, com.yahoo.go.j2me.wbxml.WbxmlParser envelopeParser)
		/* To be called when read tag.name == com.yahoo.go.app.protocol.EnvelopeTags.envelope */
		
		{
			int status = envelopeParser.findAttributeValue(com.yahoo.go.app.protocol.EnvelopeTags.status);
			
			
			if (status == com.yahoo.go.app.protocol.EnvelopeTags.AUTH_SUCCESS_FIXED)
			{
				com.yahoo.go.net.YHttp.resetCookies();
				
				return true;
			}
			else if (status == com.yahoo.go.app.protocol.EnvelopeTags.INTERNAL_SERVER_ERROR_FIXED)
			{
				returnAllTickets(ticketsSerialized, Ticket.SERVER_FAILURE, null);
				ticketsSerialized.removeAllElements();
			}
			else if (status != com.yahoo.go.app.protocol.EnvelopeTags.OK_FIXED)
			{
				returnAllTickets(ticketsSerialized, 3, null);
				ticketsSerialized.removeAllElements();
			}
			
			
			return false;
		}
		
		
		/// <summary>
		/// Reads metaEntry children until the closing meta tag or the end of the document, collects
		/// them, then applies them to s_meta under SYNC and stores the table. s_meta is loaded by
		/// addMetaToEnvelope earlier in the same round.
		/// </summary>
		private void  handleResponseTagMeta(com.yahoo.go.j2me.wbxml.WbxmlParser envelopeParser)
		/* To be called when read tag.name == com.yahoo.go.app.protocol.EnvelopeTags.meta */
		
		{
			javaNet.util.Hashtable metaChanges = new javaNet.util.Hashtable();
			// Marker for entries the server clears (entries whose text comes back null), so that
			// removals can be told apart from new values in the change table.
			System.Object NULL_VALUE = new System.Object();
			
			
			while (true)
			{
				int eventType = envelopeParser.next();
				
				if (eventType == com.yahoo.go.j2me.wbxml.WbxmlParser.END_DOCUMENT)
				{
					break;
				}
				
				
				if (eventType == com.yahoo.go.j2me.wbxml.WbxmlParser.START_TAG)
				{
					int tag = envelopeParser.getName();
					
					if (tag == com.yahoo.go.app.protocol.EnvelopeTags.metaEntry)
					{
						int ID = envelopeParser.findAttributeValue(com.yahoo.go.app.protocol.EnvelopeTags.code);
						
						System.Object key = null;
						// A code below -1 names a string key that is looked up by its attribute
						// id, a code of 0 or more is an Integer key, and exactly -1 gives no key,
						// so that entry is ignored.
						if (ID < - 1)
						{
							key = envelopeParser.getAttributeValueFromId(ID);
						}
						else if (ID > - 1)
						{
							key = new javaNet.lang.Integer(ID);
						}
						
						
						if (key != null)
						{
							System.String metaValue = envelopeParser.nextText();
							
							if (metaValue == null)
							{
								// Removal!
								metaChanges.put(key, NULL_VALUE);
							}
							else
							{
								metaChanges.put(key, metaValue);
							}
						}
					}
				}
				else if (eventType == com.yahoo.go.j2me.wbxml.WbxmlParser.END_TAG)
				{
					int tag = envelopeParser.getName();
					
					if (tag == com.yahoo.go.app.protocol.EnvelopeTags.meta)
					{
						break;
					}
				}
			}
			
			
			if (metaChanges.size() > 0)
			{
				lock (SYNC)
				{
					// Update meta
					javaNet.util.Enumeration keys = metaChanges.keys();
					while (keys.hasMoreElements())
					{
						System.Object key = keys.nextElement();
						System.Object metaValue = metaChanges.@get(key);
						
						if (metaValue == NULL_VALUE)
						{
							s_meta.@remove(key);
						}
						else
						{
							s_meta.put(key, metaValue);
						}
					}
					
					
					// Set null-able values back that have been removed
					System.String detectId = RallaLin.getDetectId();
					if (detectId != null)
					{
						s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DETECT_ID), detectId);
					}
					
					System.String deployId = RallaLin.getDeployId();
					if (deployId != null)
					{
						s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEPLOY_ID), deployId);
					}
					
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_IMEI), com.yahoo.go.net.YHttp.getImei());
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEVICE_INTL), RallaLin.s_rallalin_intl == null?"unknown":RallaLin.s_rallalin_intl);
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEVICE_LANG), com.yahoo.go.util.Util.getLanguage_string());
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_APPLICATION), "Go");
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_VERSION), RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version);
					
					
					// Store locally
					com.yahoo.go.util.StorageManager.storeDataObject_NE(RMS_META, s_meta, 0);
				} // SYNC
			}
		}
		
		
		/// <summary>
		/// Dispatches one response service element. The index attribute picks the ticket from
		/// ticketsSerialized and its manager; without a valid index the manager comes from the api
		/// type. A non-OK status throws first, so the manager is not called; the exception handler
		/// returns the ticket with a mapped error, and only a login-required result is thrown on to
		/// the envelope level.
		/// </summary>
		private void  handleResponseTagService(javaNet.util.Vector ticketsSerialized, com.yahoo.go.j2me.wbxml.WbxmlParser envelopeParser)
		{
			System.String serviceType = envelopeParser.findAttributeValueString(com.yahoo.go.app.protocol.EnvelopeTags.api);
			System.String serviceApi = envelopeParser.findAttributeValueString(com.yahoo.go.app.protocol.EnvelopeTags.api_version);
			System.String serviceIndex = envelopeParser.findAttributeValueString(com.yahoo.go.app.protocol.EnvelopeTags.index);
			int serviceStatus = envelopeParser.findAttributeValue(com.yahoo.go.app.protocol.EnvelopeTags.status);
			
			
			int ticketsSerializedIndex = - 1;
			try
			{
				// A missing or non-numeric index leaves -1, which routes the response by service
				// type only.
				ticketsSerializedIndex = javaNet.lang.Integer.parseInt(serviceIndex);
			}
			catch (System.FormatException fe)
			{
			}
			
			Ticket ticket = null;
			AbstractManager manager = null;
			if (ticketsSerializedIndex >= 0 && ticketsSerializedIndex < ticketsSerialized.size())
			{
				ticket = (Ticket) ticketsSerialized.elementAt(ticketsSerializedIndex);
				if (ticket != null)
					manager = ticket.manager;
			}
			else
			{
				manager = getManagerByService(serviceType);
			}
			
			
			// Steps past the service start tag so that the binary stream given to the manager
			// starts at the service content.
			envelopeParser.next(); // Move to the next tag - i.e. to accommodate data or end the service tag
			
			
			try
			{
				if (serviceStatus != com.yahoo.go.app.protocol.EnvelopeTags.OK_FIXED)
				{
					handleErrorServiceResponse(serviceStatus, ticket);
				}
				
				if (manager != null)
				{
					manager.processServiceResponse(ticket, serviceApi, envelopeParser.getBinaryInputStream());
				}
				else if (SERVICE_TYPE_ALERTS.ToUpper().Equals(WMUtils.SafeToUpper(serviceType)))
				{
					com.yahoo.go.net.NotificationManager.processServiceResponse(envelopeParser.getBinaryInputStream());
				}
				else if (ticket != null)
				{
					// A ticket without a manager (data tracking) is done once answered.
					returnTicket(ticket, Ticket.DONE, null, false);
				}
			}
			catch (System.Exception t)
			{
				int rv = handleErrorServiceResponse(t, ticket);
				
				if (rv == com.yahoo.go.app.protocol.WorkerThread.ERROR_LOGIN_REQUIRED)
				{
					throw new com.yahoo.go.net.YHttpException(401, "Unauthorized response received.");
				}
			}
			finally
			{
				// Clearing the slot marks this ticket as answered, so it is neither returned as
				// DONE nor failed again by the envelope-level passes.
				if (ticketsSerializedIndex >= 0 && ticketsSerializedIndex < ticketsSerialized.size())
				{
					ticketsSerialized.setElementAt(null, ticketsSerializedIndex);
				}
			}
		}
		
		
		/// <summary>
		/// Turns a non-OK service status into a thrown exception carrying the matching
		/// CommunicationException category, or a 401 YHttpException after a cookie reset. Statuses
		/// not listed return normally, and the caller then processes the response as if it were OK.
		/// </summary>
		private void  handleErrorServiceResponse(int error, Ticket ticket)
		{
			if (error == com.yahoo.go.app.protocol.EnvelopeTags.SERVICE_NOT_AVAIL_FIXED)
			{
				throw new CommunicationException("", CommunicationException.SERVER_FAILURE, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.SERVICE_OVERLOAD_FIXED)
			{
				throw new CommunicationException("", CommunicationException.SERVER_BUSY, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.DB_FAILURE_FIXED)
			{
				throw new CommunicationException("", CommunicationException.USAGE_ERROR, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.IDLE_TIMEOUT_FIXED)
			{
				throw new CommunicationException("", CommunicationException.SERVER_TIMEOUT, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.INVALID_MSG_FIXED)
			{
				throw new CommunicationException("", CommunicationException.SERVER_FAILURE, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.INVALID_XML_FIXED)
			{
				throw new CommunicationException("", CommunicationException.SERVER_BUSY, - 1, 0);
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.AUTH_SUCCESS_FIXED)
			{
				com.yahoo.go.net.YHttp.resetCookies();
				
				throw new com.yahoo.go.net.YHttpException(401, "Unauthorized response received.");
			}
			else if (error == com.yahoo.go.app.protocol.EnvelopeTags.SERVICE_UNAVAIL_FIXED)
			{
				throw new com.yahoo.go.net.YHttpException(com.yahoo.go.net.YHttpExceptionTypes.YEnvelopeExceptionType.SERVICE_UNDER_EMERGENCY, "service disabled");
			}
		}
		
		/// <summary>
		/// For a CommunicationException, maps its category to a ticket status, builds a debug code
		/// "c" plus the status (plus ":" and the usage error id for usage errors, e.g. id 42 gives
		/// "...:42"), returns the ticket, and yields ERROR_NONE. Any other exception goes to
		/// handleErrorEnvelope with just this ticket and no job.
		/// </summary>
		private int handleErrorServiceResponse(System.Exception t, Ticket ticket)
		{
			if (t is CommunicationException)
			{
				CommunicationException t2 = (CommunicationException) t;
				
				
				int status = t2.getStatus();
				int usageErrorId = t2.getUsageErrorID();
				System.String msg = t2.getText();
				
				
				System.String debugmsg = "c" + status;
				
				
				int err;
				
				if (status == CommunicationException.SERVER_FAILURE)
				{
					err = Ticket.NETWORK_FAILURE;
				}
				else if (status == CommunicationException.SERVER_BUSY)
				{
					err = Ticket.SERVER_BUSY;
				}
				else if (status == CommunicationException.SERVER_TIMEOUT)
				{
					err = Ticket.SERVER_BUSY;
					
					// A timeout also asks the ticket's manager to refresh, besides returning the
					// ticket as busy.
					if (ticket != null && ticket.manager != null)
					{
						ticket.manager.serverRequestedRefresh();
					}
				}
				else if (status == CommunicationException.USAGE_ERROR)
				{
					err = Ticket.USAGE_ERROR;
					debugmsg = "c" + status + ":" + usageErrorId;
					
					if (ticket != null)
					{
						ticket.usageErrorID = usageErrorId;
						ticket.usageErrorMsg = msg;
					}
				}
				else
				{
					err = Ticket.SERVER_BUSY;
				}
				
				
				returnTicket(ticket, err, debugmsg, false);
				
				return ERROR_NONE;
			}
			
			
			javaNet.util.Vector ticketsToReturn = new javaNet.util.Vector();
			if (ticket != null)
			{
				ticketsToReturn.addElement(ticket);
			}
			
			return handleErrorEnvelope(t, null, ticketsToReturn);
		}
		
		
		/// <summary>
		/// Maps an exception to a ticket status and a short debug code, then returns the listed
		/// tickets and the job with them. A session failure returns ERROR_LOGIN_REQUIRED at once
		/// and returns no ticket; every other case returns ERROR_NONE. Subclass tests come before
		/// their base types, since the first match wins.
		/// </summary>
		private int handleErrorEnvelope(System.Exception t, Ticket job, javaNet.util.Vector ticketsToReturn)
		{
			int err = Ticket.SERVER_FAILURE;
			// Defaults used when no branch below applies: SERVER_FAILURE status with debug code
			// "e32".
			System.String debugmsg = "e32"; // Default if unknown exception
			
			if (t is System.Security.SecurityException)
			{
				err = Ticket.CERTIFICATE_ERROR;
				debugmsg = "s32";
			}
			else if (t is com.yahoo.go.net.YHttpException)
			{
				com.yahoo.go.net.YHttpException t2 = (com.yahoo.go.net.YHttpException) t;
				
				int respCode = t2.getRespCode();
				debugmsg = "y" + respCode;
				
				if (respCode == com.yahoo.go.net.YHttpExceptionTypes.YAHOO_SESSION_FAILURE)
				{
					return ERROR_LOGIN_REQUIRED;
				}
				else if (respCode == 1002)
				{
					err = 11;
				}
				else if (respCode == 1003)
				{
					err = 2;
				}
				else if (respCode == 1006)
				{
					err = 8;
				}
				else if (respCode == 1005)
				{
					err = Ticket.SERVER_BUSY;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.YEnvelopeExceptionType.SERVICE_UNDER_EMERGENCY)
				{
					err = Ticket.SERVICE_UNDER_EMERGENCY;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.YEnvelopeExceptionType.ANTIPHISHING_FAIL)
				{
					err = Ticket.ANTIPHISHING_FAIL;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.YEnvelopeExceptionType.ANTIPHISHING_OFF)
				{
					err = Ticket.ANTIPHISHING_OFF;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.YEnvelopeExceptionType.MULTIPLE_LOG_IN)
				{
					err = Ticket.MULTIPLE_LOG_IN;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.HTTP_503)
				{
					err = Ticket.SERVER_BUSY;
				}
				else if (respCode == com.yahoo.go.net.YHttpExceptionTypes.HTTP_SSL_ERROR)
				{
					err = Ticket.CERTIFICATE_ERROR;
				}
			}
			else if (t is System.IO.IOException)
			{
				err = 8;
				
				if (t is javax.microedition.io.ConnectionNotFoundException)
				{
					debugmsg = "i33";
				}
				else if (t is System.IO.EndOfStreamException)
				{
					debugmsg = "i34";
				}
				else if (t is javaNet.io.InterruptedIOException)
				{
					debugmsg = "i35";
				}
				else if (t is javax.microedition.pki.CertificateException)
				{
					debugmsg = "i36";
				}
				else if (t is javaNet.io.UnsupportedEncodingException)
				{
					debugmsg = "i37";
				}
				else if (t is System.IO.IOException)
				{
					debugmsg = "i38";
				}
				else
				{
					debugmsg = "i32";
				}
			}
			else if (t != null)
			{
				if (t is System.NullReferenceException)
				{
					debugmsg = "e34";
				}
				else if (t is System.IndexOutOfRangeException)
				{
					debugmsg = "e35";
				}
				else if (t is System.InvalidCastException)
				{
					debugmsg = "e36";
				}
				else if (t is System.ArgumentException)
				{
					debugmsg = "e37";
				}
				else
				{
					debugmsg = "e33";
				}
			}
			
			
			if (!com.yahoo.go.util.Util.isEmpty(ticketsToReturn))
			{
				returnAllTickets(ticketsToReturn, err, debugmsg);
			}
			
			if (job != null)
			{
				returnTicket(job, err, debugmsg, false);
			}
			
			return ERROR_NONE;
		}
		
		
		/// <summary>
		/// Fallback used when a response service cannot be tied to a ticket; only the util api has
		/// a manager (IconManager), so every other type yields null.
		/// </summary>
		private AbstractManager getManagerByService(System.String type)
		{
			if (SERVICE_TYPE_UTIL.Equals(type))
			{
				return IconManager.getInstance();
			}
			
			return null;
		}
		
		
		
		
		
		/// <summary>
		/// Serializes a ticket tree with the default high priority, so no priority attribute is
		/// written for it.
		/// </summary>
		private int addRequestToEnvelope(Ticket ticket, com.yahoo.go.j2me.wbxml.WbxmlSerializer envelopeSerializer, javaNet.util.Vector tickets, javaNet.util.Vector groupTickets)
		{
			return addRequestToEnvelope(ticket, envelopeSerializer, tickets, groupTickets, PRIORITY_HIGH);
		}
		
		/// <summary>
		/// Writes service elements for every leaf under job and appends each leaf to tickets, so
		/// that its position equals the index attribute written for it. Tickets that produce
		/// nothing are returned at once. A group that produced at least one element is added to
		/// groupTickets so its status can be built later. Returns the first error, which stops its
		/// siblings.
		/// </summary>
		private int addRequestToEnvelope(Ticket job, com.yahoo.go.j2me.wbxml.WbxmlSerializer envelopeSerializer, javaNet.util.Vector tickets, javaNet.util.Vector groupTickets, int priority)
		{
			// Immediately cancel all tickets?
			if (job.isCanceled())
			{
				// A canceled job is returned as canceled together with all its descendants, and
				// nothing is written for it.
				returnTicket(job, Ticket.CANCELED, null, true);
				return ERROR_NONE;
			}
			
			
			
			// Neither group bit is set, so this is treated as a leaf with its own manager
			// request.
			if ((job.flags & (Ticket.JOB_TYPE_GROUP_SEQUENCE | Ticket.JOB_TYPE_GROUP_PARALLEL)) == 0)
			{
				AbstractManager manager = job.manager;
				
				
				byte[] serviceRequest = null;
				try
				{
					// The manager produces the request body; an exception fails only this leaf but
					// returns ERROR_SERIALIZATION_FAILED, which stops the remaining siblings.
					serviceRequest = manager.addServiceRequest(job);
				}
				catch (System.Exception t)
				{
					returnTicket(job, Ticket.SERVER_FAILURE, null, false);
					return ERROR_SERIALIZATION_FAILED;
				}
				
				if (serviceRequest != null)
				{
					envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.service);
					{
						// Index is the position this ticket will take in tickets, which is how
						// handleResponseTagService finds it again.
						envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.index, javaNet.lang.Integer.ToString(tickets.size()));
						envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api, manager.getApiForServiceRequest(job));
						envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api_version, manager.getApiVersionForServiceRequest(job));
						
						if (priority != PRIORITY_HIGH)
							envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.priority, javaNet.lang.Integer.ToString(priority));
						
						
						envelopeSerializer.bytes(serviceRequest);
					}
					envelopeSerializer.endTag(); // service
					
					
					tickets.addElement(job);
				} // else nothing to do
				else
				{
					// A null body means the manager has nothing to ask, so the leaf counts as done
					// without a round trip.
					returnTicket(job, Ticket.DONE, null, false);
				}
				
				
				return ERROR_NONE;
			}
			
			
			
			int rv = ERROR_NONE;
			
			// Children are wrapped in a serviceGroup element only for a group flagged to group its
			// own children that sits directly inside the envelope (depth 1); nested groups write
			// their children flat.
			bool groupThisChild = !((job.flags & Ticket.GROUP_OWN_CHILDREN) == 0);
			if (groupThisChild)
			{
				//We want to group but we're not on top level of envelope...
				if (envelopeSerializer.getDepth() > 1)
				{
					groupThisChild = false;
				}
			}
			
			
			Ticket[] childs = job.childs;
			int childsi = 0;
			// Snapshot of the tickets size before the children, used afterwards to tell whether
			// any child reached the envelope.
			int childscount = tickets.size();
			Ticket childi;
			
			if (childs != null && childs.Length > 0)
			{
				if (groupThisChild)
				{
					envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.serviceGroup);
				}
				
				while (rv == ERROR_NONE && childsi < childs.Length)
				{
					childi = childs[childsi];
					
					// Legacy children cannot go into an envelope; one makes the structure invalid
					// and stops the loop.
					if ((childi.flags & Ticket.LEGACY_PROCESS) == 0)
					{
						rv = addRequestToEnvelope(childi, envelopeSerializer, tickets, groupTickets, priority);
					}
					else
					{
						rv = ERROR_INVALID_JOB_STRUCTURE;
					}
					
					childsi++;
				}
				
				
				if (groupThisChild)
				{
					envelopeSerializer.endTag(); // serviceGroup
				}
			}
			
			
			int ticketsAfterChildsCount = tickets.size();
			
			// No child produced a service element, so no response will come for this group and it
			// is returned now, with DONE only if no error occurred.
			if (ticketsAfterChildsCount == childscount)
			{
				if (rv == ERROR_NONE)
				{
					returnTicket(job, Ticket.DONE, null, true);
				}
				else
				{
					returnTicket(job, Ticket.SERVER_FAILURE, null, true);
				}
			}
			else
			{
				groupTickets.addElement(job);
				
				if (rv != ERROR_NONE)
				{
					// childsi already points past the child that failed. Example: with three
					// children and a failure at the second, only the third is returned as
					// SERVER_FAILURE here.
					for (; childsi < childs.Length; childsi++)
					{
						returnTicket(childs[childsi], Ticket.SERVER_FAILURE, null, true);
					}
				}
			}
			
			
			return rv;
		}
		
		
		
		/// <summary>
		/// Appends low-priority requests that travel with any suitable envelope. Each source after
		/// alerts is wrapped in its own try, so a failure in one source does not prevent the
		/// sources after it.
		/// </summary>
		private void addAdditionalRequestsToEnvelope(com.yahoo.go.j2me.wbxml.WbxmlSerializer envelopeSerializer, javaNet.util.Vector tickets, javaNet.util.Vector groupTickets)
		{
			if (!com.yahoo.go.util.Util.isEmpty(com.yahoo.go.net.YHttp.s_yCookie)) // Don't check s_tCookie as login is not really required
			{
				envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.service);
				{
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.index, javaNet.lang.Integer.ToString(tickets.size()));
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api, SERVICE_TYPE_ALERTS);
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api_version, ALERT_VERSION);
					
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.priority, javaNet.lang.Integer.ToString(PRIORITY_LOW));
					
					envelopeSerializer.bytes(com.yahoo.go.net.NotificationManager.getServiceRequest());
				}
				envelopeSerializer.endTag(); // service
				
				
				// The alerts service has no ticket; the null entry keeps later indexes in step
				// with the elements, and its response is routed by api type.
				tickets.addElement(null);
			}
			
			
			// The remaining requests are added only once RallaLin reports that it has fully
			// started.
			if (RallaLin.s_fullyStarted) // Not on system service...
			{
				try
				{
					Ticket dbSubmitTicket = LocalManager.getBeaconDBSubmitTicket();
					
					if (dbSubmitTicket != null)
					{
						addRequestToEnvelope(dbSubmitTicket, envelopeSerializer, tickets, groupTickets, PRIORITY_LOW);
					}
				}
				catch (System.Exception t)
				{
				}
				
				
				try
				{
					Ticket dbQueryTicket = LocalManager.getBeaconDBQueryTicket(null, false);
					
					if (dbQueryTicket != null)
					{
						addRequestToEnvelope(dbQueryTicket, envelopeSerializer, tickets, groupTickets, PRIORITY_LOW);
					}
				}
				catch (System.Exception t)
				{
				}
				
				
				try
				{
					AdManager manager = AdManager.getInstance();
					
					Ticket[] adTickets = manager.getRequiredServiceRequests(m_type == WORKER_TYPE_FOREGROUND);
					
					if (adTickets != null)
					{
						for (int i = 0; i < adTickets.Length; i++)
						{
							if (adTickets[i] != null)
							{
								addRequestToEnvelope(adTickets[i], envelopeSerializer, tickets, groupTickets, PRIORITY_LOW);
							}
						}
					}
				}
				catch (System.Exception t)
				{
				}
				
				
				try
				{
					Ticket ticket = com.yahoo.go.util.DataTracking.getRequest(false);
					
					if (ticket != null)
					{
						envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.service);
						{
							envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.index, javaNet.lang.Integer.ToString(tickets.size()));
							envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api, SERVICE_TYPE_DATA_TRACKING);
							envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.api_version, DATA_TRACKING_VERSION);
							
							envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.priority, javaNet.lang.Integer.ToString(WorkerThread.PRIORITY_LOW));
							
							// The data tracking body is taken as ready-made bytes from the
							// ticket's userdata and written directly, not through a manager.
							envelopeSerializer.bytes((byte[]) ticket.userdata);
						}
						envelopeSerializer.endTag(); // service
						
						
						tickets.addElement(ticket);
					}
				}
				catch (System.Exception t)
				{
				}
				
				try
				{
					Ticket updateCheckTicket = AppCfgMgr.getUpdateCheckTicket();
					
					if (updateCheckTicket != null)
					{
						addRequestToEnvelope(updateCheckTicket, envelopeSerializer, tickets, groupTickets, PRIORITY_LOW);
					}
				}
				catch (System.Exception t)
				{
				}
			}
		}
		
		
		/// <summary>
		/// Writes the meta element from s_meta, first loading it lazily and refreshing the values
		/// that can change between requests. Runs under SYNC because the table is also changed by
		/// meta responses.
		/// </summary>
		private void  addMetaToEnvelope(com.yahoo.go.j2me.wbxml.WbxmlSerializer envelopeSerializer)
		{
			System.String s;
			
			lock (SYNC)
			{
				if (s_meta == null)
				{
					// Loaded from storage on first use; an empty table of capacity 10 is used if
					// nothing was stored.
					s_meta = ((javaNet.util.Hashtable) com.yahoo.go.util.StorageManager.getDataObject_NE(RMS_META));
					
					if (s_meta == null)
					{
						s_meta = new javaNet.util.Hashtable(10);
					}
					
					
					// Set up some default values:
					s = RallaLin.getDeployId();
					if (s != null)
					{
						s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEPLOY_ID), s);
					}
					
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_IMEI), com.yahoo.go.net.YHttp.getImei());
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_APPLICATION), "Go");
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_VERSION), RallaLin.s_midlet_version == null?"unknown":RallaLin.s_midlet_version);
				}
				
				s = RallaLin.getDetectId();
				if (s != null)
				{
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DETECT_ID), s);
				}
				
				s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEVICE_INTL), RallaLin.s_rallalin_intl == null?"unknown":RallaLin.s_rallalin_intl);
				s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_DEVICE_LANG), com.yahoo.go.util.Util.getLanguage_string());
				
				
				javaNet.lang.Boolean finsihFicRMS = (javaNet.lang.Boolean) com.yahoo.go.util.StorageManager.getDataObject_NE("FIC_DONE");
				
				// Session entries are sent only when the common strings are ready, the "FIC_DONE"
				// stored flag is TRUE and a cookie exists; otherwise they are removed so that no
				// stale cookie is sent.
				if (com.yahoo.go.skinui.Str.s_commonStringsOK && com.yahoo.go.util.Util.isEqual(finsihFicRMS, javaNet.lang.Boolean.TRUE) && !com.yahoo.go.util.Util.isEmpty(com.yahoo.go.net.YHttp.s_yCookie))
				{
					// Joins the two cookies as "%1;%2;", i.e. each cookie followed by a semicolon.
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_COOKIE), com.yahoo.go.util.Util.buildString("%1;%2;", new System.Object[]{com.yahoo.go.net.YHttp.s_yCookie, com.yahoo.go.net.YHttp.s_tCookie}));
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_CRUMB), com.yahoo.go.net.YHttp.s_crumb);
					s_meta.put(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_STATE), YahooManager.isLoggedIn()?"ygodgw":"ygohid");
				}
				else
				{
					s_meta.@remove(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_COOKIE));
					s_meta.@remove(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_CRUMB));
					s_meta.@remove(new javaNet.lang.Integer(com.yahoo.go.net.YHttp.META_TYPE_STATE));
				}
				
				
				envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.meta);
				{
					envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.version, META_VERSION);
					
					javaNet.util.Enumeration keys = s_meta.keys();
					while (keys.hasMoreElements())
					{
						System.Object key = keys.nextElement();
						System.Object valueObject = s_meta.@get(key);
						
						// Every value is cast to a string, which holds for each value this class
						// puts into the table.
						s = (System.String) valueObject;
						
						envelopeSerializer.startTag(com.yahoo.go.app.protocol.EnvelopeTags.metaEntry);
						{
							// Integer keys are written as a numeric code attribute and String keys
							// as a string code, mirroring how handleResponseTagMeta reads them
							// back.
							if (key is javaNet.lang.Integer)
							{
								envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.code, ((javaNet.lang.Integer) key).intValue());
							}
							else if (key is System.String)
							{
								envelopeSerializer.attribute(com.yahoo.go.app.protocol.EnvelopeTags.code, (System.String) key);
							}
							
							envelopeSerializer.text(s);
						}
						envelopeSerializer.endTag(); // metaEntry
					}
				}
				envelopeSerializer.endTag(); // meta
			} // SYNC
		}
		
		
		
		/// <summary>
		/// Runs a job through synchronous manager calls on the current HTTP instance, depth first
		/// and in child order, stopping at the first non-zero result. A login-required result
		/// blocks processing and returns the affected tickets as SERVER_FAILURE_NEED_LOGIN.
		/// </summary>
		private int doProcessLegacyJob(Ticket job)
		{
			if (job.isCanceled())
			{
				returnTicket(job, Ticket.CANCELED, null, true);
				return ERROR_NONE;
			}
			
			
			if ((job.flags & (Ticket.JOB_TYPE_GROUP_SEQUENCE | Ticket.JOB_TYPE_GROUP_PARALLEL)) == 0)
			{
				int result = job.manager.process(job, job.jobID, job.jobParams, false, m_currentlyUsedHTTPInstance);
				
				if (result == ERROR_LOGIN_REQUIRED)
				{
					doBlockJobProcessing();
					
					returnTicket(job, Ticket.SERVER_FAILURE_NEED_LOGIN, null, false);
				}
				
				return result;
			}
			
			
			Ticket[] childs = job.childs;
			int error = ERROR_NONE;
			int childi;
			
			
			if (childs != null && childs.Length > 0)
			{
				childi = - 1;
				// The pre-increment leaves childi on the child whose call failed, so the return
				// loop below starts with that child.
				while (error == ERROR_NONE && ++ childi < childs.Length)
				{
					Ticket child = childs[childi];
					
					// Canceled children, or all children once the group is canceled, are skipped
					// without being returned here.
					if (!job.isCanceled() && !child.isCanceled())
					{
						error = doProcessLegacyJob(childs[childi]);
					}
				}
				
				if (error == ERROR_LOGIN_REQUIRED)
				{
					doBlockJobProcessing();
					
					// Return all tickets...
					for (; childi < childs.Length; childi++)
					{
						returnTicket(childs[childi], Ticket.SERVER_FAILURE_NEED_LOGIN, null, false);
					}
					returnTicket(job, Ticket.SERVER_FAILURE_NEED_LOGIN, null, false);
				}
			}
			
			
			// Gives the group a status built from its children; a leaf has no children and is
			// ignored by returnAllGroupTickets.
			javaNet.util.Vector failedTickets = new javaNet.util.Vector();
			failedTickets.addElement(job);
			
			returnAllGroupTickets(failedTickets);
			
			return error;
		}
		
		
		private void  writeDebugLog(System.String message)
		{
			writeDebugLog(message, (System.Object[]) null);
		}
		
		private void  writeDebugLog(System.String message, System.Exception t)
		{
			writeDebugLog("%1 [%2 / %3]", new System.Object[]{message, t.GetType().FullName, t.Message});
		}
		
		private void  writeDebugLog(System.String message, System.Object[] data, System.Exception t)
		{
			writeDebugLog("%1 [%2 / %3]", new System.Object[]{com.yahoo.go.util.Util.buildString(message, data), t.GetType().FullName, t.Message});
		}
		
		private void  writeDebugLog(System.String message, System.Object[] data)
		{}
		
		
		/// <summary>
		/// Appends a job and wakes the worker. With resetQueueAndCancel, every queued ticket is
		/// first returned as canceled (last to first), the running job is flagged canceled and its
		/// HTTP request is aborted.
		/// </summary>
		private void  addJobToQueue(Ticket job, bool resetQueueAndCancel)
		{
			int queueindex;
			
			lock (SYNC)
			{
				if (resetQueueAndCancel)
				{
					queueindex = m_jobQueue.size();
					while (queueindex-- > 0)
					{
						returnTicket((Ticket) m_jobQueue.elementAt(queueindex), Ticket.CANCELED, null, true);
					}
					
					if (m_currentlyExecutedJob != null)
					{
						m_currentlyExecutedJob.setFlag(Ticket.IS_CANCELED, true);
					}
					
					if (m_currentlyUsedHTTPInstance != null)
					{
						m_currentlyUsedHTTPInstance.cancelLastRequest(false);
					}
				}
				
				if (m_type == WORKER_TYPE_FOREGROUND)
				{
					// raise my priority above UI thread
					Priority = System.Threading.ThreadPriority.Highest;
				}
				
				m_jobQueue.addElement(job);
				
				// The pulse ends a wait in method_doSleep, so the new job is picked up without
				// waiting for a timeout.
				WMUtils.MonitorHelper.Pulse(SYNC);
			} // SYNC
		}
		
		
		/// <summary>
		/// Returns true only if the ticket was removed from the queue, either at top level or as a
		/// descendant of a queued group. A ticket that is currently running is not removed; with
		/// evenIfCurrentJob its request is aborted, and false is returned, so the running
		/// processing reports the outcome.
		/// </summary>
		private bool doCancelJob(Ticket job, bool evenIfCurrentJob)
		{
			int i;
			
			lock (SYNC)
			{
				// Is the ticket in the queue?
				if (m_jobQueue.removeElement(job))
				{
					return true;
				}
				
				i = m_jobQueue.size();
				while (i-- > 0)
				{
					if (((Ticket) m_jobQueue.elementAt(i)).removeDescendant(job))
					{
						return true;
					}
				}
				
				if (evenIfCurrentJob && job == m_currentlyExecutedJob && m_currentlyUsedHTTPInstance != null)
				{
					m_currentlyUsedHTTPInstance.cancelLastRequest(false);
				}
			} // SYNC
			
			return false;
		}
		
		
		/// <summary>
		/// Flags the running job as canceled and aborts its request; used by doBlockJobProcessing
		/// on both workers.
		/// </summary>
		private void  doCancelCurrentJob()
		{
			lock (SYNC)
			{
				if (m_currentlyExecutedJob != null)
				{
					if (m_currentlyExecutedJob != null)
					{
						m_currentlyExecutedJob.setFlag(Ticket.IS_CANCELED, true);
					}
					
					if (m_currentlyUsedHTTPInstance != null)
					{
						m_currentlyUsedHTTPInstance.cancelLastRequest(false);
					}
				}
			} // SYNC
		}
		
		
		/// <summary>
		/// True while a job is running or any job is queued, checked under SYNC.
		/// </summary>
		private bool doHasWorkOrIsWorking()
		{
			lock (SYNC)
			{
				if (m_currentlyExecutedJob != null)
				{
					return true;
				}
				
				if (!com.yahoo.go.util.Util.isEmpty(m_jobQueue))
				{
					return true;
				}
			} // SYNC
			
			return false;
		}
		
		
		
		
		/// <summary>
		/// Starts the workers if needed, ignores null and offline tickets, marks the ticket SENT
		/// and queues it on the foreground worker.
		/// </summary>
		public static void  queueForegroundJob(Ticket ticket)
		{
			initializeWorkers();
			
			if (ticket != null && !ticket.isOffline())
			{
				ticket.flags |= Ticket.SENT;
				
				s_workerForeground.addJobToQueue(ticket, (ticket.flags & Ticket.RESET_QUEUE_AND_CANCEL) == 0);
			} // else no job to be queued
		}
		
		
		/// <summary>
		/// Same as the foreground variant, but on the background worker and never with a queue
		/// reset.
		/// </summary>
		public static void  queueBackgroundJob(Ticket ticket)
		{
			initializeWorkers();
			
			if (ticket != null && !ticket.isOffline())
			{
				ticket.flags |= Ticket.SENT;
				
				s_workerBackground.addJobToQueue(ticket, false);
			} // else no job to be queued
		}
		
		
		/// <summary>
		/// True if either worker has queued or running work; workers that do not exist yet count as
		/// idle.
		/// </summary>
		public static bool hasWorkOrIsWorking()
		{
			if (s_workerForeground != null && s_workerForeground.doHasWorkOrIsWorking())
			{
				return true;
			}
			
			if (s_workerBackground != null && s_workerBackground.doHasWorkOrIsWorking())
			{
				return true;
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Creates and starts each missing worker under a class-wide lock, so concurrent callers
		/// cannot start two of the same type.
		/// </summary>
		public static void  initializeWorkers()
		{
			lock (typeof(WorkerThread))
			{
				if (s_workerForeground == null)
				{
					s_workerForeground = new WorkerThread(WORKER_TYPE_FOREGROUND, "WORKER_FOREG");
					s_workerForeground.Start();
					RallaLin.logThreadActivity(s_workerForeground, true);
				}
				
				if (s_workerBackground == null)
				{
					s_workerBackground = new WorkerThread(WORKER_TYPE_BACKGROUND, "WORKER_BACKG");
					s_workerBackground.Start();
					RallaLin.logThreadActivity(s_workerBackground, true);
				}
			} // class
		}
		
		/// <summary>
		/// Sets the stop flag, pulses both monitors so sleeping workers recheck it, then joins each
		/// thread and clears its reference. A worker in the middle of a job ends after that job.
		/// </summary>
		public static void  stopWorkers()
		{
			s_stopWorkerThreads = true;
			
			
			// Wake up all workers - will kill itself if s_stopWorkerThreads == true
			if (s_workerForeground != null)
			{
				lock (s_workerForeground.SYNC)
				{
					WMUtils.MonitorHelper.Pulse(s_workerForeground.SYNC);
				} // SYNC
			}
			
			if (s_workerBackground != null)
			{
				lock (s_workerBackground.SYNC)
				{
					WMUtils.MonitorHelper.Pulse(s_workerBackground.SYNC);
				} // SYNC
			}
			
			
			// Make sure everything is quiet
			if (s_workerForeground != null)
			{
				try
				{
					s_workerForeground.Join();
					s_workerForeground = null;
				}
				catch (System.Threading.ThreadInterruptedException t)
				{
				}
			}
			
			if (s_workerBackground != null)
			{
				try
				{
					s_workerBackground.Join();
					s_workerBackground = null;
				}
				catch (System.Threading.ThreadInterruptedException t)
				{
				}
			}
		}
		
		/// <summary>
		/// Records status and message on the ticket (recursively on its children if asked, last
		/// child first) and posts a TicketReturn for the ticket's listener, or the manager's
		/// default listener when it has none. Null tickets are ignored, which lets callers pass
		/// null slots.
		/// </summary>
		public static void  returnTicket(Ticket ticket, int status, System.String errorMsg, bool recursive)
		{
			if (ticket == null)
			{
				return ;
			}
			
			
			// A canceled status also sets IS_CANCELED, so later isCanceled checks see it.
			if (status == Ticket.CANCELED)
			{
				ticket.flags |= Ticket.IS_CANCELED;
			}
			
			
			ticket.resultStatus = status;
			ticket.errorMessage = errorMsg;
			
			if (recursive && ticket.childs != null)
			{
				int childsIndex = ticket.childs.Length;
				
				while (childsIndex-- > 0)
				{
					returnTicket(ticket.childs[childsIndex], status, errorMsg, true);
				}
			}
			
			com.yahoo.go.util.RallaLinWeakReference listener = ticket.listener;
			
			if (listener == null && ticket.manager != null)
			{
				listener = ticket.manager.getDefaultListener();
			}
			
			
			if (listener != null)
			{
				RallaLin.callSeriallyWorkaround(new TicketReturn(listener, ticket));
			} // else no listener to be informed
		}
		
		/// <summary>
		/// Returns each entry with the same status, from last to first; null entries (answered or
		/// alert slots) are skipped by returnTicket.
		/// </summary>
		private static void  returnAllTickets(javaNet.util.Vector ticketsToReturn, int status, System.String errorMsg)
		{
			int ticketsSerializedIndex = ticketsToReturn.size();
			
			while (ticketsSerializedIndex-- > 0)
			{
				returnTicket((Ticket) ticketsToReturn.elementAt(ticketsSerializedIndex), status, errorMsg, false);
			}
		}
		
		/// <summary>
		/// Returns each group ticket with a status built from its children: CANCELED if all are
		/// canceled, 20 if any child is neither DONE nor CANCELED, else DONE. Example: [DONE,
		/// CANCELED] gives DONE; [CANCELED, CANCELED] gives CANCELED; [DONE, SERVER_BUSY] gives 20.
		/// Groups without children are not returned.
		/// </summary>
		private static void  returnAllGroupTickets(javaNet.util.Vector groupTickets)
		{
			javaNet.util.Enumeration allTickets = groupTickets.elements();
			
			while (allTickets.hasMoreElements())
			{
				Ticket failedTicket = (Ticket) allTickets.nextElement();
				
				Ticket[] childs = failedTicket.childs;
				if (childs != null && childs.Length > 0)
				{
					int childsIndex;
					int canceledCount;
					int status;
					
					status = Ticket.DONE;
					canceledCount = 0;
					childsIndex = childs.Length;
					
					while (childsIndex-- > 0)
					{
						Ticket child = childs[childsIndex];
						
						if (child.resultStatus == Ticket.CANCELED)
						{
							canceledCount++;
						}
						else if (child.resultStatus != Ticket.DONE)
						{
							status = 20;
						}
					}
					
					if (status == Ticket.DONE && canceledCount == childs.Length)
					{
						// All childs canceled
						status = Ticket.CANCELED;
					}
					
					
					returnTicket(failedTicket, status, null, false);
				}
			}
		}
		
		
		/// <summary>
		/// Puts both workers into login-only mode and cancels whatever each is running now.
		/// </summary>
		public static void  doBlockJobProcessing()
		{
			s_blockWorkerThreads = true;
			
			if (s_workerForeground != null)
			{
				s_workerForeground.doCancelCurrentJob();
			}
			
			if (s_workerBackground != null)
			{
				s_workerBackground.doCancelCurrentJob();
			}
		}
		
		/// <summary>
		/// Clears the block and pulses both workers so that waiting ones recheck their queues; does
		/// nothing when not blocked.
		/// </summary>
		public static void  doUnBlockJobProcessing()
		{
			if (s_blockWorkerThreads)
			{
				s_blockWorkerThreads = false;
				
				if (s_workerForeground != null)
				{
					lock (s_workerForeground.SYNC)
					{
						WMUtils.MonitorHelper.Pulse(s_workerForeground.SYNC);
					} // SYNC
				}
				
				if (s_workerBackground != null)
				{
					lock (s_workerBackground.SYNC)
					{
						WMUtils.MonitorHelper.Pulse(s_workerBackground.SYNC);
					} // SYNC
				}
			}
		}
		
		/// <summary>
		/// Flags the job canceled first, so running processing sees the flag even when the job is
		/// not in a queue. The foreground worker is tried before the background one, and the ticket
		/// is returned here only if it was removed from a queue.
		/// </summary>
		public static void  cancelJob(Ticket job)
		{
			if (job != null && !job.isCanceled())
			{
				job.setFlag(Ticket.IS_CANCELED, true);
				
				bool canceled = false;
				
				if (s_workerForeground != null)
				{
					canceled = s_workerForeground.doCancelJob(job, true);
				}
				
				if (!canceled && s_workerBackground != null)
				{
					canceled = s_workerBackground.doCancelJob(job, true);
				}
				
				if (canceled)
				{
					returnTicket(job, Ticket.CANCELED, null, true);
				}
			}
		}
		
		/// <summary>
		/// Like cancelJob, but it never touches the running job, and it flags and returns the job
		/// only when it was found in a queue.
		/// </summary>
		public static void  removeJobFromQueue(Ticket job)
		{
			if (job != null && !job.isCanceled())
			{
				bool canceled = false;
				
				if (s_workerForeground != null)
				{
					canceled = s_workerForeground.doCancelJob(job, false);
				}
				
				if (!canceled && s_workerBackground != null)
				{
					canceled = s_workerBackground.doCancelJob(job, false);
				}
				
				if (canceled)
				{
					job.setFlag(Ticket.IS_CANCELED, true);
					
					returnTicket(job, Ticket.CANCELED, null, true);
				}
			}
		}
		
		
		/// <summary>
		/// Builds text lines for a debug view: HTTP worker info, the block flag, each worker's
		/// state (NULL, DEAD or its current ticket), queue sizes as "q: &lt;fg&gt; &lt;bg&gt;",
		/// then each queued ticket. Any exception ends the list early, and the lines gathered so
		/// far are returned.
		/// </summary>
		public static javaNet.util.Vector getJobDebugInfo()
		{
			javaNet.util.Vector info = new javaNet.util.Vector();
			
			try
			{
				Ticket currentForeGround = null;
				Ticket currentBackGround = null;
				javaNet.util.Vector queueForeGround = null;
				javaNet.util.Vector queueBackGround = null;
				
				if (s_workerForeground != null)
				{
					currentForeGround = s_workerForeground.m_currentlyExecutedJob;
					queueForeGround = s_workerForeground.m_jobQueue;
				}
				
				if (s_workerBackground != null)
				{
					currentBackGround = s_workerBackground.m_currentlyExecutedJob;
					queueBackGround = s_workerBackground.m_jobQueue;
				}
				
				
				info.addElement("w: " + com.yahoo.go.net.HttpWorker.getDebugInfo());
				info.addElement("b: " + (s_blockWorkerThreads?"yep":"no"));
				
				
				if (s_workerForeground == null)
				{
					info.addElement("p (foreground): NULL");
				}
				else if (!s_workerForeground.IsAlive)
				{
					info.addElement("p (foreground): DEAD");
				}
				else if (currentForeGround != null)
				{
					info.addElement("p (foreground): " + currentForeGround);
				}
				
				
				if (s_workerBackground == null)
				{
					info.addElement("p (background): NULL");
				}
				else if (!s_workerBackground.IsAlive)
				{
					info.addElement("p (background): DEAD");
				}
				else if (currentBackGround != null)
				{
					info.addElement("p (background): " + currentBackGround);
				}
				
				
				info.addElement("q: " + (queueForeGround == null?0:queueForeGround.size()) + " " + (queueBackGround == null?0:queueBackGround.size()));
				
				
				if (!com.yahoo.go.util.Util.isEmpty(queueForeGround))
				{
					for (int i=0; i<queueForeGround.size(); ++i)
					{
						info.addElement(" (foreground): " + queueForeGround.elementAt(i));
					}
				}
				
				if (!com.yahoo.go.util.Util.isEmpty(queueBackGround))
				{
					for (int i=0; i<queueBackGround.size(); ++i)
					{
						info.addElement(" (background): " + queueBackGround.elementAt(i));
					}
				}
			}
			catch (System.Exception t)
			{
			}
			
			return info;
		}
		
		// === CLASSES ===========================================================
		
		
		private class AnonymousClassRunnable : IThreadRunnable
		{
			private WorkerThread enclosingInstance;
			
			public AnonymousClassRunnable(WorkerThread enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			
			private void  InitBlock(WorkerThread enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			
			public WorkerThread Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
			}
			
			public virtual void  run()
			{
				RallaLin.s_rallalin.onLoginRequired();
			}
		}
		
		
		/// <summary>
		/// Delivers a finished ticket to its listener when the serial queue runs it, postponing
		/// delivery while a key was pressed within the last 500 ms.
		/// </summary>
		internal class TicketReturn : com.yahoo.go.skinui.Component, IThreadRunnable
		/* For post-processing of events */
		
		{
			internal com.yahoo.go.util.RallaLinWeakReference listener;
			internal Ticket ticket;
			
			public TicketReturn(com.yahoo.go.util.RallaLinWeakReference listener, Ticket ticket)
			{
				this.listener = listener;
				this.ticket = ticket;
			}
			
			public virtual void  run()
			{
				// CALLED is set right before the listener call, so a second delivery of the same
				// ticket returns here.
				if ((ticket.flags & Ticket.CALLED) == Ticket.CALLED)
				{
					// Already handled -- may happen due to UI animation timer
					return ;
				}
				
				
				try
				{
					// For result status 7, when the app is not fully started or has no token, the
					// listener is not called; instead the splash screen is switched to mode 6 or
					// the panel stack is reset to a new state.
					if (ticket.resultStatus == 7)
					{
						if (!RallaLin.s_fullyStarted || com.yahoo.go.net.YHttp.s_token == null)
						{
							try
							{
								if (com.yahoo.go.app.SplashScreen.s_splashScreenIsActive)
								{
									com.yahoo.go.app.SplashScreen.inst().startMode(6);
								}
								else
								{
									com.yahoo.go.app.PanelController.smFreeAllStates(0);
									com.yahoo.go.app.PanelController.smPushState(com.yahoo.go.app.PanelController.smCreateUSI("rallalin-yahoo", 151, 0), - 1);
								}
							}
							catch (System.Exception t)
							{
							}
							
							return ;
						}
					}
					
					ITicketListener realListener = null;
					if (listener != null)
					{
						// The listener is held weakly; once it has been collected, the ticket is
						// not delivered.
						realListener = (ITicketListener) listener.@get();
					}
					
					if (realListener != null)
					{
						long msSinceLastKeyPress = javaNet.lang.System.currentTimeMillis() - com.yahoo.go.skinui.UITimerThread.s_lastActivity;
						
						bool TEMP_DisableTrottle = false;
						
						
						// Wait 0.5s for status 'sent' to paint if required only:
						if (TEMP_DisableTrottle || msSinceLastKeyPress > (System.Int64) 500)
						{
							ticket.flags |= Ticket.CALLED;
							
							// While workers are stopping, every delivered ticket is reported as
							// canceled and marked as canceled by the system.
							if (WorkerThread.s_stopWorkerThreads)
							{
								ticket.flags |= com.yahoo.go.app.Ticket.HAS_BEEN_SYSTEM_CANCELED;
								ticket.resultStatus = Ticket.CANCELED;
							}
							
							
							realListener.ticketReturned(ticket, ticket.resultStatus, ticket.errorMessage);
						}
						else
						{
							// Waits out the remainder of the 500 ms pause. Example: 200 ms since
							// the last key gives a one-time timer of 301 ms, after which
							// executeTimer posts this object again and the check is repeated.
							com.yahoo.go.skinui.UITimerThread.registerOneTimeTask(this, 501 - (int) msSinceLastKeyPress, null);
						}
					}
				}
				catch (System.Exception t)
				{
				}
			}
			
			
			/// <summary>
			/// Timer callback; it hands the delivery back to the serial queue instead of calling
			/// run directly.
			/// </summary>
			public override void  executeTimer(System.Object[] userdata)
			{
				RallaLin.callSeriallyWorkaround(this);
			}
			
			
			/// <summary>
			/// Component overrides that draw nothing and handle no keys; the object serves as a
			/// timer target and runnable.
			/// </summary>
			public override void  paint(javax.microedition.lcdui.Graphics g)
			{
			}
			
			public override bool handleCallKey()
			{
				return false;
			}
			
			public override void  handleDeleteKey()
			{
			}
		}
	}
}
