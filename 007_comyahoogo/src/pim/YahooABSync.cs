/*
 * Keeps the device's contact store in two-way sync with a server, exchanging WBXML command batches
 * over HTTP. A single lazily created instance holds the sync flags and anchor, persisted as one
 * string record, plus a queue of local edits and deletes, persisted as serialized commands.
 * Callers queue edits with add, update and delete, then claim the instance with acquireForSync;
 * run or runSync then either rebuilds everything through initRefresh or uploads the queue through
 * sendChanges. handleResponse then applies server commands and answers them until the server has
 * nothing more to send. Results go to the claiming listener, which is cleared at the end so the
 * next sync can claim the instance.
 */
using System;
using System.Windows.Forms;
using com.yahoo.go.app;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.pim;
using com.yahoo.go.j2me;
using javaNet.io;
using javax.microedition.rms;
using javaNet.util;
using javaNet.lang;

namespace com.yahoo.go.pim
{
	/// <summary>
	/// Drives every sync and also implements PimSyncListener with empty handlers, so it can be its
	/// own listener when a caller supplies none.
	/// </summary>
	public class YahooABSync : PimSyncListener, IThreadRunnable
	{
		private const bool TIME_LOGGING = false;
		public const bool MEM_LOG = false;

		/// <summary>
		/// Share of the progress bar that comes before server commands are applied; processCommands
		/// spreads the rest. sync sets it to 20 when already in sync and 50 otherwise, and a full
		/// initRefresh sets it to 0.
		/// </summary>
		public static int PROGRESS_BAR_SPLIT_PERCENT = 50;
		private const System.String PERSISTENT_RECORD_NAME = "yab";
		private const System.String PERSISTENT_OUTQUEUE_NAME = "yab.out";

		/// <summary>
		/// Codes stored in errorCode. ERR_PERMANENT is also the threshold at which pushInitCommands
		/// treats a response status as a failure.
		/// </summary>
		public const int ERR_PERMANENT = 400;
		public const int ERR_TEMPORARY = 500;
		public const int ERR_RMS_FULL = 501; 
		public const int ERR_TOO_MANY_CONTACTS = 590;

		/// <summary>
		/// Also serves as the ownership lock: non-null means a sync has claimed the instance.
		/// acquireForSync sets it, and the finally blocks of runSync and runMessengerSync clear it.
		/// </summary>
		private PimSyncListener listener;

		public const int SERVER_ERROR_YID_EXISTS = - 40031;

		/// <summary>
		/// Filter values passed as the first Command argument and to ProtocolParser.setFilter.
		/// </summary>
		public const int FILTER_NONE = 0;
		public const int FILTER_YID_OR_EMAIL_OR_PHONE = 1;
		public const int FILTER_EMAIL_OR_PHONE = 2;
		public const int FILTER_YID_OR_PHONE = 3;
		public const int FILTER_PHONE = 4;
		public const int FILTER_YID_OR_EMAIL = 5;
		public const int FILTER_EMAIL = 6;
		public const int FILTER_EMAIL_AND_PHONE = 7;
		public const int FILTER_YID = 8;
		public const int FILTER_YID_AND_EMAIL = 9;
		public const int FILTER_YID_AND_PHONE = 10;
		public const int FILTER_YID_AND_EMAIL_AND_PHONE = 11;

		/// <summary>
		/// Server status codes are negative, so processCommands checks status &lt;= -40001 and
		/// &gt;= -40055 to catch every code in this list and report it as permanent.
		/// </summary>
		public const int SERVER_ERROR_BadRequest = - 40001;
		public const int SERVER_ERROR_SOAPHeaderMissing = - 40002;
		public const int SERVER_ERROR_InvalidApplicationName = - 40003;
		public const int SERVER_ERROR_InvalidApplicationToken = - 40004;
		public const int SERVER_ERROR_InvalidYUID = - 40005;
		public const int SERVER_ERROR_InvalidContactCriteria = - 40006;
		public const int SERVER_ERROR_InvalidDisplayCriteria = - 40007;
		public const int SERVER_ERROR_InvalidLabelCriteria = - 40008;
		public const int SERVER_ERROR_InvalidField = - 40009;
		public const int SERVER_ERROR_InvalidFieldID = - 40010;
		public const int SERVER_ERROR_InvalidFieldRevision = - 40011;
		public const int SERVER_ERROR_InvalidFieldType = - 40012;
		public const int SERVER_ERROR_InvalidFieldFlag = - 40013;
		public const int SERVER_ERROR_InvalidFieldData = - 40014;
		public const int SERVER_ERROR_InvalidFieldTitle = - 40015;
		public const int SERVER_ERROR_InvalidFieldPrecedence = - 40016;
		public const int SERVER_ERROR_InvalidLabel = - 40017;
		public const int SERVER_ERROR_InvalidLabelID = - 40018;
		public const int SERVER_ERROR_InvalidLabelRevision = - 40019;
		public const int SERVER_ERROR_InvalidLabelName = - 40020;
		public const int SERVER_ERROR_InvalidContact = - 40021;
		public const int SERVER_ERROR_InvalidContactID = - 40022;
		public const int SERVER_ERROR_InvalidContactRevision = - 40023;
		public const int SERVER_ERROR_InvalidContactType = - 40024;
		public const int SERVER_ERROR_InvalidDedupeAction = - 40025;
		public const int SERVER_ERROR_InvalidSortOrder = - 40026;
		public const int SERVER_ERROR_InvalidSortField = - 40027;
		public const int SERVER_ERROR_InvalidSortIntl = - 40028;
		public const int SERVER_ERROR_InvalidPreferenceString = - 40029;
		public const int SERVER_ERROR_InvalidMetaInfo = - 40030;
		public const int SERVER_ERROR_YahooIDCollision = - 40031;
		public const int SERVER_ERROR_LabelCollision = - 40032;
		public const int SERVER_ERROR_DuplicateContactLabelID = - 40033;
		public const int SERVER_ERROR_DuplicateContactYahooID = - 40034;
		public const int SERVER_ERROR_DuplicateFieldLabelID = - 40035;
		public const int SERVER_ERROR_InvalidMethod = - 40036;
		public const int SERVER_ERROR_FieldNotEditable = - 40037;
		public const int SERVER_ERROR_TooManyContactsPerAb = - 40038;
		public const int SERVER_ERROR_TooManyFieldsPerContact = - 40039;
		public const int SERVER_ERROR_TooManyLabelsPerField = - 40040;
		public const int SERVER_ERROR_InvalidPrefsRevision = - 40041;

