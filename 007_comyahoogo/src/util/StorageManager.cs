using System;
using System.Collections.Generic;
using System.IO;
using javax.microedition.rms;

namespace com.yahoo.go.util
{
	/// <summary>
	/// The application's persistent store, kept in three MIDP record stores:
	/// - protected: settings and login data, addressed by number (see RmsManager.protectedName2ID);
	/// - data: configuration and application data, addressed by name, never dropped by the store;
	/// - cache: data that can be fetched again, addressed by name, dropped (least recently used
	///   first) when the space runs short.
	/// Each object is one record holding its serialized value; record 1 of every store is the
	/// index (name, record id, size, priority, category). Names and values are kept as given.
	///
	/// Writes of the data and cache areas wait in memory until flush (data) or flushAll/close
	/// (both), unless the flags hold STORE_NOW; protected objects are always written at once.
	/// Reads see waiting writes. The _NE ("no exception") methods catch the record-store
	/// exceptions and report a failure as null or false; the others throw them.
	/// </summary>
	public class StorageManager
	{
		// Protected object numbers, the same as RmsManager's names map to.
		public const int RALLALIN_SERVICES_URL_KEY = 1;
		public const int UDP_URL_KEY = 2;
		public const int TOKEN_KEY = 3;
		public const int YID_KEY = 4;
		public const int IMEI_KEY = 5;
		public const int PROVISIONED_KEY = 6;
		public const int JAD_DEFAULT_HOST_KEY = 12;
		public const int CONFIG_ID = 13;
		public const int LAST_DAILY_CHECK = 14;
		public const int OBJECT_YAHOO_MANAGER_LOGGED_IN = 15;
		public const int OBJECT_MSISDN_ACCOUNT_VERIFIED = 16;
		public const int OBJECT_YAHOO_MANAGER_ACCOUNT_VERIFIED = 18;
		public const int OBJECT_UPGRADE_ACCOUNT_TIME = 23;
		public const int OBJECT_UPGRADE_ACCOUNT_START_COUNTER = 24;
		public const int YHTTP_TOTAL_DATA_COUNTER = 33;
		public const int RMS_KEY_SAFE_SEARCH_REQ = 36;
		// The hidden id of the device's account is its token (what assocygo takes back as ygohid).
		public const int OBJECT_YAHOO_API_HID = TOKEN_KEY;

		/// <summary>
		/// The numbers of the login and provisioning data, which a reset that keeps the login
		/// leaves in place.
		/// </summary>
		private static readonly int[] LOGIN_KEYS = new int[]{RALLALIN_SERVICES_URL_KEY, UDP_URL_KEY, TOKEN_KEY, YID_KEY, IMEI_KEY, PROVISIONED_KEY, JAD_DEFAULT_HOST_KEY, CONFIG_ID};

		// The flags argument of the store methods: the low byte is the priority, the bits above
		// say how to store.
		private const int PRIORITY_MASK = 0xFF;
		/// <summary>Write the object into its record store at once instead of at the next flush.</summary>
		public const int STORE_NOW = 0x100;
		public const int FLAG_IMMED = STORE_NOW;
		/// <summary>A cache object stored at once that may push out any other cache object, whatever its priority.</summary>
		public const int CACHE_REPLACE = STORE_NOW | 0x200;
		private const int FLAG_EVICT_ANY = 0x200;

		private const string PROTECTED_STORE_NAME = "RallaLinProtected";
		private const string DATA_STORE_NAME = "RallaLinData";
		private const string CACHE_STORE_NAME = "RallaLinCache";
		private const int INDEX_RECORD_ID = 1;

		private static readonly object s_lock = new object();
		private static Area s_protected = new Area(PROTECTED_STORE_NAME);
		private static Area s_data = new Area(DATA_STORE_NAME);
		private static Area s_cache = new Area(CACHE_STORE_NAME);

		// Values from the device parameters (setInitValues); these are the values used before
		// the parameters are known.
		private static int s_memRecordCache = 100000;
		private static int s_maxUseRmsStorages = 3;
		private static int s_useMaxFiles = 0;
		private static int s_useStorages = 4;
		private static int s_useStorageSize = 512 * 1024;
		private static bool s_sendDTUsageInfo = false;
		private static bool s_reopenStorageAfterCreation = false;
		private static bool s_dontUseListRecordStores = false;
		private static bool s_deleteOldStoragesAfterwards = false;
		private static bool s_cleanUpOverhead = false;

