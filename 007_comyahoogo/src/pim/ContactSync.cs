using System;
using javaNet.util;
using javaNet.lang;
using javaNet.io;
using javax.microedition.lcdui;
using javax.microedition.pim;
using com.yahoo.go.app;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
namespace com.yahoo.go.pim {
	
	public class ContactSync : IIdleTimeListener, IThreadRunnable {
		
		private const  bool TIME_LOGGING = false;
		private const  System.String PERSISTENT_RECORD_NAME = "y.go.persistent";
		internal const  System.String LOGGING_NAME = "[PIMSYNC]";
		private javax.microedition.lcdui.Command m_ok;
		public static bool inSync = false;
		public static Hashtable inventory;
		
		private PimSyncListener listener;
		
		private int sa, su, sd;
		private int da, du, dd;
		
		private System.String baseURL;
		private System.String url;
		public YHttp http;
		
		private static int[] chgableFields = {
			javax.microedition.pim.Contact.NAME,  javax.microedition.pim.Contact.NOTE,  javax.microedition.pim.Contact.TITLE,  javax.microedition.pim.Contact.ORG, 
			javax.microedition.pim.Contact.EMAIL,  javax.microedition.pim.Contact.TEL,  javax.microedition.pim.Contact.FORMATTED_NAME,  javax.microedition.pim.Contact.URL, 
			javax.microedition.pim.Contact.NICKNAME,  javax.microedition.pim.Contact.ADDR,  javax.microedition.pim.Contact.FORMATTED_ADDR,  javax.microedition.pim.Contact.BIRTHDAY
		};
		
		public static ContactList contactsList = null;
		public static Enumeration contactsIterator = null;
		
		private static Hashtable removedLuids = new Hashtable();
		private static Hashtable outgoing = new Hashtable();
		public static short CHANGES_CHECK_STATE = 0;
		private static System.Object lock_Renamed = new System.Object();
		private static bool locked = false;
		
		//vector of luids imported during the init refresh
		private static Vector importedLuids = null;
		
		static ContactSync() {
			// Phone-specific field lists replace the default set of changeable fields, and they
			// also change what the checksum covers.
			if (PhoneConstants.PIM_Changable_Fields != null) {
				chgableFields = PhoneConstants.PIM_Changable_Fields;
			}
		}
		
		private void  InitBlock() {
			m_ok = new javax.microedition.lcdui.Command(Str.t[51], javax.microedition.lcdui.Command.OK, 0);
		}
		
		/// <summary>
		/// Cancel the current synchronisation process.
		/// </summary>
		public virtual void  CancelSync() {
			if (http != null) {
				http.cancelLastRequest(false);
			}
		}
		
		public  virtual void  run() {
			try {
				sync();
			} catch (System.Exception gde) {
				if (listener != null) {
					if (!listener.isCanceled()) {
						listener.onStatus(Str.t[Str.PIM_ERROR]);
					}
					DebugHelper.logError(512, "ContactSync: Error on sync: ", gde);
				}
			} finally {
				if (listener != null && listener.isCanceled()) {
					listener.onLog("Synchronization was cancelled");
					listener.onStatus(Str.PIM_CANCELED, null);
				}
				if (listener != null) {
					listener.onLog("Sync finished!");
				}
				if (listener != null) {
					listener.pimThreadDone(listener.isCanceled());
				}
			}
		} // </method>
		
		private bool dirty = false;						// idle bit for crash recovery
		private byte[] pendingRequest = null;			// incomplete request for retries
		private int sequence = -10;			// sequence number of requests
		
		public ContactSync(YHttp http, PimSyncListener listener) {
			InitBlock();
			this.listener = listener;
			this.baseURL = YHttp.getPimSyncUrl();
			this.http = http;
			// The device IMEI is part of every request URL.
			this.url = baseURL + "?imei=" + YHttp.getImei();			
			readPersistent();
		}
		
		public virtual void  reset() {
			readPersistent();
			this.sequence = 0;
			commit();
		}

		public static bool doDialog() {
			return YHttp.isLoggedIn() && !PimPanel.isSyncDisabled() && inSync && (hasLocalChanges() || hasRemoteChanges());
		}

		public static bool hasLocalChanges() {
			if (CHANGES_CHECK_STATE == 2) {
				if (!outgoing.isEmpty() || !removedLuids.isEmpty()) {
					return true;
				}
			}
			return false;
		}


		public static bool hasRemoteChanges() {
			return NotificationManager.isNotified(1, 0);
		}