		public const int SERVER_ERROR_ContactSubsetDuplicate = - 40042;
		public const int SERVER_ERROR_ContactSupersetDuplicate = - 40043;
		public const int SERVER_ERROR_ContactEqualDuplicate = - 40044;
		public const int SERVER_ERROR_ContactDuplicates = - 40045;
		public const int SERVER_ERROR_MinimumContactFieldsNotMet = - 40046;
		public const int SERVER_ERROR_InvalidEmailValue = - 40047;
		public const int SERVER_ERROR_TooManyLabelsPerContact = - 40048;
		public const int SERVER_ERROR_TooManyLabelsPerAb = - 40049;
		public const int SERVER_ERROR_MultipleHiderLabelsOnContact = - 40050;
		public const int SERVER_ERROR_MultipleHiderLabelsOnField = - 40051;
		public const int SERVER_ERROR_TooManyCardsPerContact = - 40052;
		public const int SERVER_ERROR_MultipleHiddenYids = - 40053;
		public const int SERVER_ERROR_MultipleHiddenEmails = - 40054;
		public const int SERVER_ERROR_MultipleApprovalNotes = - 40055;

		internal const System.String LOGGING_NAME = "[AMCSYNC]";

		/// <summary>
		/// Created on first use by getInstance without a lock.
		/// </summary>
		private static YahooABSync singelton = null;

		/// <summary>
		/// Counters zeroed by resetCounter and handed to onSyncCompleted. sa counts status replies
		/// of 201, su counts replace commands sent, and sd counts delete commands sent.
		/// </summary>
		public static  int sa;
		public static  int su;
		public static  int sd;
		public static  int da;
		public static  int du;
		public static  int dd;

		public static  int na;
		public static  int nd;
		public static  int nu;

		/// <summary>
		/// When set, the next sync restarts from anchor "0" and clears the flag. Stored as the
		/// third character of the persistent record.
		/// </summary>
		private bool dirty = false;
		/// <summary>
		/// True once an initial refresh has completed; sync uses it to choose between initRefresh
		/// and sendChanges.
		/// </summary>
		private bool inSync = false;

		public bool messengerInSync = false;

		/// <summary>
		/// Sent with every request and replaced by the anchor in each response; "0" asks for a
		/// fresh start.
		/// </summary>
		private System.String anchor = "0";
		
		/// <summary>
		/// Starts at 1 in every process, so getNextTemporaryID has to skip ids still waiting in the
		/// queue.
		/// </summary>
		private static int tmpID = 1;

		/// <summary>
		/// Ids touched during a non-initial sync, reported to the listener as the changed list. It
		/// is null during an initial sync, so processCommands records nothing then.
		/// </summary>
		private Hashtable changes;

		private bool rmsInitialized = true;
		private bool nativeSyncEnabled = true;
		/// <summary>
		/// Stored as the first character of the persistent record; true until readPersistent or
		/// disableSync changes it.
		/// </summary>
		private bool nativeSyncDisabled = true;
		public int errorCode;
		/// <summary>
		/// Stays -1 until a response reports a positive command count; it is the denominator for
		/// progress in processCommands.
		/// </summary>
		private int commandCount = - 1;
		internal int commandsProcessed = 0;
		internal bool canceled = false;
		public System.String lastError = null;
		/// <summary>
		/// Ids queued for deletion, each stored as both key and value. Created by readOutgoing.
		/// </summary>
		private Hashtable removedLuids = null;
		/// <summary>
		/// Queued commands keyed by contact id. A later add or update for the same id overwrites
		/// the earlier one, so each id is sent once.
		/// </summary>
		private Hashtable outgoing = null;
		private System.Object outgoingMutex = new System.Object();

		private System.String baseURL;
		private System.String url;
		private YHttp http;
		private static System.String persistent = null;
		private NativeSync nativeSync;

		/// <summary>
		/// With PhoneConstants.PIM_ContinueInitialImport, holds the ids the server has already
		/// confirmed during an initial import, so a restarted import can skip them. Reset to null
		/// once the import loop ends.
		/// </summary>
		protected internal Hashtable importedLuids;
		/// <summary>
		/// One-shot flags that run reads and clears.
		/// </summary>
		public bool doFull = false;
		public bool doOnlyMessengerSync = false;

		/// <summary>
		/// Rebuilt by every push: maps each sent id to true for ADD and false for REPLACE or
		/// TMP_REPLACE, so onPermanentError can tell whether the rejected item was an add.
		/// </summary>
		private Hashtable sentCommands = new Hashtable();

		/// <summary>
		/// Loads the flags first and then the queue, so outgoing and removedLuids exist before any
		/// add, update, delete or hasLocalChanges call.
		/// </summary>
		private YahooABSync()
		{
			baseURL = YHttp.getPimSyncUrl();
			http = new YHttp();
			http.customUserAgent = "OneConnect/TwoWaySync";
			
			url = baseURL + "?imei=" + YHttp.getImei();
			readPersistent();
            
			if(outgoing == null)
			{
				readOutgoing();
			}
		}

