/*
 * Fetches per-contact activity updates from a server as WBXML, parses them into per-UID vectors of
 * value arrays, and writes them into address book entry fields as flag bytes and text.
 * __addServiceRequestGetABVitality builds the request, either for everything since a stored server
 * timestamp or, when a Vector of prefixed IDs is passed, for those contacts from thirty days back.
 * __processServiceResponseGetABVitality parses the reply with parseVitality, applies it through
 * storeVitalityFlags and setVitality, then either persists the new server timestamp or restores
 * the previous one. Static state shared by these paths is lastABVitalityTimestamp and
 * sourceMapping, a persisted list of source strings whose positions encode each flag byte.
 * getVitalitySynchronous blocks on the instance monitor until ticketReturned pulses it.
 */
using System;

namespace com.yahoo.go.app
{
	
	using AbstractManager = com.yahoo.go.app.protocol.AbstractManager;
	using WbxmlParser = com.yahoo.go.j2me.wbxml.WbxmlParser;
	using WbxmlSerializer = com.yahoo.go.j2me.wbxml.WbxmlSerializer;
	using YHttp = com.yahoo.go.net.YHttp;
	using AddressbookStorage = com.yahoo.go.pim.AddressbookStorage;
	using UID = com.yahoo.go.pim.UID;
	using VirtualListComponent = com.yahoo.go.skinui.VirtualListComponent;
	using StorageManager = com.yahoo.go.util.StorageManager;
	using Util = com.yahoo.go.util.Util;
	using ByteArrayOutputStream = javaNet.io.ByteArrayOutputStream;
	using InputStream = javaNet.io.InputStream;
	using Hashtable = javaNet.util.Hashtable;
	using Integer = javaNet.lang.Integer;
	using Long = javaNet.lang.Long;
	using String = System.String;
	using StringBuffer = javaNet.lang.StringBuffer;
	using Vector = javaNet.util.Vector;

	/// <summary>
	/// Singleton manager; it is also its own ticket listener so that getVitalitySynchronous can
	/// wait for its own job.
	/// </summary>
	public class VitalityManager:AbstractManager, ITicketListener
	{
		/// <summary>
		/// Layout of the Object[] built for each alert by parseAlerts; ALERTS_ARRAY_LENGTH must
		/// cover the largest index below.
		/// </summary>
		public const int ALERTS_ARRAY_LENGTH = 4;
		public const int ALERT_IDX_ID = 0; // ID
		public const int ALERT_IDX_TIMESTAMP = 1; // TIMESTAMP
		public const int ALERT_IDX_TYPE = 2; // TYPE
		public const int ALERT_IDX_SENDER = 3; // SENDER
		public const int YALERT_TYPE_CONTACT_1WAY_ADD = 1;
		public const int YALERT_TYPE_CONTACT_2WAY_ADD = 2;
		public const int YALERT_TYPE_CONTACT_FOUND = 3;

		private static VitalityManager instance = null;
		private const int METHOD_GET_AB_VITALITY = 0;
		/// <summary>
		/// Layout of the Object[] built for each activity entry by parseVitality and read back by
		/// setVitality: type (Integer), timestamp in seconds (string), class, description and
		/// property (the source string).
		/// </summary>
		private const int VITALITY_ARRAY_LENGTH = 5;
		private const int VITALITY_TYPE_INDEX = 0;
		private const int VITALITY_TIMESTAMP_INDEX = 1;
		private const int VITALITY_CLASS_INDEX = 2;
		private const int VITALITY_DESCRIPTION_INDEX = 3;
		private const int VITALITY_PROPERTY_INDEX = 4;
		/// <summary>
		/// Server cursor in seconds, held as a string. parseVitality overwrites it, the response
		/// handler persists or restores it, and the request builder falls back to storage and then
		/// to thirty days ago when it is null.
		/// </summary>
		private static string lastABVitalityTimestamp = null;
		/// <summary>
		/// Computed once at class load: 30*24*60*60*1000 = 2,592,000,000 ms before start-up. The
		/// trailing L keeps the last multiply in long arithmetic.
		/// </summary>
		private static long INITIAL_VITALITY_FROM = javaNet.lang.System.currentTimeMillis() - 30 * 24 * 60 * 60 * 1000L;
		/// <summary>
		/// Source strings in first-seen order. A flag byte stores index+1 for text updates and
		/// index+21 for other types, so entries must only be appended, never reordered.
		/// </summary>
		private static Vector sourceMapping;
		private static Vector recentAlerts = null;
		private static object alertsMutex = new object();
		
