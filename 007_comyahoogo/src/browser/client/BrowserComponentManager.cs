namespace com.yahoo.go.browser.client {
		using YHttp = com.yahoo.go.net.YHttp;
		using com.yahoo.go.j2me.wbxml;
		using com.yahoo.go.app;
		using com.yahoo.go.browser.j2me.protocol;
		using AbstractManager = com.yahoo.go.app.protocol.AbstractManager;
		using YHttpException = com.yahoo.go.net.YHttpException;
		using com.yahoo.go.skinui;
		using PhoneConstants = com.yahoo.go.util.PhoneConstants;
		using StorageManager = com.yahoo.go.util.StorageManager;
		using ByteArrayInputStream = javaNet.io.ByteArrayInputStream;
		using ByteArrayOutputStream = javaNet.io.ByteArrayOutputStream;
		using DataInputStream = javaNet.io.DataInputStream;
		using DataOutputStream = javaNet.io.DataOutputStream;
		using InputStream = javaNet.io.InputStream;
		using OutputStream = javaNet.io.OutputStream;
		using JavaSystem = javaNet.lang.System;
		using Vector = javaNet.util.Vector;

	    /// <summary>
		/// This is the main class to handle the server comminucation.
		/// </summary>
		public class BrowserComponentManager : AbstractManager
		{
			/// <summary>
			/// The maximum number of jobs that can run on the Mobile Booster at any given time
			/// </summary>
			internal const int MBOOSTER_MAX_INSTANCES = 1;
			/// <summary>
			/// The version of the protocol this class supports.
			/// </summary>
			public const string PROTOCOL_VERSION = "1.6";
			/// <summary>
			/// The Client Special ID associated with RALLALIN! J2f
			/// </summary>
			public const string CLIENT_SPECIAL_ID = "YGOJ2FINAL";

			private const int METHOD_SENDREQUEST = 0;
			private const int BrowserPageSize = 5;
			private const int BrowserImageSize = 5;
			private const int BrowserImageQuality = 5;

			private static BrowserComponentManager m_Instance = null; //Singleton instance.
			private YHttp m_http;
			
			// the server data currently stored
			public static string LOCATION = null;
			private static readonly string MODEL = JavaSystem.getProperty("microedition.platform");
	        private DataList m_ServerData = null;
			private bool m_ServerDataChanged = false;

			// locks all internal data
			private object m_Sync = new object();

			// curr jobs queued. If more than zero, this is a request...not a response
			private int m_Jobs= 0;
			// the time of the last update of the components
			private int m_CurrUpdateTime = -1;
			// remember if RMS needs flushing
			private bool m_FlushRMS = false;

			// the registered listener
			private Vector m_Listener = null;

			// components managment
			private BrowserComponent m_StackComponent = null;
			// canceled components
			private Vector m_CanceledComponents = null;
			// the ones to be requested for this job
			private Vector m_CurrRequestComponents = null;
			// the ones to be requested after the current job finished
			private Vector m_WaitRequestComponents = null;
			// same for the submits
			private Vector m_CurrSubmitComponents = null;
			private Vector m_WaitSubmitComponents = null;

			// those components stored in the cache
			private Vector m_FileCacheNames = null;

			/// <summary>
			/// If TRUE an unsecure connection will always be used
			/// </summary>
			private bool m_UseNoSecureConnection = false;

			/// <summary>
			/// This shows, that we need to use a secure connection, but it is possible
			/// that it is not supported by the carrier and we may show an alternative URL
			/// </summary>
			private bool m_HttpsPossible = false;
		
			/// <summary>
			/// Constructor performs any action needed before the Singleton is used.
			/// </summary>
			public BrowserComponentManager() : base("browserpanel", "1.0.0") {
				// Type and Version are irrelevant here
				// responses are canceled through it's own mechanism
			}
		
			public virtual void allowUnsecureConnection()
			{
				m_UseNoSecureConnection = true;
			}
		
			//==================================================================
			// listener handling
			//==================================================================
			public virtual void addListener(BrowserPanel listener)
			{
				lock(m_Sync){
					if(m_Listener == null){
						// Listeners are kept in order and may be added twice; each added copy gets
						// its own callbacks.
						m_Listener = new Vector(4);
					}
					m_Listener.addElement(listener);
				}
			}
			public virtual void removeListener(BrowserPanel listener)
			{
				lock(m_Sync){
					if(m_Listener != null){
						m_Listener.removeElement(listener);
						// When the last view leaves, all state in memory is thrown away, the file
						// cache is cleared, and only the server data is kept for the next run.
						if(m_Listener.size() == 0){
							// reset everything
							m_StackComponent = null;
							m_CurrRequestComponents = null;
							m_WaitRequestComponents = null;
							m_CurrSubmitComponents = null;
							m_WaitSubmitComponents = null;
							m_Listener = null;
							
							// remove all cache entries from the RMS
							releaseFileCache();
							
							// save the server data to allow it to be reused at the next run
							// it is just for RMS faster loading capabilities
							saveServerData();
						}
					}
				}
			}
			private BrowserPanel[] getListenerSnapshot()
			{
				lock(m_Sync){
					if(m_Listener == null){
						return null;
					}
					BrowserPanel[] result = new BrowserPanel[m_Listener.size()];
					for(int i=0; i<result.Length; i++){
						result[i] = (BrowserPanel)m_Listener.elementAt(i);
					}
					return result;
				}
			}
			private void callListenerUpdate(BrowserComponent comp, BrowserComponent redirect)
			{
			    BrowserPanel[] listeners = getListenerSnapshot();
			    if (listeners != null) {
			        for (int i=0, n=listeners.Length; i<n; i++) {
			            listeners[i].updateComponent(comp, redirect);
			        }
			    }
			}
			private void callListenerError(BrowserComponent comp, string msg, string debugMsg,
						  bool bSecureConnectionUsed, bool bGoBackWithoutMessage)
			{
			    BrowserPanel[] listeners = getListenerSnapshot();
			    if (listeners != null) {
			        for (int i=0, n=listeners.Length; i<n; i++) {
			            listeners[i].errorComponent(comp, msg, debugMsg,
						   bSecureConnectionUsed, bGoBackWithoutMessage);
			        }
			    }
			}
			private void callListenerCancel(BrowserComponent comp)
			{
			    BrowserPanel[] listeners = getListenerSnapshot();
			    if (listeners != null) {
			        for (int i=0, n=listeners.Length; i<n; i++) {
			            listeners[i].cancelComponent(comp);
			        }
			    }
			}
			private void callListenerFinalLoad()
			{
			    BrowserPanel[] listeners = getListenerSnapshot();
			    if (listeners != null) {
			        for (int i=0, n=listeners.Length; i<n; i++) {
			            listeners[i].finalLoad();
			        }
			    }
			}
		
			//==================================================================
			// public control functions
			//==================================================================
			public virtual BrowserComponent requestComponent(object[] lastURI, string uri, bool bSecure)
			{
				BrowserComponent ret = null;
				lock(m_Sync){
					ret = getComponent(uri);
					if(ret == null){
						// try the caches
						ret = getFromCache(uri);
						if(ret != null){
							addComponent(ret);
						}
					}
					if(ret == null){
						// then, perform a real request from the server
						ret = new BrowserComponent(uri, bSecure);
						// The placeholder stays marked as requesting until a reply with the same
						// address arrives; updateComponent then clears the mark.
						ret.m_Requesting = true;
						if(lastURI != null){
							// The address of the page the request came from is kept so a reply can
							// replace that page's component as a redirect.
							ret.setFromURI((string) lastURI[0]);
						}
						addRequestComponent(ret);
						addComponent(ret);
					} else {
						// found something, check if we have to reload it
						if(ret.m_Requesting || ret.needReload(BrowserComponent.getCurrentTimeForReload())){
							addRequestComponent(ret);
						}
					}
					// Every successful request counts as one use and must be balanced by
					// releaseComponent, or the component stays in the list for good.
					ret.m_InUse++;
				}
				return ret;
			}
			
			public virtual BrowserComponent loadComponent(object[] lastURI, BrowserComponent actionComponent, LoadData loadData)
			{
			    // 0. take the load component and submit component from the loadData
			    LoadComponent loadComp = loadData.getLoadComponent();
			    LoadComponent submitComp = loadData.getFirstSubmitComponent();
			    BrowserComponent retComp = null;
			    BrowserComponent submit_target = null;
			    lock (m_Sync)
			    {
			        // 1. load load child with keeping current url and no back image
			        if (loadComp != null)
			        {
			            retComp = requestComponent(lastURI, loadComp.getURI(), loadComp.isSecure());
			        }
			        
			        // 2. Update submit children with the current value (this means that the ActionComponent
			        //    should be already updated
			        // 3. reload the submit child
			        if (submitComp != null) {
			            BrowserComponent root_add = actionComponent.getRootParent();
			            do {
			                // Each submit entry is looked up in the tree under the action
			                // component's root; entries with no match there are skipped quietly.
			                submit_target = root_add.findComponent(submitComp.getURI());
			                if (submit_target != null) {
			                    // and then, the subpage has to be requested, again while taking any existing URL, forget the
			                    // back image
			                    addSubmitComponent(submit_target);
			                }
			                submitComp = submitComp.m_Next;
			            } while (submitComp != null);
			        }
			    }
			    return retComp;
			}
			private void updateComponent(BrowserComponent component)
			{
			    string uri = component.getURI();
				if(uri != null && uri.Length > 0){
				    // try to insert the object into the tree
					BrowserComponent redirect = null;
					BrowserComponent curr = null;
					bool bUpdateGUI = false;
					lock(m_Sync){
						// The incoming component is copied into an existing entry with the same
						// address when there is one, so views holding that entry see the new
						// content without a new object.
						component.m_Requesting = false;
						// where are we in the tree
						curr = getComponent(uri);
						if(curr != null){
							// and update the entries, if there is such a component available
							curr.update(component);
							curr.m_Requesting = false;
							curr.setLastReload(m_CurrUpdateTime);
							bUpdateGUI = true;
						}
						else {
							// add the new component tree to the list
							component.setLastReload(m_CurrUpdateTime);
							addComponent(component);
						}
						
						// handle any redirects (fake redirects)
						string fromUri = component.getFromURI();
						// A reply that carries a from-address replaces the component it came from:
						// the old one leaves the list and the views are told about the new one as
						// a redirect.
						if(fromUri != null && fromUri.Length > 0){
							curr = getComponent(fromUri);
							if(curr != null){
								// get rid of the from-component and use the received component...
								curr.m_Requesting = false;
								// forget that the url has been taken over
								component.clearFromURI();
								removeComponent(curr);
								bUpdateGUI = true;
							
								redirect = component;
							}
						}
					}
					if(bUpdateGUI){
						// Listeners are called outside the lock, so a view reacting to the update
						// can call back into the manager without deadlock.
						callListenerUpdate(curr, redirect);
					}
				}
			
			}
		
			private void addComponent(BrowserComponent newComponent)
			{
				newComponent.m_Next = m_StackComponent;
				m_StackComponent = newComponent;
			}
			private void removeComponent(BrowserComponent component)
			{
				BrowserComponent prev = null;
				BrowserComponent curr = m_StackComponent;
				while(curr != null){
					if(curr == component){
						if(prev == null){
							m_StackComponent = curr.m_Next;
						}
						else {
							prev.m_Next = curr.m_Next;
						}
						curr.m_Next = null;
						return;
					}
					prev = curr;
					curr = curr.m_Next;
				}
			}
			private BrowserComponent getComponent(string uri)
			{
				BrowserComponent result = m_StackComponent;
				while(result != null){
					if(result.match(uri)){
						return result;
					}
					result = result.m_Next;
				}
				return null;
			}
		
			public virtual void acquireComponent(BrowserComponent component)
			{
				if(component != null){
					lock(m_Sync){
						component.m_InUse++;
					}
				}
			}
			public virtual void releaseComponent(BrowserComponent component)
			{
				if(component != null){
					lock(m_Sync){
						// The count never drops below zero; the last release decides whether the
						// component stays in the list.
						if(component.m_InUse <= 1){
							component.m_InUse = 0;
							
							// remove from the tree if necessary
							int flags = component.getFlags();
							// check for keep
							if((flags & 2) == 0){
								// not always a keeper...check for submit component which may be released on submit
								if((flags & 4) == 0 || component.m_Submit){
									if(!component.m_Requesting && (component.getFlags() & 1) != 0){
										// only store if requested right now
										storeInCache(component);
									}
									removeComponent(component);
								}
							}
						}
						else {
							component.m_InUse--;
						}
					}
				}
			}
		
		
			private void addToFileCacheNames(string name)
			{
				// a rather small set of entries will be added...therefore order(n)
				// is no problem
				if (m_FileCacheNames == null) {
				    m_FileCacheNames = new Vector(8);
	                m_FileCacheNames.addElement(name);
				}
				else{
				    if (!m_FileCacheNames.contains(name)) {
				        m_FileCacheNames.addElement(name);
				    }
				}
			}
			private void storeInCache(BrowserComponent comp)
			{
			    // Only components changed since they were read are written; an unchanged one
			    // leaves any stored copy as it was.
			    if(comp.m_Modified){
				    ByteArrayOutputStream storageBytes = null;
		            DataOutputStream storageStream = null;
				    try {
						storageBytes = new ByteArrayOutputStream(1024);
				        storageStream = new DataOutputStream(storageBytes);
				        BrowserComponent.writeComponent(storageStream, comp);
						storageStream.close();
						storageStream = null;
						storageBytes.close();
						byte [] data = storageBytes.toByteArray();
						storageBytes = null;
						string uri = comp.getURI();
						// Any storage failure is dropped, so the component is not cached and its
						// name is not recorded for later removal.
						StorageManager.storeCacheObject_NE(uri, data, 1);
						m_FlushRMS = true;
						addToFileCacheNames(uri);
			        }
					catch(System.Exception){
					    // to be ignored
					}finally{
			            if(storageStream != null){
			                try{storageStream.close();}catch(System.Exception){}
			            }
			            if(storageBytes != null){
			                try{storageBytes.close();}catch(System.Exception){}
			            }
			        }
			    }
			}
			private BrowserComponent getFromCache(string uri)
			{
			    ByteArrayInputStream inBytes = null;
			    DataInputStream inStream = null;
				BrowserComponent result = null;
				try {
		            byte [] data = (byte[])StorageManager.getCacheObject_NE(uri);
				    if(data != null){
				        inBytes = new ByteArrayInputStream(data);
    		            inStream = new DataInputStream(inBytes);
				        result = BrowserComponent.readComponent(inStream);
				    }else 
                     // We don't find anything in the storage.
                     if (m_FileCacheNames != null) {
                         // remove this entry from the cache table...it is wrong anyway
                         m_FileCacheNames.removeElement(uri);
                     }
				}
				catch (System.Exception) {
				    // to be ignored
				}
				finally {
				    if (inStream != null) {
				        try {inStream.close();}catch(System.Exception){}
				    }
				    if (inBytes != null) {
				        try {inBytes.close();}catch(System.Exception){}
				    }
				}
				return result;
			}
			
			private void releaseNoneUsedObjects()
			{
				BrowserComponent prev = null;
				BrowserComponent curr = m_StackComponent;
				while(curr != null){
					int flags = curr.getFlags();
					// Only components no view uses and that are not loading are dropped, with the
					// same flag rules as releaseComponent.
					if(!curr.m_Requesting && curr.m_InUse == 0){
						// only remove non-stale components
						if((flags & 4) == 0 || curr.m_Submit){
							// remove the object
							BrowserComponent tmp = curr.m_Next;
							if(!curr.m_Requesting && (flags & 1) != 0){
								// only store if requested right now
								storeInCache(curr);
							}
							if(prev == null){
								m_StackComponent = tmp;
							}
							else {
								prev.m_Next = tmp;
							}
							curr.m_Next = null;
							curr = tmp;
							continue;
						}
					}
					prev = curr;
					curr = curr.m_Next;
				}
			}
			public virtual void releaseMemoryCache()
			{
				// memory cache is cleared by removeListener anyway
			}
			private void releaseFileCache()
			{
				// reset the RMS store if we have stored something into the file system
				if(m_FileCacheNames != null){
					for(int i=0, n=m_FileCacheNames.size(); i<n; i++){
						try {
							string name = (string)m_FileCacheNames.elementAt(i);
							StorageManager.deleteCacheObject_NE(name);
							m_FlushRMS = true;
						}catch(System.Exception){
							// to be ignored
						}
					}
					m_FileCacheNames = null;
					flushRMS();
				}
			}
			public virtual void flushRMS()
			{
				if(m_FlushRMS){
					try {
						StorageManager.flush();
					}catch(System.Exception){
						// to be ignored
					}
					m_FlushRMS = false;
				}
			}
			private void loadServerData()
			{
			    ByteArrayInputStream inBytes = null;
			    DataInputStream inStream = null;
			    try {
		            // The server data is read from protected slot 35, the same slot saveServerData
		            // writes; a read failure leaves the last value and keeps the changed flag as
		            // it was.
		            byte[] data = (byte[])StorageManager.getProtectedObject_NE(35);
				    if(data != null){
				        inBytes = new ByteArrayInputStream(data);
    		            inStream = new DataInputStream(inBytes);
    		            m_ServerData = DataList.readDataListNull(inStream);
				    }else{
				        m_ServerData = null;
				    }
	                m_ServerDataChanged = false;
                } catch(System.Exception){
                    // just ignore the entry and work without the server data
                }
                finally{
		            if(inStream != null){
				        try{inStream.close();}catch(System.Exception){}
				    }
				    if(inBytes != null){
				        try{inBytes.close();}catch(System.Exception){}
				    }
				}
			}
			private void saveServerData()
			{
			    if(m_ServerDataChanged){
				    ByteArrayOutputStream outBytes = null;
		            DataOutputStream outStream = null;
				    try {
				        // Null server data removes the stored slot instead of writing an empty
				        // record.
				        if(m_ServerData == null){
				            StorageManager.deleteProtectedObject_NE(35);
				        }else{
				            outBytes = new ByteArrayOutputStream(1024);
				            outStream = new DataOutputStream(outBytes);
						    DataList.writeDataListNull(outStream, m_ServerData);
						    outStream.close();
						    outStream = null;
						    outBytes.close();
						    byte [] inData = outBytes.toByteArray();
						    outBytes = null;
				            StorageManager.storeProtectedObject_NE(35, inData);
						    m_FlushRMS = true;
					    }
					    // The flag is cleared only after a successful store or delete, so a failed
					    // save is tried again the next time.
					    m_ServerDataChanged = false;
				    }
				    catch(System.Exception){
				        // to be ignored
		            }finally{
		                if(outStream != null){
				            try{outStream.close();}catch(System.Exception){}
				        }
				        if(outBytes != null){
				            try{outBytes.close();}catch(System.Exception){}
				        }
				    }
				}
			}
			
			//==================================================================
			// server requests/responses
			//==================================================================

			public static BrowserComponentManager getInstance(){
				// Locking on the type makes sure only one instance is created and loads its saved
				// server data once.
				lock(typeof(BrowserComponentManager)){
					if(m_Instance == null){
						m_Instance = new BrowserComponentManager();
				        m_Instance.loadServerData();
					}
					return m_Instance;
				}
			}

			private void addRequestComponent(BrowserComponent comp)
			{
				// Queuing a component again clears an earlier cancel so the new request is not
				// reported as canceled.
				comp.m_Canceled= false;
				// While a job is running, new components wait for the next round so the request
				// being sent is not changed; contains keeps each component in a queue only once.
				if(m_Jobs > 0){
					if(m_WaitRequestComponents == null){
						m_WaitRequestComponents = new Vector(8);
						m_WaitRequestComponents.addElement(comp);
					}
					else {
						if(!m_WaitRequestComponents.contains(comp)){
							m_WaitRequestComponents.addElement(comp);
						}
					}
				}
				else {
					if(m_CurrRequestComponents == null){
						m_CurrRequestComponents = new Vector(8);
						m_CurrRequestComponents.addElement(comp);
					}
					else {
						if(!m_CurrRequestComponents.contains(comp)){
							m_CurrRequestComponents.addElement(comp);
						}
					}
				}
			}
			private void addSubmitComponent(BrowserComponent comp)
			{
				if(m_Jobs > 0){
					if(m_WaitSubmitComponents == null){
						m_WaitSubmitComponents = new Vector(8);
						m_WaitSubmitComponents.addElement(comp);
					}
					else {
						if(!m_WaitSubmitComponents.contains(comp)){
							m_WaitSubmitComponents.addElement(comp);
						}
					}
				}
				else {
					if(m_CurrSubmitComponents == null){
						m_CurrSubmitComponents = new Vector(8);
						m_CurrSubmitComponents.addElement(comp);
					}
					else {
						if(!m_CurrSubmitComponents.contains(comp)){
							m_CurrSubmitComponents.addElement(comp);
						}
					}
				}
			}
		
			/// <summary>
			/// Start the request, once a set of components has been setup
			/// </summary>
			public virtual void startRequest()
			{
				lock(m_Sync){
					if(m_Jobs <= 0){
						if(m_CurrRequestComponents != null || m_CurrSubmitComponents != null){
							startJob();
						}
					}
				}
			}
			/// <summary>
			/// Cancel all requests
			/// </summary>
			/// <returns> true if there are no other requests to cancel </returns>
			public virtual bool cancel(BrowserComponent component)
			{
				bool ret;
				lock(m_Sync){
					// remove from the waiting queues first
					if(m_CurrRequestComponents != null){
						m_CurrRequestComponents.removeElement(component);
						if(m_CurrRequestComponents.size() == 0){
							m_CurrRequestComponents = null;
						}
					}
					if(m_WaitRequestComponents != null){
						m_WaitRequestComponents.removeElement(component);
						if(m_WaitRequestComponents.size() == 0){
							m_WaitRequestComponents = null;
						}
					}
					// While a job runs, the component may already be in the outgoing request, so
					// it is flagged and remembered; sendServerRequest then reports the cancel once
					// the round ends.
					if(m_Jobs > 0){
						if(component != null){
							component.m_Canceled = true;
							if(m_CanceledComponents == null){
								m_CanceledComponents = new Vector(4);
								m_CanceledComponents.addElement(component);
							}
							else {
								if(!m_CanceledComponents.contains(component)){
									m_CanceledComponents.addElement(component);
								}
							}
						}
						// Only when no request is left and this is the only running job is the
						// connection cut, so the sending thread can end; an open submit keeps the
						// connection alive.
						if(m_CurrRequestComponents == null && m_CurrSubmitComponents == null && m_Jobs == 1 && m_http != null){
							// this is the last request, and no other components are requested
							// so, we can make sure that the connection is blocked and the
							// surrounding thread can get cancelled
							m_http.cancelLastRequest(false);
						}
					}
					// True when no job is running, or when no submit is queued now or waiting for
					// the next round.
					ret = m_Jobs <= 0 || m_CurrSubmitComponents == null && m_WaitSubmitComponents == null;
				}
				return ret;
			}
			private void writeDeviceDataWBXML(WbxmlSerializer writer)
			{
				writer.startTag(1);
				
				string ua = "Go";
				// The left side of the user agent is fixed here, so this branch does not run.
				if (ua == null) {
					ua = "";
				}
				// We add identification for the client
				ua += ";" + CLIENT_SPECIAL_ID;
				DataItem.writeTextTag(writer, 33, ua);

				// the client version
				DataItem.writeTextTag(writer, 34, RallaLin.s_midlet_version);
			
				DataItem.writeTextTag(writer, 36, RallaLin.s_brand);

				// we add model information
				string sDevInfo = ";;";
				
				if (MODEL != null) {
					sDevInfo += MODEL;
				}
				DataItem.writeTextTag(writer, 37, sDevInfo);
			    string tmp = null;
		        // We add capabilities: page size, image size and image quality,
				// followed by the navigation, orientation and video support
				tmp = "" + BrowserPageSize + ';' + BrowserImageSize + ';' + BrowserImageQuality + ';';
				if (PhoneConstants.TwoWayNavigation){
					tmp += '2';
				}
				if (PhoneConstants.SupportsPortraitAndLandscape){
					tmp += 'L';
				}
				if (PhoneConstants.INCLUDE_ExternalVideo){
					tmp += 'V';
				}
				tmp += ';';
				DataItem.writeTextTag(writer, 45, tmp);
				DataItem.writeTextTag(writer, 38, RallaLin.s_rallalin_intl);
				
				// locales - language#country;language-in-java-locale;rallalin-themes/special/intl

				//write Current Language
				string sLocLang = RallaLin.s_language;
				if(sLocLang != null) {
				    if (RallaLin.s_language_country != null && RallaLin.s_language_country.Length > 0) {
				        sLocLang += "-";
				        sLocLang += RallaLin.s_language_country;
				    }
				    sLocLang += ';';
				} else {
				    sLocLang = ";";
				}
				
				//write Java Locale (mainly for date and time)
				string sJavaLocale = JavaSystem.getProperty("microedition.locale");
				if(sJavaLocale != null) {
				    sLocLang += sJavaLocale;
				}
				
				//write Yahoo BCP Mapping
				string sYBCP = RallaLin.s_rallalin_intl;
				if(sYBCP != null) {
				    sLocLang = sLocLang + ';' + sYBCP;
				}
				
				DataItem.writeTextTag(writer, 40, sLocLang);
				// ends of local setting
				
				// Location as received from the server
				DataItem.writeTextTag(writer, 39, LOCATION);

				// We add the display size and the number of colors
				DataItem.writeIntTag(writer, 41, ResolutionSkinData.Display_Width);
				DataItem.writeIntTag(writer, 42, ResolutionSkinData.Display_Height);
				DataItem.writeIntTag(writer, 44, RallaLin.s_numColors);

				writer.endTag();
				// Server data from the last reply goes back with every request.
				DataList.writeWBXML(writer, 2, m_ServerData);
			}
			
			private BrowserComponent parseComponent(WbxmlParser reader, BrowserComponent parentComponent)
			{
				int depth = 1;
				int currentTag = 16;
				
				// starting a new component
				BrowserComponent result = new BrowserComponent();
			
				while(true){
					// Depth counts the component's own tag plus every open tag that parseStartTag
					// accepts; the lists and data blocks handled here use up their own end tags,
					// so they do not change it.
					int nextType = reader.next();
			
					if(nextType == WbxmlParser.START_TAG){
						currentTag = reader.getName();
						if(currentTag == 3){
						    parseComponentList(reader, result);
						}else if(currentTag == 28){
						    result.setValueData(DataList.readWBXMLDataList(reader, currentTag));
						}else if(currentTag == 29){
						    result.setComponentData(DataList.readWBXMLDataList(reader, currentTag));
						}else if(currentTag == 2){
						    result.setServerData(DataList.readWBXMLDataList(reader, currentTag));
						}else if(currentTag == 30){
						    result.setActionData(DataList.readWBXMLDataList(reader, currentTag));
						}else if(result.parseStartTag(currentTag)){
						    depth++;
						} else {
						    reader.skipCurrentTag();
						}
					} else if(nextType == WbxmlParser.TEXT){
					    result.parseText(currentTag, reader.getText());
					} else if(nextType == 64){
					    result.parseBinary(currentTag, reader.getBytes());
					} else if(nextType == WbxmlParser.END_TAG){
						// After an end tag, later text has no tag to belong to until the next
						// start tag.
						currentTag = -1;
						depth--;
						if(depth == 0){
							break;
						}
					} else if(nextType == WbxmlParser.END_DOCUMENT){
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
				
				// Children are attached to their parent; only top-level components go into the
				// list and reach the views.
				if(parentComponent != null){
				    parentComponent.addChild(result);
				}else{
				    updateComponent(result);
				}
			
				return result;
			}
			
			private void parseComponentList(WbxmlParser reader, BrowserComponent parentComponent)
			{
				int depth = 1;
				int currentTag = 3;
			
				while(true){
					int nextType = reader.next();
			
					if(nextType == WbxmlParser.START_TAG){
						currentTag = reader.getName();
						if(currentTag == 16){
						    parseComponent(reader, parentComponent);
						} else {
						    reader.skipCurrentTag();
						}
					} else if(nextType == WbxmlParser.END_TAG){
						depth--;
						if(depth == 0){
							break;
						}
					} else if(nextType == WbxmlParser.END_DOCUMENT){
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
			}

			private void parseServerDeviceData(WbxmlParser reader)
			{
				int depth = 1;
				int currentTag = 2;
				string sNewLocation = null;
				while(true){
					int nextType = reader.next();
					if(nextType == WbxmlParser.START_TAG){
						currentTag = reader.getName();
						if(currentTag == 39){
						    depth++;
						} else {
						    reader.skipCurrentTag();
						}
					} else if(nextType == WbxmlParser.TEXT){
						string sText = reader.getText();
						int WBXMLTAG = currentTag;
						if(WBXMLTAG == 39){
						    sNewLocation = DataItem.parseString(sNewLocation, sText);
						}
					} else if(nextType == WbxmlParser.END_TAG){
						depth--;
						if(depth == 0){
							break;
						}
					} else if(nextType == WbxmlParser.END_DOCUMENT){
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
			    //set the mobile location
			    lock(m_Sync){
				    // The stored location changes only when the reply sent one, so a reply without
				    // it keeps the old value.
				    if(sNewLocation != null){
				        LOCATION = sNewLocation;
				    }
			    }
			}
			private void parseRequest(WbxmlParser reader, InputStream stream)
			{
				int depth = 0;
				int currentTag = -1;
			
				DataItem.startReading(reader,stream);
				while(true){
					int nextType = reader.next();
			
					if(nextType == WbxmlParser.START_TAG){
						currentTag = reader.getName();
						if(currentTag == 3){
						    parseComponentList(reader, null);
						} else if(currentTag == 1){
						    parseServerDeviceData(reader);
						} else if(currentTag == 2){
							// New server data from the reply replaces the old and is marked for
							// saving when the last view leaves.
							m_ServerData = DataList.readWBXMLDataList(reader, currentTag);
							// server data changed...RMS has to be remembered, too
							m_ServerDataChanged = true;
						} else if(currentTag == 0){
						    depth++;
						} else {
						    reader.skipCurrentTag();
						}
					} else if(nextType == WbxmlParser.END_TAG){
						depth--;
						if(depth == 0){
							break;
						}
					} else if(nextType == WbxmlParser.END_DOCUMENT){
						// A reply that ends without closing its root tag is still accepted here,
						// unlike the nested parsers, which throw.
						break;
					}
				}
				DataItem.endReading(reader);
			}
		
			private bool writeRequestComponents(WbxmlSerializer writer, Vector compList)
		    {
				bool bSecure = false;
				if (compList != null && compList.size() > 0) {
					writer.startTag(3);
					for (int i=0, n=compList.size(); i<n; i++) {
						BrowserComponent component = (BrowserComponent)compList.elementAt(i);
				        if(component.isSecure()){
				            bSecure = true;
				        }
						component.writeWBXMLRequest(writer);
					}
					writer.endTag();
				}
				return bSecure;
			}
			private bool writeSubmitComponents(WbxmlSerializer writer, Vector compList)
		    {
				bool bSecure = false;
				if (compList != null && compList.size() > 0) {
					writer.startTag(4);
					for (int i=0, n=compList.size(); i<n; i++) {
						BrowserComponent component = (BrowserComponent)compList.elementAt(i);
				        if(component.isSecure()){
				            bSecure = true;
				        }
						component.writeWBXMLRequest(writer);
					}
					writer.endTag();
				}
				return bSecure;
			}
		
			// preform the request
			private void sendServerRequest(){
			    bool bAgain;
			    do {
			        bAgain = false;
			        
					// all working data for the request
					bool bGoBackWithoutMessage = false;
					string sURLfault = null;
					string sInternalError = null;//record the possible server failure, debug only
					bool bSecure = false;
					// a secure connection failed before https was confirmed on this carrier
					bool bSecureFailed = false;
					InputStream inputStream = null;
					ByteArrayOutputStream outStream = null;
					byte[] writeBuffer = null;
					try {
						writeBuffer = null;
						lock (m_Sync) {
							// Counting the job before building the request makes every
							// addRequestComponent or addSubmitComponent call during the network
							// round go to the waiting queues instead of the list being sent.
							m_Jobs++;
							if ((m_CurrRequestComponents != null && m_CurrRequestComponents.size() > 0)
									|| (m_CurrSubmitComponents != null && m_CurrSubmitComponents.size() > 0)) {
								// free all unused components
								releaseNoneUsedObjects();

								// write the request
								WbxmlSerializer writer = new WbxmlSerializer();
								outStream = new ByteArrayOutputStream(2048);
							    
								DataItem.startWriting(writer, outStream);
								// Send Device Information (Caps, UserAgent, preferences)
								writeDeviceDataWBXML(writer);
								// Write the Request Components
								bool bRequestSecure = writeRequestComponents(writer, m_CurrRequestComponents);
								// Write the Submit Components
								bool bSubmitSecure = writeSubmitComponents(writer, m_CurrSubmitComponents);
								bSecure = bRequestSecure || bSubmitSecure;
								DataItem.endWriting(writer);
								writer = null;
							    
								outStream.close();
								writeBuffer = outStream.toByteArray();
								outStream = null;
								// allowUnsecureConnection overrides the secure wish of every
								// component in the request.
								if(m_UseNoSecureConnection){
									bSecure = false;
								}
								if(m_http == null){
									m_http = new YHttp();
								}
							}
						}
						
						// A null buffer means both current queues were empty when the lock was
						// taken, so no connection is opened; the finish block still runs and hands
						// any waiting work to a new pass.
						if(writeBuffer != null){
							//let Client connect Browser this time.
							string sURI = m_http.getBrowserURL(bSecure);
							// A secure request that ends up with a non-https address is treated as
							// a failure instead of being sent in the clear.
							if (bSecure && !sURI.StartsWith("https://")) {
								// the URI could be changed from "https://" to "http://"
								throw new YHttpException(-1,Str.t[543]);
							}
    
							m_http.apiType = "InlineBrowser";
							inputStream = m_http.getBrowserInputStream(sURI, writeBuffer);
							if (inputStream == null) {
								throw new YHttpException(-1, "No Connection");
							}
							writeBuffer = null;
							//once we get the response, it is sure that we can use the Https protocol
							if (bSecure) {
								m_HttpsPossible = true;
							}
							
							// Every component parsed from this reply is stamped with this one
							// time, which is taken before parsing starts.
							m_CurrUpdateTime = BrowserComponent.getCurrentTimeForReload();

							// ok, let's parse the result
							WbxmlParser reader = new WbxmlParser();
							parseRequest(reader, inputStream);
						}
					}
					// catch the necessary error cases
					catch(YHttpException e) {
						sInternalError = e.Message;
						// Code 1003 sets no message, so components still requesting receive an
						// error callback with a null message and the views keep the old page.
						if (e.getRespCode() == 1003) {
							// all ok....keep the old page there
						} else if(e.getRespCode() == 1009) {
							// keep everything and don't show any message
							bGoBackWithoutMessage = true;
						} else if(e.getRespCode() == 1010) {
							sURLfault = Str.t[52];
							sInternalError = null;
						} else if(e.getRespCode() == 1011) {
							sURLfault = Str.t[51];
							sInternalError = null;
						} else if(e.getRespCode() == 501) {
							sURLfault = Str.t[544];
						} else {
							// A secure failure is flagged only while https has never worked; once
							// one secure reply has arrived, later failures are reported as
							// ordinary errors.
							bSecureFailed = bSecure && !m_HttpsPossible;
						}
					}catch(System.OutOfMemoryException) {
						// handle out of memory....hm...too bad. Perhaps we are able
						// to save some because of the release function
						sURLfault = Str.t[96];
						// try to handle private memory only
						releaseMemoryCache();
					}catch(System.Exception e) {
						bSecureFailed = bSecure && !m_HttpsPossible;
						sInternalError = e.Message;
					} finally {
						if(outStream != null){
							try{outStream.close();}catch(System.Exception){}
						}
						if(inputStream != null){
							try{inputStream.close();}catch(System.Exception){}
						}
					}
					
					// calculate the affected components
					Vector toCancel = null;
					Vector toErr = null;
					Vector toUpd = null;
					// The job counter drops and the waiting queues become the current ones under
					// one lock, so a component queued during the send is never lost: it either
					// went out in this round or starts the next loop pass.
					lock (m_Sync) {
						m_Jobs--;
						// save the components affected
						toCancel = m_CanceledComponents;
						m_CanceledComponents = null;
						toErr = m_CurrRequestComponents;
						m_CurrRequestComponents = m_WaitRequestComponents;
						m_WaitRequestComponents = null;
						toUpd = m_CurrSubmitComponents;
						m_CurrSubmitComponents = m_WaitSubmitComponents;
						m_WaitSubmitComponents = null;
						// figure out, wether we have to make another run
						bAgain = m_CurrRequestComponents != null || m_CurrSubmitComponents != null;
					}
					
					// first callbacks
					bool bError = false;
					// Components left in the sent request list are the ones the reply did not
					// cover: canceled ones get a cancel callback, and any still marked requesting
					// get the error; either case sets bError.
					if(toErr != null){
						for(int i=0, n=toErr.size(); i<n; i++){
						    BrowserComponent comp = (BrowserComponent) toErr.elementAt(i);
						    if(comp.m_Canceled){
						        callListenerCancel(comp);
						        comp.m_Canceled = false;
						        bError = true;
						    }else if(comp.m_Requesting){
								callListenerError(comp, sURLfault, sInternalError, bSecureFailed, bGoBackWithoutMessage);
								bError = true;
							}
						}
						callListenerFinalLoad();
						toErr = null;
					}
					if(toCancel != null){
						for(int i=0, n=toCancel.size(); i<n; i++){
						    BrowserComponent comp = (BrowserComponent) toCancel.elementAt(i);
						    if(comp.m_Canceled){
						        callListenerCancel(comp);
						        comp.m_Canceled = false;
						        bError = true;
						    }
						}
						toCancel = null;
					}
					// mark the submitted components, if nothing failed
					if(!bError && toUpd != null){
						for(int i=0, n=toUpd.size(); i<n; i++){
							BrowserComponent comp = (BrowserComponent)toUpd.elementAt(i);
							comp.m_Submit = true;
						}
						toUpd = null;
					}
				}while(bAgain);
			}
			private void startJob()
			{
				// The job cannot be canceled through the ticket; cancels go through cancel() and
				// the component flags.
				addNonCancelableJob(this, Ticket.getTicket(1), 0, null);
			}
		
			// implementation of the abstract methods
			public override byte[] addServiceRequest(Ticket job)
			{
				// implementation is useless as long as there is no request
				// type associated with the browser class
				return null;
			}
			public override void processServiceResponse(Ticket job, string version, InputStream response)
			{
				// implementation is useless as long as there is no request
				// type associated with the browser class
			}
			public override void processJob(Ticket ticket, YHttp http , WbxmlSerializer serializer , WbxmlParser parser, int job, object[] params_Renamed)
			{
				sendServerRequest();
			}
			public override void startQuery(int type, WbxmlSerializer serializer)
			{
			}
			public override void startCommand(int type, WbxmlSerializer serializer)
			{
			}
		
			public override void stateChanged(Ticket ticket, int status)
			{
				// The ticket is returned when its state changes; the work itself is done in
				// processJob.
				returnTicket(ticket, 0, null);
			}
		}		
}