		/// <summary>
		/// Does nothing unless a full or messenger sync has already completed, and returns false if
		/// another sync holds the listener. When only the messenger data is in sync, the background
		/// thread runs runMessengerSync instead of a full sync.
		/// </summary>
		public static bool startBackgroundSync(PimSyncListener listener)
		{
			if (!getInstance().inSync && !getInstance().messengerInSync)
            {
                log("Background sync requested but we are not in sync");
                return false;
            }
			
			if (listener == null)
				listener = getInstance();

			bool acquired = getInstance().acquireForSync(listener);
			if (!acquired)
				return false;
			if (!getInstance().inSync)
				getInstance().doOnlyMessengerSync = true;
			new SupportClass.ThreadClass(getInstance()).Start();


			return true;
		}

		public static YahooABSync getInstance()
		{
			if(singelton == null)
				singelton = new YahooABSync();
		
			return singelton;
		}

		/// <summary>
		/// Locks on the shared http object so only the first of two concurrent callers becomes the
		/// owner.
		/// </summary>
		public virtual bool acquireForSync(PimSyncListener owner)
		{
			bool result;
			lock (http)
			{
				if (listener != null)
					result = false;
				else
				{
					listener = owner;
					result = true;
				}
			}
			return result;
		}
		
		/* throws the same way YahooABSync.sync does */
		public 	static ContactItem getContact(System.String yid, YHttp httpStack)
		{
			System.String url = YHttp.getPimSyncUrl() + "/?imei=" + YHttp.getImei() + "&action=getcontact&yid=" + yid;
			// The user agent is swapped for this request, and the finally block restores it even
			// when the download or the parse throws.
			System.String origUA = httpStack.customUserAgent;
			httpStack.customUserAgent = "OneConnect/TwoWaySync";

			InputStream in_ = null;

			try
			{
				in_ = httpStack.getInputStream(url, null);
			
				byte[] buffer = new byte[1024];
				ByteArrayOutputStream out_ = new ByteArrayOutputStream();
				int bytesRead;
				while ((bytesRead = in_.read(buffer)) != - 1)
					out_.write(buffer, 0, bytesRead);
				
				byte[] data = out_.toByteArray();

				ContactItem result = new ContactItem();
				com.yahoo.go.j2me.wbxml.WbxmlParser wbp = new com.yahoo.go.j2me.wbxml.WbxmlParser();

				wbp.setInput(new ByteArrayInputStream(data), "UTF-8");
				result.parse(wbp);
				result.Trim();

				return result;
			}
			finally
			{
				if (in_ != null)
					in_.close();

				httpStack.customUserAgent = origUA;
			}
		}

		/// <summary>
		/// Pending means either queued edits or queued deletes exist.
		/// </summary>
		public virtual bool hasLocalChanges()
		{
			if (!(outgoing.isEmpty()) || !(removedLuids.isEmpty()))
				return true;
			return false;
		}

		public virtual bool initialSyncDone()
		{
			return inSync;
		}

		/* -------------------------------------------------- **
		** MAIN SYNCHRONIZATION CODE
		* -------------------------------------------------- */
		private void  sync(bool full)
		{


			// Recomputed at the start of every sync from the global PIM switch and the persisted
			// disable flag.
			nativeSyncEnabled = !RallaLin.pimDisabled && !isSyncDisabled();

			if (!rmsInitialized)
			{
				readPersistent();
			}

			if (canceled)
				return ;

			resetCounter();

			try
			{
			
				if (inSync)
					PROGRESS_BAR_SPLIT_PERCENT = 20;
				else
					PROGRESS_BAR_SPLIT_PERCENT = 50;

				// Cleared in memory here and written back by commit in the finally block below.
				if (dirty)
				{
					anchor = "0";
					dirty = false;
				}

				// provision if we are not already
				if (!YHttp.s_provisioned)
				{
					if (canceled)
						return ;

					provision();
				}

				if (canceled)
					return ;

				if (!inSync)
				{
					initRefresh(full);

					if (nativeSync != null)
					{
					}
				}
				
				else
				{
					// A status of 417 means the server requires a refresh, so the whole contact
					// set is rebuilt; 401 leads to provisioning and then a rebuild. Any other
					// status means the queue was delivered.
					int changesStatus = sendChanges();

					if (changesStatus == 417)
					{
						initRefresh(full);
					}
					else if (changesStatus == 401)
					{
						provision();
						initRefresh(full);
					}
					else
					{
						if (nativeSync != null)
						{
						}
					}
				}
			}
			catch (RecordStoreFullException e)
			{
				handleError(e);
				// errorCode is set after handleError so callers can tell a full store apart from
				// other failures; the exception is still rethrown.
				errorCode = ERR_RMS_FULL;
				throw e;
			}
			catch (System.Exception e)
			{
				handleError(e);
				throw e;
			}
			finally
			{
				// Runs even on failure, so the flags, the latest anchor and any still-queued edits
				// survive for the next attempt.
				commit();
				writeOutgoing();
			}
			logMem();
		}
		
		/// <summary>
		/// The record is four '0'/'1' flag characters followed by the anchor. For example "0101abc"
		/// gives nativeSyncDisabled false, inSync true, dirty false, messengerInSync true and
		/// anchor "abc". A stored string shorter than four characters would throw on indexing.
		/// </summary>
		private void  readPersistent()
		{
			Vector result = (Vector) StorageManager.getDataObject_NE(PERSISTENT_RECORD_NAME);

			if (result != null)
			{
				System.String results = (System.String) result.elementAt(0);
				if (results != null)
				{
                /*  PimID  */	nativeSyncDisabled = (results[0] == '1');
                /*  inSync  */ inSync = (results[1] == '1');
				/*   dirty  */ dirty = (results[2] == '1');
                /*  messengerInSync  */ messengerInSync = (results[3] == '1');
				/* anchor */ anchor = results.Substring(4);
				}
			}

			rmsInitialized = true;
		}