		/// <summary>
		/// The actual sync calling sendChanges(ContactList)
		/// and initRefresh(PIMList).
		/// </summary>		
		private void sync() {
			// Check for "disable synchronization" flag in DB
			if (PimPanel.isSyncDisabled()) {
				PimPanel.disableSync(false);
			}
			PimPanel.laterFlag = false;

			// If there is no inventory, then we are recovering from a crash.
			// Read the persistent record.
			if (inventory == null) {
				readPersistent();
			}

			if (listener.isCanceled()) {
				return ;
			}
			
			int
			 code;			// response code
			
			try {
				// lock contact list changes
				System.Threading.Monitor.Enter(lock_Renamed);
				try {
					locked = true;
				} finally {
					System.Threading.Monitor.Exit(lock_Renamed);
				}
				if (dirty) {
					log("Dirty flag set.");
					this.sequence = 0; // reset sequence on sync errors
					dirty = false;
				}
				
				// Replay the last HTTP request in case it was lost earlier.
				if (pendingRequest != null) {
					log("Resending pending request!");
					// The replayed request goes out with the current sequence, which was reset to
					// 0 just above when the dirty flag was set.
					push(pendingRequest, true);
				}
			
				if (!YHttp.s_provisioned) {
					if (listener.isCanceled()) {
						return ;
					}
					provision(0);
				}
				if (contactsList == null) {
					contactsList = (ContactList) PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
				}

				if (!inSync) {
					CHANGES_CHECK_STATE = 2;
					if (listener.isCanceled()) {
						return ;
					}

					// perform full device to server replication
					initRefresh(contactsList);
				}
				else {
					if (listener.isCanceled()) {
						return ;
					}
					// State 2 means a previous scan has finished. Resetting it to 0 makes
					// checkForChanges rebuild removedLuids and start over on the current contact
					// list.
					if (CHANGES_CHECK_STATE == 2) CHANGES_CHECK_STATE = 0;
					checkForChanges(-1, listener);

					// Send queued up changes to the server in HTTP POST.
					if (listener.isCanceled()) {
						return ;
					}
					code = sendChanges(contactsList);
					// 417 asks for a full refresh and 401 for a new login. In both cases all local
					// contacts are sent again from the start.
					if (code == 417) {
						initRefresh(contactsList);
					} else if (code == 401) {
						this.provision(2);
						initRefresh(contactsList);
					}
					
				}
			} finally {
				// unlock contact list changes
				System.Threading.Monitor.Enter(lock_Renamed);
				try {
					locked = false;
				} finally {
					System.Threading.Monitor.Exit(lock_Renamed);
				}
			}

			// When we get back, commit state but ignore errors: the next
			// sync may generate duplicate changes, but that's OK.
			try {
				commit();
			}
			catch (System.Exception jme) {
			}
			
			log("done ...");
			
			// Wait for asynchronous notifications to finish, so that next sync does not get triggered immediately.
			// This assumes that notifications finish within 1 second after contacts were modified.
			try {
				WMUtils.Sleep(1000);
			} catch (System.Threading.ThreadInterruptedException) {
			}
			
			if (!listener.isCanceled()) {
				listener.onSyncCompleted(sa, su, sd, da, du, dd);
			}else {
				listener.onStatus(Str.PIM_CANCELED, null);
			}
			// Clearing the inventory forces the next sync or idle scan to reload it from storage.
			inventory = null;
			logMem();
		} // </method>
		
		/// <summary>
		/// Reads the state file from the phone. This file contains the
		/// sync <i>inventory</i> and the dirty bit. The file may be
		/// missing or corrupt.
		/// </summary>
		private void  readPersistent() {
			Vector data = (Vector) RmsManager.getObject(PERSISTENT_RECORD_NAME, 1);
			if (data != null) {
				System.String state = (System.String) data.elementAt(0);
				log("Sync started: " + state);
				if (state != null) {
					// The state string has the form "1", in-sync flag, dirty flag, then the
					// decimal sequence number, as written by commit. For example, "110" followed
					// by "42" means in sync, not dirty, sequence 42.
					inSync = state[1] == '1';
					dirty = state[2] == '1';
					sequence = Integer.parseInt(state.Substring(3));
				}
				// An inventory already in memory is kept, so an in-progress sync is not
				// overwritten by older stored data.
				if (inventory == null) {
					inventory = (Hashtable) data.elementAt(1);
				}
				pendingRequest = (byte[]) data.elementAt(2);
				log("read: p:" + state + " i=" + inventory.size() + " pending=" + (pendingRequest != null));
			}else {
				log("read: data was null");
			}
			// When the record is missing, the sync starts with an empty inventory, and every local
			// contact then looks like an addition.
			if (inventory == null) {
				inventory = new Hashtable();
			}
		} // </method>
		
		/// <summary>
		/// Writes the sync inventory, the dirty bit, and the incomplete
		/// request for retries. The check of the persistence mode must be
		/// performed by the caller.
		/// </summary>
		private void  commit() {
			// The element order of state, inventory and pendingRequest must match the order
			// readPersistent reads them back in.
			Vector data = new Vector();
			StringBuffer sb = new StringBuffer();
			sb.append('1');
			if (inSync) {
				sb.append('1');
			}else {
				sb.append('0');
			}
			if (dirty) {
				sb.append('1');
			}else {
				sb.append('0');
			}
			sb.append(sequence);
			System.String state = sb.ToString();
			data.addElement(state);
			data.addElement(inventory);
			data.addElement(pendingRequest);
			log("commit: p:" + state + " i=" + inventory.size() + " pending=" + (pendingRequest != null));
			RmsManager.storeObject(PERSISTENT_RECORD_NAME, data, 1);
			// A data object waits in memory until a flush; the state must outlive a crash.
			RmsManager.flush();
		} // </method>
		