		/// <summary>
		/// Locking on the type object ensures that concurrent first calls create only one instance.
		/// </summary>
		public static VitalityManager getInstance()
		{
		    lock(typeof(VitalityManager))
			{
				if (instance == null)
				{
                    instance = new VitalityManager(APPTYPE_VITALITY, "1.0.0");
				}
				return instance;
			}
		}
		
		private VitalityManager(String appType, String apiVer):base(appType, apiVer)
		{
		}
		
		public static void  clearAllVitality(UID uid)
		{
		}

        public override byte[] addServiceRequest(Ticket job)
		{
			return null;
		}
		
		public override void  processServiceResponse(Ticket job, System.String version, InputStream response)
		{
			return ;
		}
		
		public override void  processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, System.Object[] params_Renamed)
		{
		}
		
		
		/// <summary>
		/// Returns the shared static vector itself, which may be null.
		/// </summary>
		public virtual Vector getAlreadyFetchedAlerts()
		{
		    return recentAlerts;
		}
		
		/// <summary>
		/// Feeds hand-built entries for two fixed IDs through the same storeVitalityFlags path that
		/// a server response takes. Type 1 mixes a 3084 entry (status text), a 3082 entry (text
		/// update) and a 3086 entry (other type). Type 2 sends a 3082 entry with an empty
		/// description, which clears the stored text. Any other value stores nothing, but the list
		/// is still marked dirty.
		/// </summary>
		public virtual void  testVitality(int testType)
		{
		    Hashtable allVitality = new Hashtable();
		    
		    String yid = "sampleuser8";
		    String yid1 = "sampleuser9";
		    UID uid = UID.fromYID(yid);
		    UID uid1 = UID.fromYID(yid1);
		    
		    
		    Vector v = new Vector();
		    Vector v1 = new Vector();
		    
		    
		    
		    // Each array follows the VITALITY_* index layout, with the timestamp given in seconds.
		    Object[] v1_set0 = new Object[]{new Integer(3086), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000), null, "Photo uploaded on Twitter", "twitter"};
		    Object[] v_set0 = new Object[]{new Integer(3082), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000 - 15), null, "new status facebook", "facebook"};
		    Object[] v_set1 = new Object[]{new Integer(3082), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000 - 30), null, "new status myspace", "myspace"};
		    Object[] v_set2 = new Object[]{new Integer(3082), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000 - 40), null, "new status facebook4", "facebook"};
		    Object[] v_set3 = new Object[]{new Integer(3082), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000), null, "", "facebook"};
		    Object[] v1_set2 = new Object[]{new Integer(3084), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000 - 1), null, "59.20;18.50;Stockholm", "dopplr"};
		    Object[] v1_set3 = new Object[]{new Integer(3086), System.Convert.ToString(javaNet.lang.System.currentTimeMillis() / 1000 - 1), null, "Uploaded on flickr", VitalityManager.APPTYPE_FLICKR};
		    
		    if (testType == 1)
		    {
		        v.addElement(v1_set2);
		        v.addElement(v_set2);
		        v1.addElement(v1_set3);
		        allVitality.put(uid, v);
		        allVitality.put(uid1, v1);
		    }
		    else if (testType == 2)
		    {
		        v.addElement(v_set3);
		        v1.addElement(v_set1);
		        allVitality.put(uid, v);
		        allVitality.put(uid1, v1);
		    }
		    
		    
		    storeVitalityFlags(allVitality);
            
			VirtualListComponent.markDirty();
		}
		
		public virtual void  getVitality(Ticket t, Vector v)
		{
			// Bit 1024 is cleared so that the job is queued with that flag off, whatever the
			// caller had set.
			t.flags &= ~ 1024;
		    try
		    {
		        // Passing v selects the per-contact request. Any exception from queueing is caught
		        // here and not reported.
		        AbstractManager.addNonCancelableJob(this, t, METHOD_GET_AB_VITALITY, new System.Object[]{v});
		    }
			catch (System.Exception e)
			{
			}
		}
		
		/// <summary>
		/// Derived from the value fixed at class load, so it stays thirty days before start-up
		/// rather than moving with the clock.
		/// </summary>
		private long getInitalialVitalityTimestamp()
		{
			return INITIAL_VITALITY_FROM/1000;
		}
		
		/// <summary>
		/// Each alert start tag becomes a four-slot array appended to the vector created at the
		/// most recent container tag. A later container tag replaces that vector, so only the last
		/// one is returned, and null is returned if no container tag appears.
		/// </summary>
		public virtual Vector parseAlerts(WbxmlParser parser, InputStream inStream)
		{
			int headerName = -1;
			System.Object[] vitalityValues = null;
			Vector vitalityForThisUser = null;
		    
			parser.setInput(inStream, "UTF-8");
			
		    for (int tag = nextHandleErrors(parser); tag != WbxmlParser.END_DOCUMENT; tag = nextHandleErrors(parser))
			{
				if (tag == WbxmlParser.START_TAG)
				{
					headerName = parser.getName();
					if (headerName == 15381)
					{
						// Alert
					    vitalityValues = new System.Object[ALERTS_ARRAY_LENGTH];
				        vitalityValues[ALERT_IDX_ID] = parser.findAttributeValueString(3073);
						vitalityValues[ALERT_IDX_SENDER] = parser.findAttributeValueString(3088);//Can be null
				        vitalityValues[ALERT_IDX_TIMESTAMP] = parser.findAttributeValueString(3077);
						vitalityValues[ALERT_IDX_TYPE] = parser.findAttributeValueString(3072);
                        vitalityForThisUser.addElement(vitalityValues);
					}
					else if (headerName == 15369)
					{
						// VAlerts
						vitalityForThisUser = new Vector();
					}
				}
			}
		    return vitalityForThisUser;
		}

		/// <summary>
		/// Side effect: the version tag overwrites the static lastABVitalityTimestamp. Every
		/// contact tag starts a fresh vector keyed by its UID, and each entry tag is appended to
		/// the most recent contact's vector. Returns null when no container tag is seen.
		/// </summary>
		public virtual Hashtable parseVitality(WbxmlParser parser)
		{
			int headerName = -1;
			System.Object[] vitalityValues = null;
			Vector vitalityForThisUser = null;
			Hashtable allVitality = null;
			
			try
			{
				for (int tag = nextHandleErrors(parser); tag != WbxmlParser.END_DOCUMENT; tag = nextHandleErrors(parser))
				{
					if (tag == WbxmlParser.START_TAG)
					{
						headerName = parser.getName();
						if (headerName == 15361)
						{
							// VERSION
							lastABVitalityTimestamp = parser.findAttributeValueString(3077);
						}
						else if (headerName == 15369)
						{
							// VAlerts
							allVitality = new Hashtable();
						}
						else if (headerName == 15370)
						{
							// VAlert
							vitalityValues = new System.Object[VITALITY_ARRAY_LENGTH];
                            // The type is kept as an Integer from the numeric attribute, while the
                            // timestamp stays a string that setVitality parses later.
                            vitalityValues[VITALITY_TYPE_INDEX] = new Integer(parser.findAttributeValue(3072));
		                    vitalityValues[VITALITY_TIMESTAMP_INDEX] = parser.findAttributeValueString(3077);
							vitalityValues[VITALITY_CLASS_INDEX] = parser.findAttributeValueString(3083);
							vitalityValues[VITALITY_PROPERTY_INDEX] = parser.findAttributeValueString(3078);
							vitalityValues[VITALITY_DESCRIPTION_INDEX] = parser.findAttributeValueString(3087);
							
							// Add to vector
							vitalityForThisUser.addElement(vitalityValues);
						}
						else if (headerName == 15380)
						{
							String yid = parser.findAttributeValueString(3086);
							String nsid = parser.findAttributeValueString(3085);
							String abid = parser.findAttributeValueString(3084);
						    vitalityForThisUser = new Vector();
						    
						    // Identity priority is abid, then yid, then nsid; for example, a tag
						    // carrying both abid and yid is keyed by the abid.
						    UID uid = null;
						    if (abid != null)
						    {
						         uid = UID.fromABID(abid);
						    }
						    else if (yid != null)
						    {
						         uid = UID.fromYID(yid);
						    }
						    else if (nsid != null)
						    {
						         uid = UID.fromNSID(nsid);
						    }
						    
						    allVitality.put(uid, vitalityForThisUser);
						}
					}
				}
			}
			finally
			{
			}
		    return allVitality;
		}
		
		
		/// <summary>
		/// The lock is taken before queueing, so ticketReturned cannot pulse before Wait runs. Wait
		/// releases the monitor, which lets the listener acquire it. A null parameter selects the
		/// full, timestamp-based request. An interrupt ends the wait silently.
		/// </summary>
		public virtual void  getVitalitySynchronous()
		{
			Ticket t;
			lock(this)
			{
			    t = Ticket.getTicket(- 1);
				t.setTicketListener(this);
				
				t.flags &= ~ 1024;
				
				AbstractManager.addNonCancelableJob(this, t, METHOD_GET_AB_VITALITY, new System.Object[]{null});
				try
				{
				WMUtils.MonitorHelper.Wait(this);
				}
				catch (System.Threading.ThreadInterruptedException e)
				{
				}
			}
		}
		
		//Jobs
		//------------------------------------------------ ---------------------------------------------------
		private byte[] __addServiceRequestGetABVitality(Ticket ticket, object[] params_Renamed)
		{
			// A null params array produces no request.
			if (params_Renamed == null)
			{
				return null;
			}
		    Vector uids = null;
			if (params_Renamed[0] is Vector)
			{
		        uids = (Vector) params_Renamed[0];
			}
		    
            // Cursor fallback order is the in-memory value, then the cached
            // "vitality.ab.server.timestamp", then thirty days before start-up in seconds.
            if (lastABVitalityTimestamp == null)
            {
                lastABVitalityTimestamp = (System.String) StorageManager.getCacheObject_NE("vitality.ab.server.timestamp");
			}
		    
		    if (lastABVitalityTimestamp == null)
		    {
		        lastABVitalityTimestamp = System.Convert.ToString((getInitalialVitalityTimestamp()));
		    }
				
			ByteArrayOutputStream baos = new ByteArrayOutputStream(1024);
			WbxmlSerializer s = new WbxmlSerializer();
			s.setOutput(baos, "UTF-8");
			
			s.startDocument("UTF-8", null);
			// startQuery opens the root tag and leaves it open; the endTag further down closes it.
			startQuery(3077, s);
			
			// With no UID list, only the cursor is sent. With a list, the start is always thirty
			// days back, followed by one tag per non-empty UID, and an empty list yields no
			// request.
			if (lastABVitalityTimestamp != null && uids == null)
			{
				s.stringTag(15373, lastABVitalityTimestamp);
			}
		    else if (uids != null)
			{
				if (uids.size() == 0)
				{
				    return null;
				}
				s.stringTag(15373, System.Convert.ToString((getInitalialVitalityTimestamp())));
				
				for (int i = 0; i < uids.size(); i++)
				{
					String uid = (System.String) uids.elementAt(i);
					if (!Util.isEmpty(uid))
					{
						// Remove the prefix character.
						uid = uid.Substring(1);
						s.stringTag(15384, uid);
					}
				}
			}
			
			s.endTag();
			s.endDocument();
			s.flush();
			
			byte[] request = baos.toByteArray();
			
			return request;
		}
		
		private void  __processServiceResponseGetABVitality(Ticket ticket, WbxmlParser parser, object[] params_Renamed)
		{
			// Saved before parseVitality overwrites the static cursor, so a per-contact reply can
			// put it back.
			System.String previousTimestamp = lastABVitalityTimestamp;
			Hashtable allVitality = parseVitality(parser);
			
			Vector uids = null;
			if (params_Renamed[0] is Vector)
			{
		        uids = (Vector) params_Renamed[0];
			}
		    
			// Store it persistently every time - we can't miss any vitality!
			storeVitalityFlags(allVitality);

			// Only a full fetch advances the stored cursor. A per-contact fetch restores the
			// previous value, so that query cannot skip updates for the other contacts.
			if (uids == null)
			{
				// Store the timestamp for the last vitality update.
				// This must be done after all responses are processed.
				StorageManager.storeCacheObject_NE("vitality.ab.server.timestamp", lastABVitalityTimestamp, 0);
			}
			else
			{
				lastABVitalityTimestamp = previousTimestamp;
			}
			
			VirtualListComponent.markDirty();
			
			returnTicket(ticket, 0, null); 
			return ;
		}

		/// <summary>
		/// For each UID, writes flags and text through setVitality, then drops any cached search
		/// page whose x_reference matches the key from getClearLandingPageCache. A null table does
		/// nothing.
		/// </summary>
		private static void storeVitalityFlags(Hashtable allVitality)
		{
			if (allVitality == null)
			{
				return ;
			}
		
		    javaNet.util.Enumeration keys = allVitality.keys();
		    while (keys.hasMoreElements())
			{
				UID uid = (UID) keys.nextElement();
				Vector v = (Vector) allVitality.get(uid);
				
				setVitality(v, uid); // Update the vitality flags in the addressbook.
				
				String landingPageKey = getClearLandingPageCache(uid);
				if(landingPageKey != null){
				    Vector nvps = new Vector();
				    String[] nvp = new String[2];
				    nvp[0] = "x_reference";
				    nvp[1] = landingPageKey;
				    nvps.addElement(nvp);
		        	SearchManager2.removeCachedPage("", "", nvps, (Vector) null);
				}
			}
		}
		
		/// <summary>
		/// Returns true if the property is already present; otherwise it appends the property as a
		/// side effect and returns false. A null vector always gives false and stores nothing.
		/// </summary>
		private static bool isPropertySet(System.String property, Vector v)
		{
			if (v != null && v.contains(property))
			{
				return true;
			}
			
			if (v != null)
			{
				v.addElement(property);
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Merges one contact's entries into address book fields. It returns without writing when
		/// the UID is null, the vector is empty, the entry is not found, or there are neither new
		/// flag bytes nor status text.
		/// </summary>
		private static void  setVitality(Vector v, UID uid)
		{
			if (uid == null || Util.isEmpty(v))
			{
				return ;
			}
			
		    Object entry1 = uid.findEntry();
			if (entry1 == null)
			{
				return ;
			}
			
			// Field 54 holds the existing flag bytes. The not-available marker becomes null, so
			// the merge treats the contact as having no old flags.
			int[] fid = new int[]{54};
			Object[] oldEntries = AddressbookStorage.getInstance().getEntryFields(entry1, fid);
			
			if (oldEntries[0] == AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
			{
				oldEntries[0] = null;
			}
			
			byte[] bytes = (byte[]) oldEntries[0];
			
			
			// Each entry adds at most one byte, so v.size() is an upper bound, and vitalityIndex
			// counts the bytes actually used.
			byte[] newVitality = new byte[v.size()];
			
			int vitalityIndex = 0;
			// timestampOfFeed ends as the newest parsable timestamp. An unparsable timestamp
			// leaves fldTimestamp at 0 and does not raise the maximum.
			long timestampOfFeed = 0L;
			
			Hashtable visitedProperty = new Hashtable();
			
			String textUpdateVitality = null;
			String statusText = null;
			Integer textUpdateTimestamp = null;
			byte textUpdateSource = 0;
			long biggestTextUpdateTimestamp = 0L;
			long biggestStatusTimestamp = 0L;
			System.String statusSource = null;
			
			for (int k = 0; k < v.size(); k++)
			{
			    System.Object[] jabberAlert = (System.Object[]) v.elementAt(k);
			    Integer vitalityType = (Integer) jabberAlert[VITALITY_TYPE_INDEX];
				System.String vitalityTimestamp = (System.String) jabberAlert[VITALITY_TIMESTAMP_INDEX];
				System.String vitalityDesc = (System.String) jabberAlert[VITALITY_DESCRIPTION_INDEX];
		        System.String vitalityProperty = (System.String) jabberAlert[VITALITY_PROPERTY_INDEX];
				byte setBit = 0;
				
				long fldTimestamp= 0L;
				
				try
				{
				    fldTimestamp = Long.parseLong(vitalityTimestamp);
					if (fldTimestamp > timestampOfFeed)
					{
						timestampOfFeed = fldTimestamp;
					}
				}
				catch (System.FormatException e)
				{
				}
				
				if(vitalityType != null)
				{
					// Type 3084 only sets status text (the last such entry wins) and produces no
					// flag byte or source lookup.
					if (vitalityType.intValue() == 3084)
					{
						statusText = vitalityDesc;
					}
					else
					{
						initSourceMapping();
						// An unknown source is appended and the whole mapping is re-persisted
						// under "VMSM" before its index is used.
						int sourceIndex = sourceMapping.IndexOf(vitalityProperty);
						if (sourceIndex == - 1)
						{
							sourceMapping.addElement(vitalityProperty);
							StorageManager.storeDataObject_NE("VMSM", sourceMapping, 0);
							sourceIndex = sourceMapping.size() - 1;
						}
						
						if (vitalityType.intValue() == 3082)
						{
							// For example, with sources ["a","b"], a 3082 entry from "b" gets byte
							// 2, and any other type from "b" gets byte 22. The strict > keeps the
							// earlier entry when timestamps tie.
							setBit = (byte) (sourceIndex + 1);
							if (fldTimestamp > biggestTextUpdateTimestamp)
							{
								biggestTextUpdateTimestamp = fldTimestamp;
								textUpdateTimestamp = new Integer(AddressbookStorage.getRecentTimeFromUTCSeconds(biggestTextUpdateTimestamp));
								textUpdateVitality = vitalityDesc;
								textUpdateSource = setBit;
							}
						}
						else
						{
							setBit = (byte) (sourceIndex + 21);
							if (fldTimestamp > biggestStatusTimestamp)
							{
								biggestStatusTimestamp = fldTimestamp;
								statusSource = vitalityDesc;
							}
						}
						
						// Avoid dups...
						if (!visitedProperty.containsKey(vitalityProperty))
						{
							visitedProperty.put(vitalityProperty, vitalityProperty);
							newVitality[vitalityIndex++] = setBit;
						}
					}
				}
			}
			visitedProperty = null;
			byte[] lUpdateVitality = addVitalityByteArrays(newVitality, vitalityIndex, bytes);
			
			int[] progFID = null;
			System.Object[] progVal = null;
			if (lUpdateVitality != null)
			{
				// Fields 54 and 53 are always written. Field 55 is added for statusSource, three
				// fields (49, 52, 51) for a text update and field 47 for status text, so at most 7
				// fields are written.
				int nFields = 2;
				if (statusSource != null)
					nFields++;
				if (textUpdateVitality != null)
					nFields += 3;
				if (statusText != null)
					nFields++;
				
				progFID = new int[nFields];
				progVal = new System.Object[nFields];
				
				int aFldIdx = 0;
				progFID[aFldIdx] = 54;
				progVal[aFldIdx++] = lUpdateVitality;
				
				int foo = 0;
				// Stays 0 when no timestamp could be parsed.
				if (timestampOfFeed > 0)
				{
					foo = AddressbookStorage.getRecentTimeFromUTCSeconds(timestampOfFeed);
				}
				progFID[aFldIdx] = 53;
				progVal[aFldIdx++] = new Integer(foo);
				
				if (statusSource != null)
				{
					progFID[aFldIdx] = 55;
					progVal[aFldIdx++] = statusSource;
				}
				if (textUpdateVitality != null)
				{
					// An empty description writes null text and a null timestamp but still writes
					// the source byte, which clears any earlier text update.
					if (textUpdateVitality.Length == 0)
					{
                        textUpdateVitality = null;
						textUpdateTimestamp = null;
					}
					
					progFID[aFldIdx] = 49;
					progVal[aFldIdx++] = textUpdateVitality;
					
					progFID[aFldIdx] = 52;
					progVal[aFldIdx++] = new Integer((int) textUpdateSource);
					
					progFID[aFldIdx] = 51;
					progVal[aFldIdx++] = textUpdateTimestamp;
				}
				if (statusText != null)
				{
					progFID[aFldIdx] = 47;
					progVal[aFldIdx++] = statusText;
				}
			}
			else if (statusText != null)
			{
				progFID = new int[1];
				progFID[0] = 47;
				progVal = new System.Object[1];
				progVal[0] = statusText;
			}
			if (progFID == null)
			{
				return ;
			}
			
			AddressbookStorage.getInstance().updateEntryFields(entry1, progFID, progVal);
		}
		
		/// <summary>
		/// Compacts oldVitality in place and returns how many bytes were kept at its front. A byte
		/// is kept only if its consumed bit is clear and it matches no new byte, where new bytes
		/// are compared with their consumed bit cleared. For example, old [2, 22, 5 with consumed
		/// bit set] and new [2] leave [22] and return 1.
		/// </summary>
		private static int getFilteredOldVitality(byte[] newVitality, int lengthOfNewVitality, byte[] oldVitality)
		{
			//filter non-duplicate old vitality. Thus we get expunged vitality
			int j = 0;
			for (int i = 0; i < oldVitality.Length; i++)
			{
				byte b = oldVitality[i];
				if ((b & AddressbookStorage.VITALITY_FLAG_CONSUMED) == 0)
				{
					bool discardMe = true;
					for (int z = 0; z < lengthOfNewVitality; z++)
					{
						byte nb = newVitality[z];
						nb &= unchecked((byte) ~ AddressbookStorage.VITALITY_FLAG_CONSUMED);
						if (nb == b)
						{
							discardMe = false;
							break;
						}
					}
					if (discardMe)
					{
						oldVitality[j++] = oldVitality[i];
					}
				}
			}
		    return j;
		}

		/// <summary>
		/// Returns null when there are no new bytes. Otherwise the surviving old bytes come first
		/// and the new bytes follow, with the total capped at 16 by trimming old bytes from the
		/// end. For example, 12 old and 6 new gives 10 old plus 6 new; 4 old and 3 new gives 7.
		/// </summary>
		private static byte[] addVitalityByteArrays(byte[] newVitality, int lengthOfNewVitality, byte[] oldVitality)
		{
            if (newVitality == null || lengthOfNewVitality == 0)
            {
			    return null;
            }
			
			if (oldVitality == null || oldVitality.Length == 0)
			{
				byte[] vitality = new byte[lengthOfNewVitality];
				System.Array.Copy(newVitality, 0, vitality, 0, lengthOfNewVitality);
				return vitality;
			}
			// This call overwrites the front of oldVitality, which is the array read from storage.
			int currentOldIndex =  getFilteredOldVitality(newVitality, lengthOfNewVitality, oldVitality);

			byte[] finalVitality = null;
			int actualArrayLength = 16; 
			
			if (lengthOfNewVitality > actualArrayLength)
			{
				//It shoulid not happen..
				lengthOfNewVitality = actualArrayLength;
			}
			
			if ((currentOldIndex + lengthOfNewVitality)> actualArrayLength)
			{
				currentOldIndex = actualArrayLength - lengthOfNewVitality; //Prefer the recent vitality first
			}
			else
			{
				actualArrayLength = lengthOfNewVitality + currentOldIndex;
			}
			
			finalVitality = new byte[actualArrayLength];
			System.Array.Copy(oldVitality, 0, finalVitality, 0, currentOldIndex);
			System.Array.Copy(newVitality, 0, finalVitality, currentOldIndex, lengthOfNewVitality);
			
			return finalVitality;
		}
		
		
		/// <summary>
		/// The key uses the yid when present, otherwise the nsid, and with neither it is null.
		/// </summary>
		private static System.String getClearLandingPageCache(UID uid)
		{
			System.String landingPageKey = null;
			System.String yid = null;
			System.String nsid = null;
			object abid = null;
			if (uid != null)
			{
				yid = uid.getYID();
				if (yid != null)
				{
					landingPageKey = Util.buildString("vitality;updatesfrom;yid=%1", new object[]{yid});
				}
				else
				{
					nsid = uid.getNSID();
					if (nsid != null)
					{
						landingPageKey = Util.buildString("vitality;updatesfrom;nsid=%1", new object[]{nsid});
					}
				}
			}
		    // Skipped when uid is null. The abid suffix is added only when a
		    // yid or nsid key was built; an abid alone yields no key.
		    abid = uid != null ? uid.getABID() : null;
		    if (abid != null && landingPageKey != null)
		    {
		        landingPageKey = (new StringBuffer((javaNet.lang.String) landingPageKey)).append("&abid=").append(abid).ToString();
		    }
			return landingPageKey;
		}
		
		public static System.String tagToString(int tag)
		{
            return null; //No more needed..
		}
		
		public static System.String attrValToString(int attr)
		{
			return null; //No more needed..
		}
		
		public static System.String attrNameToString(int attr)
		{
			return null; //No more needed..
		}

		/// <summary>
		/// Writes the root start tag with a per-instance counter (post-incremented, so each query
		/// gets the next number), the stored timestamp and the query type. The caller must close
		/// the tag.
		/// </summary>
		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			//Start tag
			serializer.startTag(15360);
			serializer.attribute(3073, "" + id++);
			serializer.attribute(3077, timestamp);
			serializer.attribute(3072, type);
		}


		/// <summary>
		/// Leaves the command tag open for the caller to fill and close.
		/// </summary>
		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(15363);
			serializer.attribute(3072, type);
		}
		
		/// <summary>
		/// Every status change returns the ticket with code 0, whatever the status.
		/// </summary>
		public override void stateChanged(Ticket ticket, int status)
		{
		    returnTicket(ticket, 0, null);
		}
		
		/*
		* This callback is called when an async job has been processed.
		*/
		public virtual void  ticketReturned(Ticket ticket, int errorCode, System.String string_Renamed)
		{
		    // Pulse requires holding the monitor; it wakes the thread blocked in
		    // getVitalitySynchronous.
		    lock(this)
			{
				WMUtils.MonitorHelper.Pulse(this);
			}
		}
		
		/// <summary>
		/// Any type below 21 counts as a text-update byte, matching the index+1 encoding; 0 and
		/// negative values also return true here.
		/// </summary>
		public static bool isStatusText(int statusType)
		{
			if (statusType < 21)
				return true;
			return false;
		}
		
		//Status types can be mapped with statustype - 21th element of SourceMapping
		public static System.String getStatusSourceString(int statusType)
		{
			// Throws ArgumentException for bytes whose index falls outside the mapping, including
			// 0.
			if (!isThirdPartyStatusSource(statusType))
			{
				throw new System.ArgumentException("Not third party status source");
			}
			
			System.String  source = (System.String) sourceMapping.elementAt(getSourceMappingIndex(statusType));
			return source;
		}
		
		/// <summary>
		/// Loads the mapping first, then range-checks the decoded index. With two sources, byte 22
		/// gives index 1 and returns true, while byte 25 gives index 4 and returns false.
		/// </summary>
		public static bool isThirdPartyStatusSource(int statusType)
		{
			initSourceMapping();
			int index = getSourceMappingIndex(statusType);
			if (index >= sourceMapping.size() || index < 0)
			{
				return false;
			}
			return true;
		}
		
		private static int getSourceMappingIndex(int statusType)
		{
			if (isStatusText(statusType))
				return statusType - 1;
			return statusType - 21;
		}
		
		/// <summary>
		/// The mapping is read from "VMSM" storage only while the field is null. An empty vector is
		/// used if nothing is stored, and setVitality persists it once a first source is added.
		/// </summary>
		private static void  initSourceMapping()
		{
		    if (sourceMapping == null)
		    {
		         sourceMapping = (Vector) StorageManager.getDataObject_NE("VMSM");
		    }
			
			if (sourceMapping == null)
			{
				sourceMapping = new Vector(3, 3);
			}
		}
	}
}