		/// <summary>
		/// Writes the same four-flag-plus-anchor format that readPersistent parses, so the flag
		/// order here must match it.
		/// </summary>
		public virtual void  commit()
		{


			Vector result = new Vector();

			StringBuffer sb = new StringBuffer();
			/*  PimID  */			if (nativeSyncDisabled)
				sb.append('1');
			else
				sb.append('0');
			/*  inSync  */		   if (inSync)
				sb.append('1');
			else
				sb.append('0');
			/*  dirty  */			if (dirty)
				sb.append('1');
			else
				sb.append('0');
			/*  messengerInSync  */ if (messengerInSync)
				sb.append('1');
			else
				sb.append('0');
			/* anchor */			sb.append(anchor);
			
			System.String s = sb.ToString();
			result.addElement(s);

			StorageManager.storeDataObject_NE(PERSISTENT_RECORD_NAME, result, 0);
		}

		/// <summary>
		/// Runs with the filter set to FILTER_YID with 1000 and resets it in the finally block. If
		/// messenger data was never synced, it clears the local store, drops inSync and asks the
		/// server for the full set.
		/// </summary>
		private void  runMessengerSync()
		{
			canceled = false;
			
			nativeSyncEnabled = false;
			nativeSync = null;

			try 
			{
				Vector commands = new Vector();
				if (!messengerInSync)
				{
					inSync = false;

					if (PayloadUtil.getStore().getEntryCount() > 0)
						PayloadUtil.getStore().deleteAllEntries();
					

					Command cmd = new Command(FILTER_YID_AND_EMAIL_AND_PHONE, null);
					commands.addElement(cmd);
				}

				ProtocolParser.setFilter(YahooABSync.FILTER_YID, 1000);
				ProtocolParser parser = push(commands, false);
				handleResponse(parser);

				// Reached only when the exchange succeeded; errors are swallowed, so a failed run
				// leaves messengerInSync false and the next run starts over.
				messengerInSync = true;
				commit();
			}
			catch (System.Exception)
			{
				// We don't care about any errors.
			}
			finally
			{
				ProtocolParser.setFilter(YahooABSync.FILTER_NONE, 0);
				
				// The listener is always told the sync finished with state 0, even after an error,
				// and is then released.
				listener.onSyncFinished(true, 0, null);
				listener.onSyncCompleted(sa, su, sd, da, du, dd);

				listener = null;
			}
		}

		/// <summary>
		/// Clears both in-sync flags before any work, so an interrupted or non-full call leaves the
		/// next sync doing a refresh. A full call rebuilds the local store from the server.
		/// </summary>
		private void  initRefresh(bool fullSync)
		{
			int initialBatchSize = 50;

			if (PhoneConstants.BBMenuStyle)
				initialBatchSize = 25;
			inSync = false;
			messengerInSync = false;

			if (!fullSync)
				return ;

			resetCounter();

			// Without an interrupted import to resume, the refresh starts from anchor "0" and an
			// empty local store.
			if (importedLuids == null)
			{
				anchor = "0";

				if (PayloadUtil.getStore().getEntryCount() > 0)
					PayloadUtil.getStore().deleteAllEntries();
			}

			
			bool deleteAllPimOnError = false;

			Enumeration contents = null;
			

			try
			{


				PROGRESS_BAR_SPLIT_PERCENT = 0;
			}
			catch (System.Exception)
			{
			}
			Vector commands = new Vector();
			bool importCachedNativeBefore = false;
			if (importedLuids != null)
				importCachedNativeBefore = true;
			else if (PhoneConstants.PIM_ContinueInitialImport)
				importedLuids = new Hashtable();

			Command cmd;
			ContactItem item;
			Hashtable tmpMapping = new Hashtable();
			int itemCount = 0;
			// Local items are sent in batches of initialBatchSize. Items already confirmed in an
			// interrupted import are skipped, and going over PIM_MaxItemCount aborts with
			// ERR_TOO_MANY_CONTACTS.
			while (contents != null && contents.hasMoreElements())
			{
				itemCount++;
				item = (ContactItem) contents.nextElement();
				if (PhoneConstants.PIM_ContinueInitialImport && importCachedNativeBefore && importedLuids.contains(item.id))
					continue;
				if (item != null)
				{
					try
					{
						cmd = new Command(FILTER_YID_AND_PHONE, item.id, item);
						commands.addElement(cmd);
						tmpMapping.put(item.id, cmd);
					}
					catch (System.Exception)
					{
						continue;
					}

					if (itemCount > PhoneConstants.PIM_MaxItemCount)
					{
						errorCode = ERR_TOO_MANY_CONTACTS;
						lastError = ("" + itemCount);
						throw new System.SystemException("Too many contacts: " + itemCount);
					}

					if (commands.size() == initialBatchSize)
					{
						if (canceled)
							return ;

						initPushWithRetry(commands, tmpMapping);
					}
				}
			}
			importedLuids = null;
			// Only more than 25 leftover items get their own push; a smaller remainder rides along
			// with the final request below. For example, 30 leftovers are pushed separately, while
			// 20 are sent together with the full-list request.
			if (commands.size() > 25)
				initPushWithRetry(commands, tmpMapping);

			Command newCommand = new Command(FILTER_YID_AND_EMAIL_AND_PHONE, null);
			commands.addElement(newCommand);

			ProtocolParser parser = push(commands, false);
			// Local items plus the commands the server announced must fit under PIM_MaxItemCount.
			int size = itemCount + parser.cmdCount;
			if (size > PhoneConstants.PIM_MaxItemCount)
			{
				errorCode = ERR_TOO_MANY_CONTACTS;
				lastError = ("" + size);
				throw new System.SystemException("Too many contacts: " + size);
			}

			listener.onProgress(PROGRESS_BAR_SPLIT_PERCENT);

			if (parser == null)
				return ;

			if (deleteAllPimOnError)
			{
				for (int i = 0; i < commands.size(); i++)
				{
					Command c = (Command) commands.elementAt(i);
					try
					{
						if (c.getItem() != null)
							PayloadUtil.addContact((ContactItem) c.getItem());
					}
					catch (System.Exception)
					{
					}
				}
			}
			commands = null;

			handleResponse(parser);

			// A canceled refresh leaves both flags false, so the next sync refreshes again.
			if (canceled == false)
			{
				inSync = true;
				messengerInSync = true;
			}
		}