		/// <summary>
		/// Performs an initial one-way refresh from the client to the server.
		/// This may be necessary only this is the first time we sync, or when
		/// the server requests a refresh.
		/// 
		/// The keyset of the inventory is empty, indicating to the
		/// server that this is a one-way refresh from client.
		/// 
		/// </summary>
		/// <exception cref="PIMException">if an error is encountered.
		/// </exception>
		private void  initRefresh(PIMList pimList) {
			status_func(Str.PIM_READING_CONTACTS);
			// inSync is set false and committed before anything is sent, so an interrupted refresh
			// resumes as a refresh instead of a two-way sync.
			inSync = false;
			// importedLuids survives across calls, so after a crash or a 401 retry the contacts
			// already accepted are skipped. The sequence and inventory are reset only when a fresh
			// refresh starts.
			if (importedLuids == null) {
				importedLuids = new Vector();
				sequence = 1;
				inventory.clear(); // Reset inventory, otherwise we can't determine proper device status after refresh
			}
			long time = javaNet.lang.System.currentTimeMillis();
			ContactList list = (ContactList) pimList;
			log("Init Refresh");
			commit();
			
			PIM pim = javax.microedition.pim.PIM.getInstance();
			Enumeration items = list.items();
			System.String[] formats = javax.microedition.pim.PIM.getInstance().supportedSerialFormats(PIM.CONTACT_LIST);
			Vector batch = new Vector();
			ByteArrayOutputStream baos = new ByteArrayOutputStream();
			Command command;
			Contact item;
			Contact copy;
			System.String luid;
			int crc;
			byte[] bytes;
			System.String str;
			ProtocolParser response;
			while (items.hasMoreElements()) {
				item = (Contact) items.nextElement();
				luid = item.getString(Contact.UID, 0);
				
				// A contact already pushed in an acknowledged batch of this refresh is not sent
				// again.
				if (!importedLuids.contains(luid)) {
					copy = list.createContact();
					try {
						crc = update_func(list, item, copy, false);
						baos.reset();
						if (!PhoneConstants.BlackberryContactParserWorkaround) {
							pim.toSerialFormat(copy, baos, "UTF-8", formats[0]);
						} else {
							RIMPIMTranscoder.writeVCARD(list, copy, baos);
						}
						bytes = baos.toByteArray();
						str = System.Text.Encoding.GetEncoding("UTF-8").GetString(bytes, 0, bytes.Length);
						command = new Command(10, luid, str);
						da++;
						batch.addElement(command);
						// Init entries carry a null server id; it is filled in later from the
						// server's commands and acknowledgements.
						inventory.put(luid, new System.String[]{"" + crc, null});
					}catch (System.Exception pimEx) {
						DebugHelper.log(512, "InitRefresh error on update: " + pimEx.ToString());
						continue;
					} 
					
					// Full batches of 30 go out with more=true. The remainder is sent together
					// with the end-of-refresh command.
					if (batch.size() == 30) {
						log("Init: " + batch);
						if (listener.isCanceled()) {
							return ;
						}

						response = push(batch, true);
						// just drop list of changed contacts if refresh was requested during init sync since it will be ignored anyway only adding unnecessary processing time
						if (response.getStatus() == 417) {
							log("Refresh required during initial sync returned. We break the sync and throw exception");
							throw new PIMException("Refresh required during initial sync");
						} else if (response.getStatus() == 401) {
							log("401 received during initial sync");
							provision(2);
							// After re-login, the refresh restarts recursively from the same
							// importedLuids and resends the current batch, so this call ends here.
							initRefresh(list);
							return ;
						} else if (response.getStatus() >= 400) {
							log("Unknown negative response during initial sync: " + response);
							throw new PIMException("Unknown negative response during initial sync: " + response);
						}

						// LUIDs are recorded only after the server has accepted the batch.
						for (int i = 0; i < batch.size(); i++) {
							command = (Command) batch.elementAt(i);
							importedLuids.addElement(command.getId());
						}

						batch.removeAllElements();
					}
				}
			}
			
			// Extra command to report end-of-refresh
			command = new Command(11, null, null);
			batch.addElement(command);
			log("InitE: " + batch);
			ProtocolParser response2 = push(batch, false);
			// A null response leaves inSync false, so the next sync repeats the refresh.
			if (response2 == null) {
				return ;
			}
			
			handleResponse(list, response2);
			
			// Set the in-sync flag: next time, we do a two-way sync.
			inSync = true;
			// Clearing this makes the next initRefresh a fresh full refresh.
			importedLuids = null;
		} // </method>
		