		private static bool s_blockProtected = false;

		// Records read lately, kept in memory up to s_memRecordCache bytes; oldest first.
		private static Dictionary<string, byte[]> s_memRecords = new Dictionary<string, byte[]>();
		private static LinkedList<string> s_memOrder = new LinkedList<string>();
		private static int s_memSize = 0;
		private static int s_cacheAccesses = 0;
		private static int s_cacheHits = 0;

		private class Entry
		{
			internal int recordId;
			internal int size;
			internal int priority;
			internal byte category;
			/// <summary>The serialized value waiting to be written, or null when the record holds it.</summary>
			internal byte[] pending;
		}

		/// <summary>One record store with its index. Opened on first use.</summary>
		private class Area
		{
			internal string storeName;
			internal RecordStore store;
			internal Dictionary<string, Entry> index = new Dictionary<string, Entry>();
			/// <summary>The names, least recently used first.</summary>
			internal List<string> order = new List<string>();

			internal Area(string storeName)
			{
				this.storeName = storeName;
			}

			internal void open()
			{
				if (store != null)
					return;
				index.Clear();
				order.Clear();
				RecordStore rs;
				try
				{
					rs = RecordStore.openRecordStore(storeName, false);
				}
				catch (RecordStoreNotFoundException)
				{
					rs = RecordStore.openRecordStore(storeName, true);
					byte[] empty = writeIndex(index, order);
					rs.addRecord(empty, 0, empty.Length);
					if (s_reopenStorageAfterCreation)
					{
						rs.closeRecordStore();
						rs = RecordStore.openRecordStore(storeName, false);
					}
				}
				readIndex(rs.getRecord(INDEX_RECORD_ID), index, order);
				store = rs;
			}

			internal void close()
			{
				if (store == null)
					return;
				flush();
				try
				{
					store.closeRecordStore();
				}
				finally
				{
					store = null;
					index.Clear();
					order.Clear();
				}
			}

			/// <summary>Closes the store, throwing away waiting writes, and deletes it.</summary>
			internal void erase()
			{
				if (store != null)
				{
					store.closeRecordStore();
					store = null;
				}
				index.Clear();
				order.Clear();
				try
				{
					RecordStore.deleteRecordStore(storeName);
				}
				catch (RecordStoreNotFoundException)
				{
				}
				forgetMemRecords(this);
			}

			internal Entry get(string name)
			{
				open();
				Entry e;
				index.TryGetValue(name, out e);
				return e;
			}

			internal void touch(string name)
			{
				order.Remove(name);
				order.Add(name);
			}

			internal byte[] read(string name, Entry e)
			{
				if (e.pending != null)
					return e.pending;
				return readRecord(this, name, e.recordId);
			}

			internal void put(string name, byte[] data, int priority, byte category, bool now)
			{
				Entry e = get(name);
				if (e == null)
				{
					e = new Entry();
					index[name] = e;
				}
				e.size = data.Length;
				e.priority = priority;
				e.category = category;
				e.pending = data;
				touch(name);
				forgetMemRecord(this, name);
				if (now)
				{
					write(name, e);
					saveIndex();
				}
			}

			private void write(string name, Entry e)
			{
				if (e.recordId == 0)
					e.recordId = store.addRecord(e.pending, 0, e.pending.Length);
				else
					store.setRecord(e.recordId, e.pending, 0, e.pending.Length);
				e.pending = null;
			}

			internal bool remove(string name)
			{
				Entry e = get(name);
				if (e == null)
					return false;
				index.Remove(name);
				order.Remove(name);
				forgetMemRecord(this, name);
				if (e.recordId != 0)
				{
					store.deleteRecord(e.recordId);
					saveIndex();
				}
				return true;
			}