		/// <summary>
		/// If the batch upload throws an IOException, it resends the same commands in chunks of 25.
		/// Either way the batch and its id mapping are cleared afterwards.
		/// </summary>
		private void  initPushWithRetry(Vector outgoing, Hashtable tmpMapping)
		{
			try
			{
				pushInitCommands(outgoing, tmpMapping);
				tmpMapping.clear();
				outgoing.removeAllElements();
			}
			catch (System.IO.IOException)
			{
				Vector commandToPush = new Vector(25);
				for (int i = 0; i < outgoing.size(); i++)
				{
					commandToPush.addElement(outgoing.elementAt(i));
					if (commandToPush.size() == 25)
					{
						pushInitCommands(commandToPush, tmpMapping);
						commandToPush.removeAllElements();
					}
				}
				tmpMapping.clear();
				outgoing.removeAllElements();
			}
		}

		/// <summary>
		/// Each status below 300 that carries a server id is matched to the original item through
		/// tmpMapping. That id is stored in field 1 of the item and the item is added to the local
		/// store. A status of 401 only provisions and returns; 417 or any status of 400 and above
		/// throws.
		/// </summary>
		private void  pushInitCommands(Vector outgoing, Hashtable tmpMapping)
		{
			ProtocolParser parser = push(outgoing, true);
			try
			{

				if (parser.getStatus() == 417)
					throw new System.SystemException("Refresh required during initial sync");

				if (parser.getStatus() == 401)
				{
					provision();
					return ;
				}

				if (parser.getStatus() >= ERR_PERMANENT)
					throw new System.SystemException("Unknown negative response during initial sync: " + parser);


				Enumeration commands = parser.getResponseCommands();
				while (commands.hasMoreElements())
				{
					Command cmd = (Command) commands.nextElement();
					if (cmd.getCommandType() == Command.STATUS)
					{
						if (cmd.getStatus() == 201)
							sa++;

						if (cmd.getStatus() < 300)
						{
							System.String cid = cmd.getId();
							System.String luid = cmd.getLuid();
							if (luid != null)
							{
								Command command = (Command) tmpMapping.get(cid);
                                
								if (command != null)
								{
									ContactItem original = (ContactItem) command.getItem();
									original.addField(1, new javaNet.lang.String(luid).getBytes());
									PayloadUtil.addContact(original);
                                    
									// Records the id so a restarted import can skip it.
									if (PhoneConstants.PIM_ContinueInitialImport)
										importedLuids.put(cid, cid);
								}
							}
						}
					}
				}
			}
			finally
			{
				if (parser != null)
					parser.closeResponseStream();
			}
		}

		private void  resetCounter()
		{
			da = du = dd = sa = su = sd = na = nu = nd = 0;
			commandCount = - 1;
			commandsProcessed = 0;
			errorCode = 0;
		}

		/// <summary>
		/// Sends queued edits in batches of 40 with more=true, then deletes in batches of 50. The
		/// same vector carries over, so leftover edits share a batch with the first deletes. The
		/// last batch goes out with more=false and its reply is handled fully. A 417 or 401 at any
		/// step returns early with the queue intact for the next attempt; success returns 200.
		/// </summary>
		private int sendChanges()
		{
			Vector commandsToSend = new Vector(50);

			Enumeration outgoingEnum = outgoing.elements();

			while (outgoingEnum.hasMoreElements())
			{
				System.Object o = outgoingEnum.nextElement();
				Command cmd = (Command) o;
				commandsToSend.addElement(cmd);

   				if (commandsToSend.size() == 40)
				{
					ProtocolParser parserResult = push(commandsToSend, true);

					int statusResult = parserResult.getStatus();
					if ((statusResult == 417) || (statusResult == 401))
					{
						return statusResult;
					}
					
					commandsToSend.removeAllElements();
				}
			}

			Enumeration removedEnum = removedLuids.elements();
			while (removedEnum.hasMoreElements())
			{
				System.String luid = (System.String) removedEnum.nextElement();
				Command cmd = new Command(Command.DELETE, luid);
				commandsToSend.addElement(cmd);
                
				if (commandsToSend.size() == 50)
				{
					ProtocolParser parserResult = push(commandsToSend, true);

					int statusResult = parserResult.getStatus();
					if ((statusResult == 417) || (statusResult == 401))
					{
						return statusResult;
					}
					commandsToSend.removeAllElements();
				}
			}

			ProtocolParser finalParser = push(commandsToSend, false);

			int finalStatus = finalParser.getStatus();
			if ((finalStatus == 417) || (finalStatus == 401))
			{
				return finalStatus;
			}
			
			handleResponse(finalParser);
			// The queues are emptied only here, after the final response has been applied.
			outgoing.clear();
			// Deletes are cleared with the edits, after the final response has been handled.
			removedLuids.clear();

			return 200;
		}
		
		// Initial parser is expected to hold server reply
		private void  handleResponse(ProtocolParser initial)
		{
			ProtocolParser parser = initial;

			try
			{
				for (; ; )
				{
					if (canceled)
					{
						break;
					}

					if (parser.getResponseCommands() != null)
					{
						Vector outgoing = processCommands(parser.getResponseCommands());
						parser.closeResponseStream();
						parser = push(outgoing, false);
					}
					else if (parser.getStatus() == 201)
					{
						if (parser.getTime() > 0)
							status(257);

						try
						{
							WMUtils.Sleep(parser.getTime());
						}
						catch (System.Threading.ThreadInterruptedException)
						{
						}
						
						parser = push(new Vector(0), false);
					}
					else
						break;
				}
			}
			finally
			{
				parser.closeResponseStream();
			}
		}