		/// <summary>
		/// This method fills out the outgoing vector with ADD and UPDATE
		/// commands. Then it fills out the removedLuids LUID keys which
		/// should be removed.
		/// </summary>
		/// <param name="time">
		/// -1 for a full check; otherwise the check stops as soon as the
		/// user becomes active again and continues on the next call.
		/// </param>
		/// <param name="listener">Receives progress and cancel requests; may be null.</param>
		/// <exception cref="PIMException">Thrown on some error.</exception>
		public virtual void  checkForChanges(long time, PimSyncListener listener) {
			lock (this) {
				// State 0 is not started, 1 is a scan in progress with a live iterator, and 2 is
				// done. A scan that stopped on user activity resumes from the saved
				// contactsIterator.
				if (CHANGES_CHECK_STATE == 2) {
					return ;
				}
				if (!inSync) {
					// Before the first refresh, no diff is computed because initRefresh sends
					// every contact anyway.
					CHANGES_CHECK_STATE = 2;
					return ;
				}
				if (time == -1) {
					log("checkForChanges_:  state = " + CHANGES_CHECK_STATE + " inventory: " + inventory + " contactsIterator: " + contactsIterator + " removedLuids: " + removedLuids);
				}else {
					log("checkForChanges: time=" + time + " state = " + CHANGES_CHECK_STATE);
				}
				
				PIM pim = javax.microedition.pim.PIM.getInstance();
				
				if (contactsList == null)
					contactsList = (ContactList) pim.openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);

				if (inventory == null) {
					readPersistent();
				}

				if (CHANGES_CHECK_STATE == 0) {

					// Every known LUID starts out marked as removed. Each contact the scan finds
					// takes its LUID off that list, so what remains at the end was deleted on the
					// device.
					Enumeration keys = inventory.keys();
					while (keys.hasMoreElements()) {
						System.Object key = keys.nextElement();
						removedLuids.put(key, key);
					}
					contactsIterator = contactsList.items();

					CHANGES_CHECK_STATE = 1;
				}

				// Process changed contacts.
				System.String[] formats;
				try {
					formats = pim.supportedSerialFormats(PIM.CONTACT_LIST);
				} catch (NullReferenceException e) {
					log("supportedSerialFormats method caused NullPointer Exception");
					throw e;
				}
				if (formats == null) {
					log("Data formats was null");	
				}
				
				Contact copy;
				int cnt = 0;
				while (contactsIterator.hasMoreElements()) {
					if (listener != null) {
						// Cancel this entire method if user cancels sync.
						if (listener.isCanceled()) {
							return ;
						}
						if (cnt % 10 == 0) {
							listener.onStatus(Str.PIM_CHECK_FOR_CHANGES, new Integer[]{new Integer(cnt)});
						}
						cnt++;
					}
					Contact contact = (Contact) contactsIterator.nextElement();
					System.String luid = contact.getString(Contact.UID, 0);
					
					// Remove this luid from removedLuids to indicate that its contact exists on the device.
					ByteArrayOutputStream baos = new ByteArrayOutputStream();
					// A LUID missing from the marked set is either new or was already visited in
					// an earlier part of the scan.
					if (removedLuids.remove(luid) == null) {
						
						// This is an "add" command
						copy = contactsList.createContact();
						int crc = update_func((ContactList) contactsList, contact, copy, false);
						try {
							if (!PhoneConstants.BlackberryContactParserWorkaround) {
								pim.toSerialFormat(copy, baos, "UTF-8", formats[0]);
							} else {
								RIMPIMTranscoder.writeVCARD(contactsList, copy, baos);
							}
						}catch (System.Exception pimEx) {
							log("Copy: " + copy + " out" + baos + " format: " + formats[0]);
							log("pim.toSerialFormat caused an exception: " + pimEx.ToString());
							continue;
						} 
						
						byte[] bytes = baos.toByteArray();
						System.String str = System.Text.Encoding.GetEncoding("UTF-8").GetString(bytes, 0, bytes.Length);
						
						
						log("ADD: " + str);
						Command command = new Command(1, luid, str);
						command.crc = crc;
						outgoing.put(command.getId(), command);
					}else {
						
						// This contact is mapped to a luid that existed before
						// in the inventory, hence its an update command
						int crc = update_func((ContactList) contactsList, contact, null, false);
						System.String[] data = (System.String[]) inventory.get(luid);
						int oldCRC = Integer.parseInt(data[0]);
						System.String yid = data[1];
						DebugHelper.log(512, "OldCRC=" + oldCRC + " crc="  + crc + " luid:" + luid);
						
						// An update is queued only when the checksum differs from the one stored
						// when the contact was last synced.
						if (oldCRC != crc) {
							copy = contactsList.createContact();
							update_func((ContactList) contactsList, contact, copy, false);
							try {
								if (!PhoneConstants.BlackberryContactParserWorkaround) {
									pim.toSerialFormat(copy, baos, "UTF-8", formats[0]);
								} else {
									RIMPIMTranscoder.writeVCARD(contactsList, copy, baos);
								}
							}catch (System.Exception pimEx) {
								log("Copy: " + copy + " out" + baos + " format: " + formats[0]);
								log("pim.toSerialFormat caused an exception: " + pimEx.ToString());
								continue;
							} 
							 
							byte[] bytes = baos.toByteArray();
							System.String str = System.Text.Encoding.GetEncoding("UTF-8").GetString(bytes, 0, bytes.Length);
							
							log("UPDATE: " + str);
							Command command = new Command(2, luid, str);
							command.setYid(yid);
							command.crc = crc;
							outgoing.put(command.getId(), command);
						}
					}
					
					// For idle scans, the scan stops if the user was active in the last second.
					// The state stays 1, so the next idle call continues from here.
					if (time != -1) {
						long dif = javaNet.lang.System.currentTimeMillis() - UITimerThread.s_lastActivity;
						if (dif < 1000) {
							log("Break on idle");
							return ;
						}
					}
				}
				
				log("Check for changes done");
				
				// Reset the iteration state.
				CHANGES_CHECK_STATE = 2;
				
				contactsIterator = null;
			}
		} // </method>
		
		/// <summary>
		/// Send all pending changes to the server in batches. Use the
		/// protocol parser to parse the response, and update the client
		/// state (inventory).
		/// </summary>
		/// <returns>
		/// the status code: 200 when all is nice, otherwise the refresh or
		/// provision status returned by the server
		/// </returns>
		private int  sendChanges(ContactList list) {
			Vector batch = new Vector(50);
			
			Enumeration keys = outgoing.elements();
			while (keys.hasMoreElements()) {
				Command command = (Command) keys.nextElement();
				if (command.getCommandType() == 1) {
					da++;
				}else if (command.getCommandType() == 2) {
					du++;
				}

				batch.addElement(command);
				
				// Add and update batches hold 40 commands and delete batches hold 50, so one
				// network round trip stays bounded.
				if (batch.size() == 40) {
					status_func(Str.t[Str.PIM_STATUS_CHANGES_PHONE] + " " + (du + da + dd));
					ProtocolParser r = push(batch, true);
					int resCode = r.getStatus();
					if (resCode == 417 || resCode == 401)
						return resCode;
					// The inventory is updated and committed after each acknowledged batch, so a
					// crash afterwards does not send those changes again.
					updateInventory(batch);
					commit();
					batch.removeAllElements();
				}
			}

			keys = removedLuids.elements();
			while (keys.hasMoreElements()) {
				System.String luid = (System.String) keys.nextElement();
				Command command = new Command(3, luid, null);
				dd++;
				batch.addElement(command);
				if (batch.size() == 50) {
					status_func(Str.t[Str.PIM_STATUS_CHANGES_PHONE] + " " + (du + da + dd));
					ProtocolParser r = push(batch, true);
					int resCode = r.getStatus();
					if (resCode == 417 || resCode == 401)
						return resCode;
					updateInventory(batch);
					commit();
					batch.removeAllElements();
				}
			}

			// Send and on return, update the inventory.
			ProtocolParser response = push(batch, false);
			// Only a 417 on the final batch is returned to the caller. Other statuses fall
			// through, and the queues are cleared.
			if (response.getStatus() == 417) {
				return response.getStatus();
			}
			updateInventory(batch);
			handleResponse(list, response);
			status_func(Str.PIM_STAY_INSYNC);
			// The queues are cleared only after the final batch, so changes left unsent by an
			// early 417 or 401 return stay queued.
			outgoing.clear();
			removedLuids.clear();
			return 200;
		} // </method>
		