			/// <summary>Writes the waiting objects and the index.</summary>
			internal void flush()
			{
				if (store == null)
					return;
				bool written = false;
				foreach (string name in order)
				{
					Entry e = index[name];
					if (e.pending != null)
					{
						write(name, e);
						written = true;
					}
				}
				if (written)
					saveIndex();
			}

			internal void saveIndex()
			{
				byte[] bytes = writeIndex(index, order);
				store.setRecord(INDEX_RECORD_ID, bytes, 0, bytes.Length);
			}

			internal int used()
			{
				open();
				int size = 0;
				foreach (Entry e in index.Values)
					size += e.size;
				return size;
			}
		}

		/// <summary>
		/// Index layout: count, then per object in least-recently-used order its name, record id
		/// (0 while not yet written), size, priority and category.
		/// </summary>
		private static byte[] writeIndex(Dictionary<string, Entry> index, List<string> order)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			int count = 0;
			foreach (string name in order)
				if (index[name].recordId != 0)
					count++;
			w.Write(count);
			foreach (string name in order)
			{
				Entry e = index[name];
				if (e.recordId == 0)
					continue;
				w.Write(name);
				w.Write(e.recordId);
				w.Write(e.size);
				w.Write(e.priority);
				w.Write(e.category);
			}
			w.Flush();
			return ms.ToArray();
		}