		/// <summary>
		/// Applies each server command to the local store and builds the status replies for
		/// handleResponse to send back. Item commands first get the server id stored as field 1 of
		/// the item. A failure marks that reply 500, and a full record store sets 411 and stops the
		/// loop.
		/// </summary>
		private Vector processCommands(Enumeration commands)
		{
			Vector result = new Vector();
			
			if (commands == null)
				return result;
			
			int cmdCount = 0;
			while (commands.hasMoreElements())
			{
				cmdCount++;
					
				if (canceled)
				{
					break;
				}

				int code = 200;
				System.String error = null;
				Command cmd = (Command) commands.nextElement();
				try
				{
					int type = cmd.getCommandType();
					ContactItem item = (ContactItem) cmd.getItem();
					if (item != null)
					{
						item.addField(1, SupportClass.ToSByteArray(SupportClass.ToByteArray(cmd.getId())));
					}
					
					if (type == Command.ADD)
					{
						PayloadUtil.addContact(item);
					    
						if (changes != null)
							changes.put(cmd.getId(), cmd.getId());

						commandsProcessed++;
					}
					else if (type == Command.REPLACE)
					{
						
						PayloadUtil.updateContact(item, SupportClass.ToSByteArray(SupportClass.ToByteArray(cmd.getId())));
						if (changes != null)
							changes.put(cmd.getId(), cmd.getId());

						commandsProcessed++;
					}
					else if (type == Command.DELETE)
					{
						PayloadUtil.deleteContact(SupportClass.ToSByteArray(SupportClass.ToByteArray(cmd.getId())));
						if (changes != null)
							changes.put(cmd.getId(), cmd.getId());

						commandsProcessed++;
					}
					else if (type == Command.STATUS)
					{

						if (cmd.getStatus() == 201)
							sa++;

						if (cmd.getStatus() <= SERVER_ERROR_BadRequest && cmd.getStatus() >= SERVER_ERROR_MultipleApprovalNotes)
						{
							javaNet.lang.Boolean wasAdd = (javaNet.lang.Boolean) sentCommands.get(cmd.getId());
							if (wasAdd != null)
								listener.onPermanentError(cmd.getId(), cmd.getStatus(), wasAdd.booleanValue());
						}

						System.String cid = cmd.getId();
						System.String luid = cmd.getLuid();

						// A status carrying both the client id and the server id updates the local
						// mapping and tells the listener about it.
						if (cid != null && luid != null)
						{
							PayloadUtil.updateLuid(new javaNet.lang.String(cid).getBytes(), new javaNet.lang.String(luid).getBytes());

							if (listener != null)
								listener.onIdMapped(cid, luid);
						}

					}
				}
				catch (RecordStoreFullException recordstorefullexception)
				{
					handleError(recordstorefullexception);
					code = 411;
					error = "Error: " + recordstorefullexception.ToString();
					errorCode = ERR_RMS_FULL;
					
					break;
				}
				catch (System.Exception exception)
				{
					handleError(exception);
					code = ERR_TEMPORARY;
					error = "Error: " + exception.ToString();
				}

  				// Status commands from the server are not acknowledged; every other command gets a
  				// reply with the same command id.
  				if (cmd.getCommandType() != Command.STATUS)
				{
					Command cmdResponse = new Command(Command.STATUS, cmd.getId());
					cmdResponse.setCmdId(cmd.getCmdId());
					cmdResponse.setStatus(code);
					cmdResponse.setInfo(error);
					result.addElement(cmdResponse);
				}
			}

			// "Save" databases
			PayloadUtil.getStore().flush(false);
			VirtualListComponent.markDirty();

			if (commandCount > 0)
			{
				// Maps processed commands onto the remaining range of the bar. With a split of 20
				// and 30 of 60 commands done, (80 * 30 / 60) + 20 gives 60.
				int percent = (100 - PROGRESS_BAR_SPLIT_PERCENT) * commandsProcessed / commandCount + PROGRESS_BAR_SPLIT_PERCENT;
				listener.onProgress(percent);
			}

			if (!inSync)
			{
				if (nativeSync != null)
				{
				}

			}
			
			return result;
		}

		private static bool applyToNative(Command cmd)
		{
			int cmdType = cmd.getCommandType();
			
			int id;
			switch (cmdType)
			{
				case Command.ADD:
				case Command.REPLACE:
				case Command.DELETE:
					id = System.Int32.Parse(cmd.getId().Substring(1));
					NativeSync.addChange(id, cmdType);
					return true;
				default:
					return false;
			}
		}
		
		
		/// <summary>
		/// Silently skipped when no listener holds the instance.
		/// </summary>
		private void status(int status)
		{
			if (listener != null)
				listener.onStatus(status, null);
		}

		private static void  logTime(long start, System.String s)
		{
		}

		public static void  log(System.String s)
		{
			try
			{
			}
			catch (System.Exception)
			{
			}
		}

		private void  handleError(System.Exception e)
		{
			lastError = e.ToString();
		}

		public virtual int getCommandCount()
		{
			return commandCount;
		}

		/* -------------------------------------------------- **
		** SERVER COMMUNCIATION
		* -------------------------------------------------- */
		private ProtocolParser push(Vector commands, bool more)
		{
			sentCommands.clear();
			for (int i = 0; i < commands.size(); i++)
			{
				Command cmd = (Command) commands.elementAt(i);
				if (cmd.getCommandType() == Command.REPLACE || cmd.getCommandType() == Command.TMP_REPLACE)
				{
					sentCommands.put(cmd.getId(), new javaNet.lang.Boolean(false));
					su++;
				}
				else if (cmd.getCommandType() == Command.DELETE)
				{
					sd++;
				}
				else if (cmd.getCommandType() == Command.ADD)
				{
					sentCommands.put(cmd.getId(), new javaNet.lang.Boolean(true));
				}
			}

			ByteArrayOutputStream outgoingByteArray = new ByteArrayOutputStream();

			ProtocolParser.writeRequest(outgoingByteArray, anchor, commands, true, - 1);
			commands = null;

			ProtocolParser response = push(outgoingByteArray.toByteArray(), more);
			outgoingByteArray = null;
			anchor = response.getAnchor();

			if (commandCount < 0 && response.cmdCount > 0)
			{
				commandCount = response.cmdCount;
			}

			return response;
		}