		/// <summary>
		/// Update inventory based on the commands that were sent. In
		/// general, we remove the command sent form the list of pending
		/// changes (either local or remote change).
		/// </summary>
		private void  updateInventory(Vector commands) {
			Enumeration po = commands.elements();
			while (po.hasMoreElements()) {
				Command command = (Command) po.nextElement();
				int type = command.getCommandType();
				switch (type) {
					
					case 1: 
					case 2: 
					{
						
						// The checksum saved here is the one compared on the next scan. For
						// example, crc -12345 with server id "y7" is stored as {"-12345","y7"}.
						inventory.put(command.getId(), new System.String[]{"" + command.crc, command.getYid()});
						break;
					}
					
					
					case 3: 
					{
						inventory.remove(command.getId());
						break;
					}
					
				} // </case>
			} // </while>
        }
            /// <summary>
            /// Incrementally handle the response from the server. When the
            /// response contains status commands, we process them internally
            /// to update the device data store. When the response contains
            /// commands, let the client process them, then send back the
            /// resulting status commands to the server. We keep exchanging
            /// messages with the server until the server is happy with the
            /// last set of status responses.
            /// @param initial the initial protocol parser.
            /// </summary>
			private void  handleResponse(PIMList list, ProtocolParser initial) {

				ProtocolParser current = initial;
				bool fini = false;
				while (!fini) {
					if (listener.isCanceled()) {
						return ;
					}

					try {
						log("Response: " + current.getStatus() + " " + current.getCommands() + " time= " + current.getTime());
						status_func(Str.PIM_FETCH_RECENT_UPDATES);
						Vector commands = current.getCommands();

						// Each batch of server commands is answered with acknowledgements, and the
						// loop repeats until the server sends neither commands nor status 201.
						if (!commands.isEmpty()) {
							// Process server commands and send back the responses.
							Vector responses = processCommands((ContactList) list, commands);
							log("processed " + commands.size() + " commands; " + responses.size() + " acks");
							current = push(responses, false);
							continue;
						}
						// Status 201 means the server wants the client to wait the given time and
						// then poll again with an empty request.
						if (current.getStatus() == 201) {
							if (current.getTime() > 0)
								status_func(Str.PIM_WAIT);
							try {
								WMUtils.Sleep(current.getTime());
							} catch (System.Threading.ThreadInterruptedException) {
							}
							// keep alive heartbeat since no commands to process
							current = push(new Vector(0), false);
							continue;
						}
						if (current.getStatus() == 417) {
							initRefresh(list);
						}
						else if (current.getStatus() == 401) {
							this.provision(2);
							initRefresh(list);
						}
					}catch (System.Exception t) {
						log("Error in handle response: " + t.ToString());
					}
					fini = true;
				}
			} // </method>
			
		private System.String GetNextEscapedToken(System.String source, int[] pos, char delim) {
			string dest;
			char temp;
			int slen, i, dummy, i2;
			bool esc = false;

			slen = source.Length;

			// skip any leading delimiters
			for (i = pos[0]; (i < slen) && (source[i] == delim); ++i);
			i2 = i;
			dummy = i;

			if (i < slen) {
				StringBuffer buffer = new StringBuffer();
				for (; i < slen; ++i)
				{
					temp = source[i];
					if (esc) {
						switch(temp) {
							case ',':
							case ';':
							case '\\':
								// The text before the backslash is appended first, then the
								// unescaped character. For example, "a\,b" becomes "a,b".
								buffer.append(source.Substring(i2, (i - 1) - i2));
								buffer.append(temp);
								i2 = i + 1;
								break;
							case 'N':
							case 'n':
								buffer.append(source.Substring(i2, (i - 1) - i2));
								buffer.append("\r\n");
								i2 = i + 1;
								break;
						}
					}
					else if (temp == delim) {
						break; 
					}
					esc = temp == '\\';
				}
				
				// pos[0] is left on the delimiter so the next call continues after it.
				pos[0] = i;
				if (buffer.Length != 0) {
					return buffer.ToString();
				} else if (i != slen) {
					return source.Substring(dummy, i - dummy);
				} else {
					return source.Substring(dummy);
				}
			}
			return null;
		}
		