		private static void readIndex(byte[] bytes, Dictionary<string, Entry> index, List<string> order)
		{
			if (bytes == null)
				return;
			BinaryReader r = new BinaryReader(new MemoryStream(bytes));
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				Entry e = new Entry();
				e.recordId = r.ReadInt32();
				e.size = r.ReadInt32();
				e.priority = r.ReadInt32();
				e.category = r.ReadByte();
				index[name] = e;
				order.Add(name);
			}
		}

		// ---- memory record cache --------------------------------------------------------------

		private static byte[] readRecord(Area area, string name, int recordId)
		{
			string key = area.storeName + "/" + name;
			s_cacheAccesses++;
			byte[] data;
			if (s_memRecords.TryGetValue(key, out data))
			{
				s_cacheHits++;
				s_memOrder.Remove(key);
				s_memOrder.AddLast(key);
				return data;
			}
			data = area.store.getRecord(recordId);
			if (data == null)
				data = new byte[0];
			if (data.Length <= s_memRecordCache / 2)
			{
				s_memRecords[key] = data;
				s_memOrder.AddLast(key);
				s_memSize += data.Length;
				while (s_memSize > s_memRecordCache && s_memOrder.Count > 0)
				{
					string oldest = s_memOrder.First.Value;
					s_memOrder.RemoveFirst();
					s_memSize -= s_memRecords[oldest].Length;
					s_memRecords.Remove(oldest);
				}
			}
			return data;
		}

		private static void forgetMemRecord(Area area, string name)
		{
			string key = area.storeName + "/" + name;
			byte[] data;
			if (s_memRecords.TryGetValue(key, out data))
			{
				s_memRecords.Remove(key);
				s_memOrder.Remove(key);
				s_memSize -= data.Length;
			}
		}

		private static void forgetMemRecords(Area area)
		{
			List<string> keys = new List<string>(s_memRecords.Keys);
			foreach (string key in keys)
				if (key.StartsWith(area.storeName + "/"))
					forgetMemRecord(area, key.Substring(area.storeName.Length + 1));
		}

		// ---- space ---------------------------------------------------------------------------

		/// <summary>The room of the data and cache areas: useStorages stores of useStorageSize bytes.</summary>
		private static long capacity()
		{
			if (s_useStorages <= 0 || s_useStorageSize <= 0)
				return long.MaxValue;
			return (long)s_useStorages * s_useStorageSize;
		}

		private static long usedSpace()
		{
			return (long)s_data.used() + s_cache.used();
		}

		/// <summary>
		/// Makes room for size more bytes in place of what name holds now, dropping cache objects
		/// least recently used first: only those of at most maxPriority unless anyPriority.
		/// Throws RecordStoreFullException when there is still no room.
		/// </summary>
		private static void makeRoom(Area area, string name, int size, int maxPriority, bool anyPriority)
		{
			Entry old = area.get(name);
			long needed = usedSpace() - (old != null ? old.size : 0) + size - capacity();
			if (needed <= 0)
				return;
			// Nothing is dropped unless dropping makes enough room.
			List<string> victims = new List<string>();
			foreach (string candidate in s_cache.order)
			{
				if (needed <= 0)
					break;
				if (area == s_cache && candidate == name)
					continue;
				Entry e = s_cache.index[candidate];
				if (!anyPriority && e.priority > maxPriority)
					continue;
				needed -= e.size;
				victims.Add(candidate);
			}
			if (needed > 0)
				throw new RecordStoreFullException("no room for " + name + " (" + size + " bytes)");
			foreach (string victim in victims)
				s_cache.remove(victim);
		}

		// ---- initialisation --------------------------------------------------------------------

		/// <summary>
		/// Takes the record store settings of the device parameters. They apply from the next
		/// init or reset on.
		/// </summary>
		public static void setInitValues(int memRecordCache, int maxUseRmsStorages, int useMaxFiles, int useStorages, int useStorageSize, bool sendDTUsageInfo, bool reopenStorageAfterCreation, bool dontUseListRecordStores, bool deleteOldStoragesAfterwards, bool cleanUpOverhead)
		{
			lock (s_lock)
			{
				s_memRecordCache = memRecordCache;
				s_maxUseRmsStorages = maxUseRmsStorages;
				s_useMaxFiles = useMaxFiles;
				s_useStorages = useStorages;
				s_useStorageSize = useStorageSize;
				s_sendDTUsageInfo = sendDTUsageInfo;
				s_reopenStorageAfterCreation = reopenStorageAfterCreation;
				s_dontUseListRecordStores = dontUseListRecordStores;
				s_deleteOldStoragesAfterwards = deleteOldStoragesAfterwards;
				s_cleanUpOverhead = cleanUpOverhead;
			}
		}

		/// <summary>Opens the three record stores (each also opens on first use).</summary>
		public static void init()
		{
			lock (s_lock)
			{
				s_protected.open();
				s_data.open();
				s_cache.open();
			}
		}

		public static void init(int maxUseRmsStorages, bool sendDTUsageInfo)
		{
			lock (s_lock)
			{
				s_maxUseRmsStorages = maxUseRmsStorages;
				s_sendDTUsageInfo = sendDTUsageInfo;
			}
			init();
		}

		public static int getMaxUseRmsStorages()
		{
			return s_maxUseRmsStorages;
		}

		public static bool isSendDTUsageInfo()
		{
			return s_sendDTUsageInfo;
		}

		/// <summary>
		/// Empties the stores. The cache always; the data area when eraseData; the protected
		/// objects when eraseProtected, except the login and provisioning data when keepLoginData.
		/// </summary>
		public static void reset(bool eraseProtected, bool eraseData, bool keepLoginData)
		{
			lock (s_lock)
			{
				s_cache.erase();
				if (eraseData)
					s_data.erase();
				if (eraseProtected)
				{
					Dictionary<int, byte[]> kept = new Dictionary<int, byte[]>();
					if (keepLoginData)
					{
						foreach (int key in LOGIN_KEYS)
						{
							string name = key.ToString();
							Entry e = s_protected.get(name);
							if (e != null)
								kept[key] = s_protected.read(name, e);
						}
					}
					s_protected.erase();
					foreach (KeyValuePair<int, byte[]> pair in kept)
						s_protected.put(pair.Key.ToString(), pair.Value, 0, 0, true);
				}
			}
		}

		public static void reset(bool eraseProtected, bool eraseData)
		{
			reset(eraseProtected, eraseData, false);
		}

		/// <summary>Writes what waits and closes the stores; the next use opens them again.</summary>
		public static void close()
		{
			lock (s_lock)
			{
				try
				{
					s_data.close();
					s_cache.close();
				}
				finally
				{
					s_protected.close();
				}
			}
		}

		/// <summary>Opens the stores again after close (e.g. when the application resumes).</summary>
		public static void reOpen()
		{
			init();
		}

		/// <summary>Writes the waiting data objects.</summary>
		public static void flush()
		{
			lock (s_lock)
			{
				s_data.flush();
			}
		}

		/// <summary>Writes the waiting data and cache objects.</summary>
		public static void flushAll()
		{
			lock (s_lock)
			{
				s_data.flush();
				s_cache.flush();
			}
		}

		/// <summary>
		/// With the device parameter RMS_CleanUpOverhead set: when the stores are more than 90%
		/// full, drops cache objects (least recently used first) until they are at most 75% full.
		/// Returns whether anything was dropped.
		/// </summary>
		public static bool cleanUpOverhead()
		{
			lock (s_lock)
			{
				if (!s_cleanUpOverhead || capacity() == long.MaxValue)
					return false;
				long used = usedSpace();
				if (used * 10 <= capacity() * 9)
					return false;
				bool dropped = false;
				List<string> candidates = new List<string>(s_cache.order);
				foreach (string name in candidates)
				{
					if (used * 4 <= capacity() * 3)
						break;
					used -= s_cache.index[name].size;
					s_cache.remove(name);
					dropped = true;
				}
				return dropped;
			}
		}

		/// <summary>While blocked, protected objects read as missing (their content may be stale).</summary>
		public static void setBlockProtectedStorage(bool block)
		{
			s_blockProtected = block;
		}

		// ---- generic access ------------------------------------------------------------------

		private static object getObject(Area area, string name)
		{
			lock (s_lock)
			{
				Entry e = area.get(name);
				if (e == null)
					return null;
				if (area == s_cache)
					area.touch(name);
				return deserialize(area.read(name, e));
			}
		}

		private static bool storeObject(Area area, string name, object storable, int flags, byte category)
		{
			byte[] data = serialize(storable);
			lock (s_lock)
			{
				int priority = flags & PRIORITY_MASK;
				if (area != s_protected)
					makeRoom(area, name, data.Length, priority, area == s_data || (flags & FLAG_EVICT_ANY) != 0);
				area.put(name, data, priority, category, area == s_protected || (flags & STORE_NOW) != 0);
				return true;
			}
		}

		private static bool deleteObject(Area area, string name)
		{
			lock (s_lock)
			{
				return area.remove(name);
			}
		}

		private static bool hasObject(Area area, string name)
		{
			lock (s_lock)
			{
				return area.get(name) != null;
			}
		}

		// ---- protected objects -----------------------------------------------------------------

		public static object getProtectedObject(int id)
		{
			if (s_blockProtected)
				return null;
			return getObject(s_protected, id.ToString());
		}

		public static void storeProtectedObject(int id, object storable)
		{
			storeObject(s_protected, id.ToString(), storable, STORE_NOW, 0);
		}

		public static void deleteProtectedObject(int id)
		{
			deleteObject(s_protected, id.ToString());
		}

		public static bool hasProtectedObject(int id)
		{
			if (s_blockProtected)
				return false;
			return hasObject(s_protected, id.ToString());
		}

		public static object getProtectedObject_NE(int id)
		{
			try
			{
				return getProtectedObject(id);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("getProtectedObject " + id, e);
				return null;
			}
		}

		public static bool storeProtectedObject_NE(int id, object storable)
		{
			try
			{
				storeProtectedObject(id, storable);
				return true;
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("storeProtectedObject " + id, e);
				return false;
			}
		}

		public static bool deleteProtectedObject_NE(int id)
		{
			try
			{
				return deleteObject(s_protected, id.ToString());
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("deleteProtectedObject " + id, e);
				return false;
			}
		}

		// ---- data objects ----------------------------------------------------------------------

		public static object getDataObject(string name)
		{
			return getObject(s_data, name);
		}

		public static bool storeDataObject(string name, object storable, int flags)
		{
			return storeObject(s_data, name, storable, flags, 0);
		}

		public static bool storeDataObject(string name, object storable)
		{
			return storeDataObject(name, storable, 0);
		}

		public static bool deleteDataObject(string name)
		{
			return deleteObject(s_data, name);
		}

		public static bool hasDataObject(string name)
		{
			return hasObject(s_data, name);
		}

		public static object getDataObject_NE(string name)
		{
			try
			{
				return getDataObject(name);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("getDataObject " + name, e);
				return null;
			}
		}

		public static bool storeDataObject_NE(string name, object storable, int flags)
		{
			try
			{
				return storeDataObject(name, storable, flags);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("storeDataObject " + name, e);
				return false;
			}
		}

		public static bool storeDataObject_NE(string name, object storable)
		{
			return storeDataObject_NE(name, storable, 0);
		}

		public static bool deleteDataObject_NE(string name)
		{
			try
			{
				return deleteDataObject(name);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("deleteDataObject " + name, e);
				return false;
			}
		}

		// ---- cache objects -------------------------------------------------------------------

		public static object getCacheObject(string name)
		{
			return getObject(s_cache, name);
		}

		/// <summary>
		/// Stores into the cache; to make room it drops older cache objects of the same or a
		/// lower priority (any with CACHE_REPLACE).
		/// </summary>
		public static bool storeCacheObject(string name, object storable, int flags, byte category)
		{
			return storeObject(s_cache, name, storable, flags, category);
		}

		public static bool storeCacheObject(string name, object storable, int flags)
		{
			return storeCacheObject(name, storable, flags, 0);
		}

		public static bool deleteCacheObject(string name)
		{
			return deleteObject(s_cache, name);
		}

		public static bool hasCacheObject(string name)
		{
			return hasObject(s_cache, name);
		}

		public static object getCacheObject_NE(string name)
		{
			try
			{
				return getCacheObject(name);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("getCacheObject " + name, e);
				return null;
			}
		}

		public static bool storeCacheObject_NE(string name, object storable, int flags, byte category)
		{
			try
			{
				return storeCacheObject(name, storable, flags, category);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("storeCacheObject " + name, e);
				return false;
			}
		}

		public static bool storeCacheObject_NE(string name, object storable, int flags)
		{
			return storeCacheObject_NE(name, storable, flags, 0);
		}

		public static bool deleteCacheObject_NE(string name)
		{
			try
			{
				return deleteCacheObject(name);
			}
			catch (RecordStoreException e)
			{
				DEBUG_PRINT("deleteCacheObject " + name, e);
				return false;
			}
		}

		// ---- statistics ----------------------------------------------------------------------

		/// <summary>The share of record reads served from memory; 1.0 before any read.</summary>
		public static float getCacheHitRatio()
		{
			if (s_cacheAccesses == 0)
				return 1.0f;
			return (float)s_cacheHits / s_cacheAccesses;
		}

		public static int getCacheAccessCount()
		{
			return s_cacheAccesses;
		}

		public static void resetCacheStats()
		{
			s_cacheAccesses = 0;
			s_cacheHits = 0;
		}

		/// <summary>Bytes held by the data and cache objects.</summary>
		public static int getStorageUsed()
		{
			lock (s_lock)
			{
				return (int)Math.Min(int.MaxValue, usedSpace());
			}
		}

		public static int getStorageAvailable()
		{
			lock (s_lock)
			{
				return (int)Math.Min(int.MaxValue, Math.Max(0, capacity() - usedSpace()));
			}
		}

		public static string getDebugStats()
		{
			lock (s_lock)
			{
				return "avail: " + getStorageAvailable() + "\n"
					+ "used: " + getStorageUsed() + "\n"
					+ "protected: " + s_protected.index.Count + "\n"
					+ "data: " + s_data.index.Count + "\n"
					+ "cache: " + s_cache.index.Count + "\n"
					+ "memsize: " + s_memSize + "\n"
					+ "memcount: " + s_memRecords.Count + "\n"
					+ "hits: " + s_cacheHits + "/" + s_cacheAccesses + "\n";
			}
		}

		/// <summary>A test aid: deletes every cache object, or every data object.</summary>
		public static void testDeleteObjects(bool deleteCache)
		{
			lock (s_lock)
			{
				Area area = deleteCache ? s_cache : s_data;
				area.open();
				foreach (string name in new List<string>(area.order))
					area.remove(name);
			}
		}

		private static void DEBUG_PRINT(string message, Exception e)
		{
			DebugHelper.logError(1024, "[StorageManager] " + message, e);
		}

		// ---- serialization ---------------------------------------------------------------------

		private const byte T_NULL = 0;
		private const byte T_STRING = 1;
		private const byte T_BOOLEAN = 2;
		private const byte T_INTEGER = 3;
		private const byte T_LONG = 4;
		private const byte T_SHORT = 5;
		private const byte T_DOUBLE = 6;
		private const byte T_JSTRING = 7;
		private const byte T_BYTES = 8;
		private const byte T_ARRAY = 9;
		private const byte T_VECTOR = 10;
		private const byte T_HASHTABLE = 11;
		private const byte T_DATE = 12;
		private const byte T_ROAD_SEGMENT = 13;
		private const byte T_INT32 = 20;
		private const byte T_INT64 = 21;
		private const byte T_BOOL = 22;
		private const byte T_INT16 = 23;
		private const byte T_BYTE = 24;
		private const byte T_CHAR = 25;
		private const byte T_FLOAT64 = 26;
		private const byte T_FLOAT32 = 27;

		/// <summary>
		/// The bytes of a value: strings, the javaNet.lang number and Boolean objects, Date,
		/// the .NET simple values, arrays, Vector and Hashtable (with their elements). Any other
		/// type throws RecordStoreException.
		/// </summary>
		private static byte[] serialize(object value)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			write(w, value);
			w.Flush();
			return ms.ToArray();
		}

		private static object deserialize(byte[] bytes)
		{
			try
			{
				return read(new BinaryReader(new MemoryStream(bytes)));
			}
			catch (EndOfStreamException)
			{
				throw new RecordStoreException("damaged record");
			}
		}

		private static void write(BinaryWriter w, object value)
		{
			if (value == null)
			{
				w.Write(T_NULL);
			}
			else if (value is string)
			{
				w.Write(T_STRING);
				w.Write((string)value);
			}
			else if (value is javaNet.lang.String)
			{
				w.Write(T_JSTRING);
				w.Write(value.ToString());
			}
			else if (value is javaNet.lang.Boolean)
			{
				w.Write(T_BOOLEAN);
				w.Write(((javaNet.lang.Boolean)value).booleanValue());
			}
			else if (value is javaNet.lang.Integer)
			{
				w.Write(T_INTEGER);
				w.Write(((javaNet.lang.Integer)value).intValue());
			}
			else if (value is javaNet.lang.Long)
			{
				w.Write(T_LONG);
				w.Write(((javaNet.lang.Long)value).longValue());
			}
			else if (value is javaNet.lang.Short)
			{
				w.Write(T_SHORT);
				w.Write(((javaNet.lang.Short)value).shortValue());
			}
			else if (value is javaNet.lang.Double)
			{
				w.Write(T_DOUBLE);
				w.Write(((javaNet.lang.Double)value).doubleValue());
			}
			else if (value is javaNet.util.Date)
			{
				w.Write(T_DATE);
				w.Write(((javaNet.util.Date)value).getTime());
			}
			else if (value is byte[])
			{
				byte[] bytes = (byte[])value;
				w.Write(T_BYTES);
				w.Write(bytes.Length);
				w.Write(bytes);
			}
			else if (value is Array && ((Array)value).Rank == 1)
			{
				Array array = (Array)value;
				w.Write(T_ARRAY);
				w.Write(array.GetType().GetElementType().AssemblyQualifiedName);
				w.Write(array.Length);
				foreach (object element in array)
					write(w, element);
			}
			else if (value.GetType() == typeof(javaNet.util.Vector))
			{
				javaNet.util.Vector vector = (javaNet.util.Vector)value;
				w.Write(T_VECTOR);
				w.Write(vector.size());
				for (int i = 0; i < vector.size(); i++)
					write(w, vector.elementAt(i));
			}
			else if (value.GetType() == typeof(javaNet.util.Hashtable))
			{
				javaNet.util.Hashtable table = (javaNet.util.Hashtable)value;
				w.Write(T_HASHTABLE);
				w.Write(table.size());
				for (javaNet.util.Enumeration keys = table.keys(); keys.hasMoreElements(); )
				{
					object key = keys.nextElement();
					write(w, key);
					write(w, table.get(key));
				}
			}
			else if (value is int)
			{
				w.Write(T_INT32);
				w.Write((int)value);
			}
			else if (value is long)
			{
				w.Write(T_INT64);
				w.Write((long)value);
			}
			else if (value is bool)
			{
				w.Write(T_BOOL);
				w.Write((bool)value);
			}
			else if (value is short)
			{
				w.Write(T_INT16);
				w.Write((short)value);
			}
			else if (value is byte)
			{
				w.Write(T_BYTE);
				w.Write((byte)value);
			}
			else if (value is char)
			{
				w.Write(T_CHAR);
				w.Write((int)(char)value);
			}
			else if (value is double)
			{
				w.Write(T_FLOAT64);
				w.Write((double)value);
			}
			else if (value is float)
			{
				w.Write(T_FLOAT32);
				w.Write((float)value);
			}
			else if (value is com.yahoo.go.app.RoadSegmentInfo)
			{
				// route points, cached with the directions (LocalManager.saveDDData)
				com.yahoo.go.app.RoadSegmentInfo s = (com.yahoo.go.app.RoadSegmentInfo)value;
				w.Write(T_ROAD_SEGMENT);
				write(w, new object[] { s.turnType, s.boundTileX1, s.boundTileY1, s.boundTileX2, s.boundTileY2, s.tileCoordsX, s.tileCoordsY, s.points, s.continuePoints });
			}
			else
			{
				throw new RecordStoreException("cannot store a " + value.GetType().FullName);
			}
		}

		private static object read(BinaryReader r)
		{
			byte tag = r.ReadByte();
			switch (tag)
			{
				case T_NULL:
					return null;
				case T_STRING:
					return r.ReadString();
				case T_JSTRING:
					return new javaNet.lang.String(r.ReadString());
				case T_BOOLEAN:
					return r.ReadBoolean() ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
				case T_INTEGER:
					return new javaNet.lang.Integer(r.ReadInt32());
				case T_LONG:
					return new javaNet.lang.Long(r.ReadInt64());
				case T_SHORT:
					return new javaNet.lang.Short(r.ReadInt16());
				case T_DOUBLE:
					return new javaNet.lang.Double(r.ReadDouble());
				case T_DATE:
					return new javaNet.util.Date(r.ReadInt64());
				case T_BYTES:
					return r.ReadBytes(r.ReadInt32());
				case T_ARRAY:
				{
					Type elementType = Type.GetType(r.ReadString(), true);
					Array array = Array.CreateInstance(elementType, r.ReadInt32());
					for (int i = 0; i < array.Length; i++)
						array.SetValue(read(r), i);
					return array;
				}
				case T_VECTOR:
				{
					int count = r.ReadInt32();
					javaNet.util.Vector vector = new javaNet.util.Vector(count);
					for (int i = 0; i < count; i++)
						vector.addElement(read(r));
					return vector;
				}
				case T_HASHTABLE:
				{
					int count = r.ReadInt32();
					javaNet.util.Hashtable table = new javaNet.util.Hashtable(count);
					for (int i = 0; i < count; i++)
					{
						object key = read(r);
						table.put(key, read(r));
					}
					return table;
				}
				case T_ROAD_SEGMENT:
				{
					object[] f = (object[])read(r);
					com.yahoo.go.app.RoadSegmentInfo s = new com.yahoo.go.app.RoadSegmentInfo(0);
					s.turnType = (int)f[0];
					s.addSegmentBounds(new int[] { (int)f[1], (int)f[2], (int)f[3], (int)f[4] });
					s.tileCoordsX = (int[])f[5];
					s.tileCoordsY = (int[])f[6];
					s.points = (short[][])f[7];
					s.continuePoints = (object[])f[8];
					return s;
				}
				case T_INT32:
					return r.ReadInt32();
				case T_INT64:
					return r.ReadInt64();
				case T_BOOL:
					return r.ReadBoolean();
				case T_INT16:
					return r.ReadInt16();
				case T_BYTE:
					return r.ReadByte();
				case T_CHAR:
					return (char)r.ReadInt32();
				case T_FLOAT64:
					return r.ReadDouble();
				case T_FLOAT32:
					return r.ReadSingle();
				default:
					throw new RecordStoreException("damaged record (type " + tag + ")");
			}
		}
	}
}