		/// <summary>
		/// Adds more=true when further batches follow in the same exchange. Every request names
		/// version 1.2 and the "Contacts" API type.
		/// </summary>
		private ProtocolParser push(byte[] data, bool more)
		{


			System.String u = url;
 			if (more)
			{
				u += "&more=true";
			}
			u += "&version=1.2";

			InputStream in_ = null;
			http.apiType = "Contacts";
			in_ = http.getInputStream(u, data);
			data = null; // We don't need this anymore, it was uploaded

			// Parse callback
			ProtocolParser protocolHandler = new ProtocolParser();
			protocolHandler.doWbxml = true;

			try
			{
				protocolHandler.parse(in_);
			}
			catch (System.SystemException e)
			{
				throw e;
			}

			return protocolHandler;
		}

		/* -------------------------------------------------- **
		** LOW LEVEL COMMUNCIATION
		* -------------------------------------------------- */

		public virtual void  resetSync()
		{
			inSync = false;
		}

		/// <summary>
		/// Reports status 250 before calling http.provision.
		/// </summary>
		private void  provision()
		{
			status(250);
			http.provision(0);
		}


		private void  logMem()
		{
		}

		/// <summary>
		/// Returns "T" plus the counter, skipping ids already queued. For example, with tmpID at 3
		/// and "T3" queued, it returns "T4" and leaves tmpID at 5.
		/// </summary>
		public static System.String getNextTemporaryID()
		{
			System.String id = "T" + tmpID++;
			Hashtable queued = getInstance().outgoing;
			while (queued != null && queued.get(id) != null)
				id = "T" + tmpID++;
			return id;
		}
		
		/// <summary>
		/// An empty id is ignored. Passing commitOutgoing=false lets callers batch several edits
		/// and persist them once with writeOutgoing.
		/// </summary>
		public virtual void  add(int[] fields, System.Object[] values, System.String tmpId, bool commitOutgoing)
		{
			if (Util.isEmpty(tmpId))
				return ;

			if (outgoing == null)
				readOutgoing();

			ContactItem item = new ContactItem(fields, values);
			Command cmd = new Command(Command.ADD, tmpId, item);
			outgoing.put(tmpId, cmd);

			if (commitOutgoing)
				writeOutgoing();
		}
		
		
		public virtual void  update(int[] fields, System.Object[] values, System.String id, bool commitOutgoing)
		{
			if (Util.isEmpty(id))
				return ;

			// Makes sure no empty fields
			for (int i = 0; i < values.Length; i++)
				if (values[i] == null)
					values[i] = " ";

			if (outgoing == null)
				readOutgoing();

			ContactItem item = new ContactItem(fields, values);
			Command cmd = new Command(Command.TMP_REPLACE, id, item);
			outgoing.put(id, cmd);

			if (commitOutgoing)
				writeOutgoing();
		}
		
		/// <summary>
		/// Any queued add or update for the same id stays in outgoing; sendChanges sends those
		/// edits before the deletes.
		/// </summary>
		public virtual void  delete(System.String id, bool commitOutgoing)
		{
			if (Util.isEmpty(id))
				return ;

			if (outgoing == null)
				readOutgoing();

			removedLuids.put(id, id);

			if (commitOutgoing)
				writeOutgoing();
		}
		