		private void  BBWorkaround(Contact ct, InputStream is_Renamed) {
			try {
				while (true) {
					System.String str = Util.readLine(is_Renamed);
					if (str != null) {
						// Only the N: line is parsed. Its components are added as the NAME array,
						// up to 5 of them.
						if (str.StartsWith("N:")) {
							int[] pos = new int[]{2};
							System.String[] tokens = new System.String[5];
							for (int i = 0; i < 5; ++i) {
								System.String token = GetNextEscapedToken(str, pos, ';');
								if (token == null)
									break; 
								tokens[i] = token;
							}
							ct.addStringArray(Contact.NAME, PIMItem.ATTR_NONE, tokens);
							return ;
						}
					}
					else
						return ;
				}
			}catch (System.IO.IOException exc) {
			}
		}
		/// <summary>
		/// Process the server commands.
		/// @return the server command response vector, with status
		/// fields preset.
		/// </summary>
		private Vector  processCommands(ContactList list, Vector commands) {
			
			log("processCommands: " + commands);
			long start_t = javaNet.lang.System.currentTimeMillis();

			Hashtable luids = new Hashtable();
			Enumeration en = commands.elements();
			while (en.hasMoreElements()) {
				Command command = (Command) en.nextElement();
				int commandType = command.getCommandType();
				// Only updates and deletes need existing contacts, so findItems looks up only
				// those LUIDs in one pass over the list.
				if (commandType == 3 || commandType == 2) {
					luids.put(command.getId(), command.getId());
				}
			}
			Vector responses = new Vector();
			if (commands.isEmpty())
				return responses;

			PIM pim = javax.microedition.pim.PIM.getInstance();
			Hashtable items = findItems((ContactList) list, luids);
			// do the actual work...
			
			Enumeration items1 = commands.elements();
			
			while (items1.hasMoreElements()) {
				if (listener.isCanceled()) {
					log("process commands interrupted - cancel by user detected");
					break;
				}
				
				int status = 200;
				System.String info = null;
				
				Command command = (Command) items1.nextElement();

				try {
					int cmdType = command.getCommandType();
					
					if (cmdType == 1 || cmdType == 2) {
						PIMItem[] items2 = null;
						ByteArrayInputStream _in = null;
						try {
							if (!PhoneConstants.BlackberryContactParserWorkaround) {
								_in = new ByteArrayInputStream(SupportClass.ToSByteArray(System.Text.Encoding.GetEncoding("UTF-8").GetBytes(command.getBody())));
								items2 = pim.fromSerialFormat(_in, "UTF-8");
							} else {
								items2 = RIMPIMTranscoder.parseVCARD(list, command.getBody());
							}
						} catch (System.Exception jme) {
							handleError(jme);
							status = 502;
							info = "Parse Error: " + jme.GetType().FullName + " " + jme.Message;
						}
						if (items2 != null) {
							Contact source = (Contact) items2[0];
							
							if (cmdType == 1) {
								sa++;
								try {
									// The imported contact gets its LUID only after commit, and
									// that LUID is sent back to the server in the type 5 response.
									Contact duplicateCheck = (Contact)list.importContact(source);
									duplicateCheck.commit();

									System.String luid = duplicateCheck.getString(Contact.UID, 0);
									log("Added contact: " + luid);
									int crc = update_func((ContactList) list, duplicateCheck, null, false);
									inventory.put(luid, new System.String[]{"" + crc, command.getYid()});
									
									Command response = new Command(5, command.getId(), null);
									response.setLuid(luid);
									responses.addElement(response);
								}catch (PIMException jme) {
									handleError(jme);
									
									// This PIM reason code is answered with status 411; every
									// other add failure is answered with 500.
									if (jme.getReason() == 2147483695L) {
										status = 411;
									}
									else {
										status = 500;
									}
									
									info = "Error during add: PimException " + jme.Message + " reason: " + jme.getReason();
								} 
				                
							}else if (cmdType == 2) {
								su++;
								Contact oldContact = (Contact) items.get(command.getId());
								if (oldContact != null) {
									int crc = update_func(list, source, oldContact, true);
									System.String luid = command.getId();
									oldContact.commit();

									inventory.put(luid, new System.String[]{"" + crc, command.getYid()});
								} else {
									status = 404;
								}
							}
						}
					}else if (cmdType == 3) {
						
						sd++;
						Contact contact = (Contact) items.get(command.getId());
						// The inventory entry is dropped even if the contact is already gone, and
						// that case is reported back as 404.
						inventory.remove(command.getId());
						if (contact != null) {
							list.removeContact(contact);
						} else {
							status = 404;
						}
					}else if (cmdType == 100) {
						log("Device full (100) received from gateway!");
						DialogBox.Feedback(null, Str.t[Str.PIM_RMS_FULL]);
					}
				}catch (System.Exception e) {
					handleError(e);
					status = 500;
					info = "Error: " + e.ToString();
				}
				
				status_func(Str.t[Str.PIM_STATUS_CHANGES_YAHOO] + " " + (sa + su + sd));
				// Every command gets a type 7 status reply carrying its command id, including ones
				// that failed.
				Command response2 = new Command(7, command.getId(), null);
				response2.setCmdId(command.getCmdId());
				response2.setStatus(status);
				response2.setInfo(info);
				responses.addElement(response2);
			}
			return responses;
		} // </method>
		
		/// <summary>
		/// Checks which of the items in the given list have a luid which is
		/// part of the supplied luids collection.
		/// </summary>
		private Hashtable  findItems(ContactList list, Hashtable luids) {
			Enumeration items = list.items();
			Hashtable itemsFound = new Hashtable();
			
			if (luids.isEmpty())
				return itemsFound;
			
			while (items.hasMoreElements()) {
				Contact item = (Contact) items.nextElement();
				System.String luid = item.getString(Contact.UID, 0);
				if (luids.containsKey(luid)) {
					itemsFound.put(luid, item);
				}
				
			}
			
			return itemsFound;
		} // </method>
		
		public virtual void  status_func(int status) {
			if (listener != null) {
				listener.onStatus(status, null);
			}
		}
		
		public virtual void  status_func(System.String message) {
			if (listener != null) {
				listener.onStatus(message);
			}
		}
		
		public virtual void  status_func(int status, System.Object[] data) {
			if (listener != null) {
				listener.onStatus(status, data);
			}
		}

		public static void  logTime(long start, System.String s) {
			log("TIME_MEASURE: " + s + " " + (javaNet.lang.System.currentTimeMillis() - start));
		}
		
		public static void  log(System.String s) {
			DebugHelper.log(512, LOGGING_NAME + s);
		}
		
		public virtual void  handleError(System.Exception e) {
			try {
				DebugHelper.logError(512, "[PIMSYNC] ERROR " + e.Message, e);
			}catch (System.Exception t) {
			}
		}
		
		public virtual System.String getState() {
			StringBuffer sb = new StringBuffer();
			sb.append(" sync=" + inSync + "\n");
			sb.append("url:" + this.baseURL);
			sb.append("\ntoken:" + YHttp.s_token);
			sb.append("\nyid:" + YHttp.s_yid);
			sb.append("\nimei:" + YHttp.getImei());
			Enumeration keys = inventory.keys();
			sb.append("\nitems:");
            while (keys.hasMoreElements()) {
				sb.append(keys.nextElement() + ",");
			}
			return sb.ToString();
		}

		private static int calculateCRC(byte[] bytes)
		{
			int crc = 0;
			if (bytes != null)
			{
				for (int i = 0, len = bytes.Length; i < len; i++)
				{
					// Sign-extended bytes are used as they are; the result only has to be
					// repeatable for identical input.
					crc = 31 * crc + bytes[i];
				}
			}
			return crc;
		}
		
		/// <summary>
		/// Copies the supported fields of source into destination (if given)
		/// and returns a checksum over the field values.
		/// </summary>
		public static int update_func(ContactList list, Contact source, Contact destination, bool cleanUp) {
			long start_t = javaNet.lang.System.currentTimeMillis();

			// With cleanUp, every supported changeable field of the destination is emptied first,
			// so a server update replaces values instead of appending to them. Index 0 is removed
			// each time because the remaining values shift down.
			if (cleanUp) {
				for (int i = 0; i < chgableFields.Length; ++i) {
					int field = chgableFields[i];
					if (list.isSupportedField(field)) {
						int cnt = destination.countValues(field);
						for (int j = 0; j < cnt; ++j) {
							try {
								destination.removeValue(field, 0);
							} catch (System.Exception jme) {
								DebugHelper.logError(512, jme);
							}
						}
					}
				}
			}
			
			Vector crcData = new Vector();
			
			for (int i = 0; i < chgableFields.Length; ++i) {
				int field = chgableFields[i];
				if (!list.isSupportedField(field) || field == Contact.UID || field == Contact.REVISION) {
					continue;
				}
				// When NAME is supported, FORMATTED_NAME is left out of both the copy and the
				// checksum, so a display name the device derives from NAME cannot cause a spurious
				// update.
				if (field == Contact.FORMATTED_NAME && list.isSupportedField(Contact.NAME)) {
					continue;
				}
				
				int dataType = list.getFieldDataType(field);
				int cnt = source.countValues(field);
				
				// One failing field is logged and skipped; the rest are still copied and hashed,
				// so the checksum then covers only the fields that were read.
				try {
					for (int j = 0; j < cnt; ++j) {
						
						if (dataType == PIMItem.STRING) {
							System.String value = source.getString(field, j);
							int attributes = source.getAttributes(field, j);
							
							if (field == Contact.TEL || field == Contact.EMAIL || field == Contact.URL) {
								// Bit 32 is masked out of the attributes before hashing, and bit
								// 128 is masked too when PIM_IgnorePrefForCRC is set, so those
								// bits alone never change the checksum.
								int msAttributes = attributes & ~32;
								if (PhoneConstants.PIM_IgnorePrefForCRC)
									msAttributes &= ~128;
								putValue(crcData, value, msAttributes);
							} else {
								putValue(crcData, value, 0);
							}
							
							if (destination != null) {
								destination.addString(field, attributes, value);
							}
						}else if (dataType == PIMItem.BOOLEAN) {
							putValue(crcData, new javaNet.lang.Boolean(source.getBoolean(field, j)), 0);
							if (destination != null) {
								destination.addBoolean(field, source.getAttributes(field, j), source.getBoolean(field, j));
							}
						}else if (dataType == PIMItem.BINARY) {
							byte[] value = source.getBinary(field, j);
							putValue(crcData, value, 0);
							if (destination != null) {
								destination.addBinary(field, source.getAttributes(field, j), value, 0, value.Length);
							}
						}else if (dataType == PIMItem.DATE) {
							putValue(crcData, new javaNet.lang.Long(source.getDate(field, j)), 0);
							if (destination != null) {
								destination.addDate(field, source.getAttributes(field, j), source.getDate(field, j));
							}
						}else if (dataType == PIMItem.INT) {
							putValue(crcData, new javaNet.lang.Integer(source.getInt(field, j)), 0);
							if (destination != null) {
								destination.addInt(field, source.getAttributes(field, j), source.getInt(field, j));
							}
						}else if (dataType == PIMItem.STRING_ARRAY) {
							System.String[] data = source.getStringArray(field, j);
							StringBuffer sb = new StringBuffer();
							for (int k = 0; k < data.Length; k++) {
								if (data[k] != null) {
									sb.append(data[k]);
								}
							}
							putValue(crcData, sb.ToString(), 0);
							// Only non-empty arrays are copied to the destination, but the joined
							// text, possibly empty, is always hashed.
							if (destination != null && data != null && data.Length > 0) {
								destination.addStringArray(field, source.getAttributes(field, j), data);
							}
						}
					}
				}catch (System.Exception jme) {
					DebugHelper.logError(512, jme);
				}
			}

			StringBuffer sbCrcData = new StringBuffer();
			Enumeration enu = crcData.elements();
			while (enu.hasMoreElements()) {
				sbCrcData.append(enu.nextElement());
			}
			DebugHelper.log(512, "Update: " + sbCrcData.ToString());
			// The checksum is a 31-multiplier rolling hash over the bytes of the sorted,
			// concatenated values, so it wraps silently on overflow; only equality with the stored
			// value matters, never its size.
			int value2 = calculateCRC(new javaNet.lang.String(sbCrcData.ToString()).getBytes());
			return value2;
		}

		/// <summary>
		/// Keeps crcData in descending ordinal order, so the checksum does not depend on the order
		/// in which the device returns field values. For example, values "b" then "a" and "a" then
		/// "b" both give the list ["b","a"].
		/// </summary>
		private static void putValue(Vector crcData, object obj, int attr) {
			// The attribute bits are appended to the value text, so a phone number whose type
			// changes counts as a change even when its digits do not.
			System.String sObj = obj.ToString();
			if (attr != 0)
				sObj = sObj + attr;
			if (obj != null) {
				bool ins = false;
				for (int i=0; i < crcData.size(); i++) {
					if (string.CompareOrdinal(sObj, ((System.String)crcData.elementAt(i))) >= 0) {
						crcData.insertElementAt(sObj, i);
						ins = true;
						break;
					}
				}
				if (!ins)
					crcData.addElement(sObj);
			}
		}
		// </method>
		