		/// <summary>
		/// Runs a non-full sync when notified and no other sync owns the listener. Errors are
		/// recorded in lastError.
		/// </summary>
		public static void  processNotification()
		{
			if (NotificationManager.isNotified(1, 0))
			{
				try
				{
					YahooABSync absync = YahooABSync.getInstance();
					if (absync.acquireForSync(absync))
						absync.runSync(false);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Loads the queue once, under the mutex. result[0] holds the deleted ids and result[1]
		/// maps ids to WBXML-serialized commands. An IOException leaves empty tables in place of
		/// any that were not read.
		/// </summary>
		private void  readOutgoing()
		{
			
			lock (outgoingMutex)
			{
				// Checked again inside the lock, so the queue is loaded only once even if two
				// callers race.
				if (outgoing != null)
					return ;

				try
				{
					object[] result = (object[]) StorageManager.getDataObject_NE(PERSISTENT_OUTQUEUE_NAME);

					if (result != null && result[0] != null)
						removedLuids = (Hashtable) result[0];
					else
						removedLuids = new Hashtable();

					outgoing = new Hashtable();

					if (result != null && result[1] != null)
					{
						Hashtable flatCommands = (Hashtable) result[1];

						Enumeration ids = flatCommands.keys();
						// Pairs keys and values by enumerating both in parallel, so they must come
						// out in the same order.
						Enumeration raw = flatCommands.elements();

						while (ids.hasMoreElements())
						{
							System.String id = (System.String) ids.nextElement();
							byte[] commandRaw = (byte[]) raw.nextElement();

							Command command = new Command();
							com.yahoo.go.j2me.wbxml.WbxmlParser parser = new com.yahoo.go.j2me.wbxml.WbxmlParser();
							parser.setInput(new ByteArrayInputStream(commandRaw), null);
							command.parse(parser);
							
							outgoing.put(id, command);
						}
					}
				}
				catch (System.IO.IOException)
				{
					// Note: throws if database does not exist
					if (removedLuids == null)
						removedLuids = new Hashtable();
					if (outgoing == null)
						outgoing = new Hashtable();
				}
			
			}
		}
		
		/// <summary>
		/// Serializes each queued command to WBXML bytes, keyed by id, next to the delete table. An
		/// IOException is ignored, so the queue is then kept only in memory.
		/// </summary>
		public virtual void  writeOutgoing()
		{
			lock (outgoingMutex)
			{
				try
				{
					object[] result = new object[2];
					result[0] = removedLuids;

					Hashtable flatCommands = new Hashtable();
					Enumeration ids = outgoing.keys();
					Enumeration commands = outgoing.elements();

					while (ids.hasMoreElements())
					{
						System.String id = (System.String) ids.nextElement();
						Command command = (Command) commands.nextElement();
						ByteArrayOutputStream commandRaw = new ByteArrayOutputStream();
						com.yahoo.go.j2me.wbxml.WbxmlSerializer serializer = new com.yahoo.go.j2me.wbxml.WbxmlSerializer();
						serializer.setOutput(commandRaw, null);
						command.output(serializer);
						flatCommands.put(id, commandRaw.toByteArray());
					}
					result[1] = flatCommands;

					StorageManager.storeDataObject_NE(PERSISTENT_OUTQUEUE_NAME, result, 0);
				}
				catch (System.IO.IOException)
				{
				}
			
			
			}
		}

		
		/// <summary>
		/// Thread entry point started by startBackgroundSync. The one-shot flags are cleared before
		/// the sync runs.
		/// </summary>
		public virtual void  run()
		{
			if (doOnlyMessengerSync)
			{
				doOnlyMessengerSync = false;
				runMessengerSync();
			}
			else
			{
				if (doFull)
				{
					doFull = false;
					runSync(true);

				}
				else
					runSync(false);
			}
		}

		/// <summary>
		/// For a non-initial sync, snapshots the queued ids into changes, so the listener also sees
		/// local edits. Needs outgoing to be loaded.
		/// </summary>
		public virtual void  runSync(bool full)
		{
			
			bool thisIsInitial = !inSync;

			int outSize = outgoing.size();

			if (!thisIsInitial)
			{
				changes = new Hashtable(outSize);
				Enumeration elements = outgoing.elements();
				while (elements.hasMoreElements())
				{
					Command cmd = (Command) elements.nextElement();
					changes.put(cmd.getId(), cmd.getId());
				}
			}

			bool exceptionThrown = false;
				
			try
			{

				canceled = false;
				sync(full);
				// Becomes true only when sync returns normally, so syncState ends as 0 for a
				// completed sync, 1 for one that threw and 2 for a canceled one.
				exceptionThrown = true;

				if (thisIsInitial)
				{
					// Tell PIM its now synced
					Ticket.getTicket(1538);
					status(496);
					ContactManager cm = ContactManager.getInstance();
					cm.storeVitalityTimestamp();
					
					AddressbookStorage.getInstance().flush(false);
				}

			}
			catch (System.Exception e)
			{
				lastError = e.ToString();
			}
			finally
			{
				try
				{
					if (listener != null)
					{
						
						int syncState = 0;
						if (canceled)
						{
							syncState = 2;
						}
						else if (!exceptionThrown)
						{
							syncState = 1;
						}

						try
						{
							Vector changedIds = null;
							if (changes != null)
							{
								changedIds = new Vector(changes.size());
								
								Enumeration ids = changes.keys();
								while (ids.hasMoreElements())
								{
									changedIds.addElement(ids.nextElement());
								}
							}

							listener.onSyncFinished(thisIsInitial, syncState, changedIds);

							if (syncState == 0)
							{
								listener.onSyncCompleted(sa, su, sd, da, du, dd);
							}
							else if (syncState == 2)
							{
								listener.onStatus(247, null);
							}
						}
						catch (System.Exception)
						{
							// Must do finish, exception maybe because GUI never set the listener.
							listener.onSyncFinished(thisIsInitial, 1, null);
						}
					}
				}
				finally
				{
					// Releasing the listener lets the next acquireForSync succeed, whatever
					// happened above.
					listener = null;
					changes = null;
				}
			}
		}

		/// <summary>
		/// Aborts the current request and sets the flag that the sync loops check between steps.
		/// </summary>
		public virtual void  cancelSync()
		{
			if (http != null)
				http.cancelLastRequest(false);
			canceled = true;
		}

		/// <summary>
		/// Going from enabled to disabled clears inSync, so the next sync refreshes. The new flag
		/// is always stored and committed.
		/// </summary>
		public static void  disableSync(bool disabled)
		{
			YahooABSync instance = getInstance();

			
			try
			{
				
				if (!instance.nativeSyncDisabled)
				{
					/* We're disabling here */
					if (disabled)
					{
						/* Each sync after this point starts from 0 */
						instance.inSync = false;
					}
				}
			}
			finally
			{
				instance.nativeSyncDisabled = disabled;

				instance.commit();
			}
		}

		public static bool isSyncDisabled()
		{
			YahooABSync instance = getInstance();

			return instance.nativeSyncDisabled;
		}

		/// <summary>
		/// Empty listener handlers, used when the instance is its own listener, as in
		/// processNotification or a background sync started with a null listener.
		/// </summary>
		public virtual void  onIdMapped(System.String oldID, System.String newId)
		{
		}

		public virtual void  onProgress(int percent)
		{
		}

		public virtual void  onStatus(int status, System.Object[] values)
		{
		}

		public virtual void  onStatus(System.String status)
		{
		}

		public virtual void  onPermanentError(System.String id, int errorCode, bool b)
		{
		}

		public virtual void  onSyncCompleted(int sa, int su, int sd, int da, int du, int dd)
		{
		}

		public virtual void  onSyncFinished(bool isInitial, int state, Vector changed)
		{
		}

		public virtual bool isCanceled()
		{
			return canceled;
		}

		public virtual void  onLog(System.String s)
		{
			log(s);
		}

		public virtual void  pimThreadDone(bool wasCanceled)
		{
		}

		/// <summary>
		/// Forces a garbage collection first, so the logged used and free memory reflect live
		/// objects.
		/// </summary>
		public static void  logMem(System.String info)
		{
			javaNet.lang.System.gc();
			long free = Runtime.getRuntime().freeMemory();
			long total = Runtime.getRuntime().totalMemory();
			System.String usage = info + " MEMORY: used: " + (total - free) + " free: " + free + " total: " + total;
			DebugHelper.log(512, usage);
		}
	}
}