		/// <summary>
		/// Sends the specified command to the server with the given "more"
		/// flag. Waits for the response and returns it.
		/// </summary>
		public virtual ProtocolParser push(Command cmd, bool more) {
			Vector cmds = new Vector(1);
			cmds.addElement(cmd);
			return push(cmds, more);
		}
		
		/// <summary>
		/// Sends the specified commands to the server with the given "more"
		/// flag. Waits for the response and returns it parsed.
		/// </summary>
		/// <param name="commands">the commands to send.</param>
		/// <param name="more">the value of "more".</param>
		/// <returns>the response from server, or null for no response.
		/// </returns>
		/// <exception cref="PIMException">if problems happen.</exception>
		public virtual ProtocolParser push(Vector commands, bool more) {
			log("push  " + sequence + " " + commands);
			if (commands.isEmpty()) {
				status_func(Str.PIM_FETCH_RECENT_UPDATES);
			}else {
				Command cTemp = (Command) commands.elementAt(0);
				// The progress text is not shown for acknowledgement-only requests, which start
				// with command type 5, 7 or 8.
				if (cTemp.getCommandType() != 7 && cTemp.getCommandType() != 8 && cTemp.getCommandType() != 5) {
					status_func(Str.t[Str.PIM_STATUS_CHANGES_PHONE] + " " + (du + da + dd));
				}
			}
			long start_t = javaNet.lang.System.currentTimeMillis();
			ProtocolParser command = new ProtocolParser(commands);
			command.setSeq(this.sequence);
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			command.writeRequest(os);
			// The sequence number advances even if the send later fails, so a replayed request
			// keeps the number it was built with.
			sequence++;

			ProtocolParser response = push(os.toByteArray(), more);
			return response;
		} // </method>
		
		// Util methods
		
		/// <summary>
		/// Sends the given HTTP bytes and returns the parsed response.
		/// Handles HTTP and I/O errors.
		/// </summary>
		/// <param name="data">the data to send.</param>
		/// <returns>the data received in response.</returns>
		/// <exception cref="PIMException">if problems happen.</exception>
		private ProtocolParser push(byte[] data, bool more) {
			System.String u = url;
			if (more) {
				u += "&more=true";
			}
			// The request is stored before it is sent, so that after a crash or lost response the
			// next sync replays it. It is cleared only after the response has been parsed.
			pendingRequest = data;
			// This is a retry HTTP operation, so we must record it.
			commit();
			InputStream @in = null;
			try {
				http.apiType = "Contacts";
				@in = http.getInputStream(u, data);
				long czas = javaNet.lang.System.currentTimeMillis();
				ProtocolParser response = new ProtocolParser();
				
				try {
					response.parse(@in);
				} catch (System.SystemException e) {
					log("Error on parsing server response: " + e.ToString());
					throw e;
				}
				
				pendingRequest = null;
				commit();
				
				return response;
			}finally {
				if (@in != null) {
					try {
						@in.close();
					}catch (System.IO.IOException ix) {
					}
				}
			} // </finally>
		} // </method>
		
		public virtual void  provision(int type) {
			try {
				status_func(Str.PIM_PROVISION_DEVICE);
				DebugHelper.log(512, "provision");
				http.provision(type);
			}catch (YHttpException) {
			} 
		} // </method>
		
		// Private methods
		
		private void  logMem() {
			if (PhoneConstants.LogFreeMemory) {
				Runtime rt = Runtime.getRuntime();
				log("Memory: " + rt.freeMemory() + "/" + rt.totalMemory());
			}
		}


		public virtual bool onIdle(long time) {
			log("On idle");
			System.Threading.Monitor.Enter(lock_Renamed);
			try {
				// While a sync holds the lock flag, the idle scan is skipped so it cannot change
				// the shared change queues.
				if (locked) {
					log("Synchronization is locked, onIdle returns false...");
					return false;
				}
			} finally {
				System.Threading.Monitor.Exit(lock_Renamed);
			}
			if (!PhoneConstants.PIM_EXCLUDED && PimPanel.isSyncDisabled()) {
				log("Synchronization is disabled, onIdle returns false...");
				return false;
			}
			try {
				checkForChanges(time, null);
			}catch (System.Exception e) {
				log("onIdle: checkForChanges caused an error: " + e.ToString());
				return false;
			}

			// The method returns true while the scan is still unfinished (state not 2), and false
			// once it is done.
			bool completed = !(CHANGES_CHECK_STATE == 2);
			
			log("Check for changes return: " + completed);
			log("Contact sync idle, s_currentfocus=" + Component.s_currentFocus);
			
			displaySyncDialog();
			
			return completed;
		}

		private void displaySyncDialog() {
			if (!PhoneConstants.PIM_EXCLUDED && !RallaLin.pimDisabled && Component.s_currentFocus is NavigationBar3) {
				if (doDialog() && !PimPanel.laterFlag) {
					new PimPanel().showSyncQuestionDialog();
				} else if (YHttp.isLoggedIn() && !PimPanel.isSyncDisabled()
					&& !RallaLin.s_startedFirstTime && !inSync && !PimPanel.laterFlag) {
					new PimPanel().showInitialSyncDialog();
				}
			}
		}

		public virtual void  onHibernation(long time) {
			// Not used
		}
		
		public virtual void  onWakeup(long time) {
			// Not used
		}
		
		public virtual bool  onUpdate(long time) {
			return false; // Not used
		}
	} // </class>
} // </package>
