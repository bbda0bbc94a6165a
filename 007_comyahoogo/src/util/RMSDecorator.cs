/*
 * Puts a size-bounded in-memory cache of deserialized objects in front of a record store whose
 * real reads, writes and deletes are left to subclasses through the abstract overloads that take
 * an int[] size. The public getObject, storeObject and deleteObject first check or update a
 * hashtable keyed by name and a circular doubly linked list hung from a sentinel root, then call
 * the backend. New and just-read entries are linked in just before the root, so root.next is the
 * least recently used and is evicted first. Cache changes lock on m_memHashtable, and the public
 * get, store and delete calls need init to have run first.
 */
namespace com.yahoo.go.util
{
	using System;
	using javaNet.lang;
	using System = global::System;
	using javaNet.util;

	abstract public class RMSDecorator
	{
		private void  InitBlock()
		{
			m_memCacheRoot = new HeaderEntry("mem", 0, 0, 0);
		}
		/// <summary>
		/// Counts public getObject calls made after init; it is the divisor in getCacheHitRatio.
		/// </summary>
		private int s_cacheAccesses = 0;
		private int s_cacheHits = 0;
		
		/// <summary> A least-recently-used cache for deserialized data</summary>
		private javaNet.util.Hashtable m_memHashtable = new javaNet.util.Hashtable();
		
		/// <summary> Cache metadata</summary>
		private int m_memCacheSize = 0;
		/// <summary>
		/// Sentinel of the circular recency list; an empty cache is the root linked to itself.
		/// </summary>
		private HeaderEntry m_memCacheRoot;
		
		/// <summary>
		/// Half of RMS_MemCacheSize, set in the static constructor, so no single cached object can
		/// use more than half of the budget.
		/// </summary>
		private static readonly int MAX_MEM_OBJECT_SIZE;
		
		/// <summary>RMS is successfully initialized </summary>
		private bool s_initialized = false;
		
		public class HeaderEntry
		{
			internal System.String name;
			internal int storeNumber;
			internal int recordNumber;
			internal HeaderEntry next;
			internal HeaderEntry previous;
			public System.Object cached;
			internal int size;
			
			/// <summary>
			/// A new entry links to itself, which makes the sentinel root an empty ring. The store
			/// and record numbers are always passed as 0 in this class.
			/// </summary>
			public HeaderEntry(System.String name, int storeNumber, int recordNumber, int size)
			{
				this.name = name;
				this.storeNumber = storeNumber;
				this.recordNumber = recordNumber;
				this.size = size;
				next = this;
				previous = this;
			}
			
			public override System.String ToString()
			{
				System.Object[] params_Renamed = new System.Object[8];
				params_Renamed[0] = "HeaderEntry:";
				params_Renamed[1] = name;
				params_Renamed[2] = " store:";
				params_Renamed[3] = (System.Int32) storeNumber;
				params_Renamed[4] = " rec:";
				params_Renamed[5] = (System.Int32) recordNumber;
				params_Renamed[6] = " size: ";
				params_Renamed[7] = (System.Int32) size;
				return System.String.Concat(params_Renamed);
			}
		}
		
		public RMSDecorator()
		{
			InitBlock();
		}


		/// <summary>
		/// Splices newEntry in between root.previous and root, which is the most recently used end,
		/// and bumps root.size on each insertion. Callers must unlink the entry first when it is
		/// already in the ring.
		/// </summary>
		private  void  addFirst(HeaderEntry newEntry, HeaderEntry root)
		{
			lock (m_memHashtable)
			{
				root.size++;
				newEntry.next = root;
				newEntry.previous = root.previous;
				newEntry.previous.next = newEntry;
				newEntry.next.previous = newEntry;
			}
		}
		
		/// <summary>
		/// Unlinks the named entry, drops its object reference and takes its size off the total. A
		/// name that is not cached is ignored.
		/// </summary>
		private void  removeObjectFromMemCache(System.String name)
		{
			lock (m_memHashtable)
			{
				HeaderEntry entry = (HeaderEntry) m_memHashtable.remove(name);
				if (entry != null)
				{
					entry.previous.next = entry.next;
					entry.next.previous = entry.previous;
					entry.cached = null;
					m_memCacheSize -= entry.size;
				}
			}
		}
		
		private void  addToMemCache(HeaderEntry entry, System.Object storable)
		{
			// Example with a budget of 100 (limit 50): an object of size 60 is not cached, and any
			// older copy under the same name is removed so a stale value is not served.
			lock (m_memHashtable)
			{
				// Overlarge object. Remove from cache if it happens to be there
				if (entry.size > MAX_MEM_OBJECT_SIZE)
				{
					HeaderEntry oldEntry = (HeaderEntry) m_memHashtable.remove(entry.name);
					if (oldEntry != null)
					{
						oldEntry.previous.next = oldEntry.next;
						oldEntry.next.previous = oldEntry.previous;
						oldEntry.cached = null;
						m_memCacheSize -= oldEntry.size;
					}
					return ;
				}
				
				m_memHashtable.put(entry.name, entry);
				entry.cached = storable;
				addFirst(entry, m_memCacheRoot);
				
				m_memCacheSize += entry.size;
				// Evicts from root.next, the least recently used entry, until the total fits or
				// the ring is empty. Example: a total of 90 plus 30 gives 120, and evicting an
				// entry of size 25 leaves 95, which stops the loop.
				while (m_memCacheSize > com.yahoo.go.util.PhoneConstants.RMS_MemCacheSize && m_memCacheRoot != m_memCacheRoot.next)
				{
					HeaderEntry toDelete = m_memCacheRoot.next;
					toDelete.previous.next = toDelete.next;
					toDelete.next.previous = toDelete.previous;
					toDelete.cached = null;
					m_memHashtable.remove(toDelete.name);
					m_memCacheSize -= toDelete.size;
				}
			}
		}
		
		public virtual void  init(bool clean, bool cleanProtectedData)
		{
			if (!s_initialized)
			{
				// Backend init runs only once until close or reset clears the flag.
				init();
				s_initialized = true;
			}
			
			if (clean || cleanProtectedData)
			{
				// reset ends by calling init(false, false), so this does not loop.
				reset(cleanProtectedData);
			}
		}
		
		public virtual void  close()
		{
			if (s_initialized)
			{
				// The flag is cleared before closeRMS, so get, store and delete refuse work from
				// this point on.
				s_initialized = false;
				closeRMS();
			}
			;
		}
		
		public virtual void  commitWhileIdle()
		{
			// Only drops the in-memory cache. A new root leaves the old entries unreachable, and
			// later reads go to the backend.
			if (com.yahoo.go.util.PhoneConstants.RMS_StoreCachedData == true)
			{
				// Replaces the list root and empties the hashtable and m_memCacheSize with it.
				lock (m_memHashtable)
				{
					m_memCacheRoot = new HeaderEntry("mem", 0, 0, 0);
					m_memHashtable.clear();
					m_memCacheSize = 0;
				}
			}
		}
		
		public virtual bool reset(bool eraseProtectedData)
		{
			System.Object oldProtectedData = null;
			
			// retain protected data while clearing
			if (!eraseProtectedData)
			{
				// Read before close(), because getObject returns null when not initialized.
				int[] readSize = new int[1];
				oldProtectedData = getObject("ProtectedLoginData", 0, readSize);
			}
			
			close();
			deleteData(eraseProtectedData);
			
			// restore protected data
			if (!eraseProtectedData && oldProtectedData != null)
			{
				int[] size = new int[1];
				// Uses the backend overload directly, since the public storeObject would refuse
				// while s_initialized is false after close().
				storeObject("ProtectedLoginData", oldProtectedData, (System.Byte) 0, 0, size);
			}
			
			lock (m_memHashtable)
			{
				m_memCacheRoot = new HeaderEntry("mem", 0, 0, 0);
				m_memHashtable.clear();
				m_memCacheSize = 0;
				// Clearing the flag makes the following init(false, false) call the backend init()
				// again.
				s_initialized = false;
			}
			
			init(false, false);
			
			return true;
		}
		
		public virtual bool hasObject(System.String name)
		{
			HeaderEntry memEntry = (HeaderEntry) m_memHashtable.get(name);
			if (memEntry != null && memEntry.cached != null)
				return true;
			else
				return _hasObject(name);
		}
		
		public virtual System.Object getObject(System.String name, int priority)
		{
			if (!s_initialized)
			{
				DEBUG_PRINT("Not initialized");
				return null;
			}
			
			// Return the cached objects if they exist
			System.Object ret = null;
			// On a hit the entry is unlinked and relinked before the root, which marks it most
			// recently used.
			s_cacheAccesses++;
			lock (m_memHashtable)
			{
				HeaderEntry entry = (HeaderEntry) m_memHashtable.get(name);
				if (entry != null && entry.cached != null)
				{
					ret = entry.cached;
					
					entry.previous.next = entry.next;
					entry.next.previous = entry.previous;
					
					addFirst(entry, m_memCacheRoot);
					
					if (ret != null)
						s_cacheHits++;
					return ret;
				}
			}
			
			lock (this)
			{
				int[] size = new int[1];
				// On a miss the backend fills size[0], and that size is used for the cache
				// accounting of the new entry.
				ret = getObject(name, priority, size);
				
				if (ret != null)
				{
					HeaderEntry entry = new HeaderEntry(name, 0, 0, size[0]);
					addToMemCache(entry, ret);
				}
			}
			
			if (ret != null)
				s_cacheHits++;
			return ret;
		}

		public virtual bool storeObject(System.String name, System.Object storable, System.Byte cat, int priority)
		{
			return storeObject(name, storable, cat, priority, true);
		}
		
		public virtual bool storeObject(System.String name, System.Object storable, System.Byte cat, int priority, bool memCached)
		{
			if (!s_initialized)
			{
				DEBUG_PRINT("Not initialized");
				return false;
			}
			
			int[] size = new int[1];
			bool retVal = storeObject(name, storable, cat, priority, size);
			if (!retVal)
			{
				// Only priority 1 makes a failed store throw; other priorities just return false.
				if (priority == 1)
				{
					DEBUG_PRINT("Cannot store essential appdata: %s size: %d");
					throw new System.SystemException("Cannot store essential app data");
				}
			}
			else if (memCached)
			{
				HeaderEntry memEntry = new HeaderEntry(name, 0, 0, size[0]);
				addToMemCache(memEntry, storable);
			}
			else
				removeObjectFromMemCache(name);
			
			return retVal;
		}
		
		public virtual bool deleteObject(System.String name, int priority)
		{
			DEBUG_PRINT("DELETE OBJECT: %1 %2", new System.Object[]{name, new javaNet.lang.Integer(priority)});
			
			if (!s_initialized)
			{
				DEBUG_PRINT("Not initialized");
				return false;
			}
			
			HeaderEntry memEntry;
			lock (m_memHashtable)
			{
				// The cache entry is removed before the backend delete, so a failed delete still
				// leaves the name uncached.
				memEntry = (HeaderEntry) m_memHashtable.remove(name);
				if (memEntry != null)
				{
					memEntry.previous.next = memEntry.next;
					memEntry.next.previous = memEntry.previous;
					m_memCacheSize -= memEntry.size;
				}
			}
			
			int[] size = new int[1];
			bool retVal = deleteObject(name, priority, size);
			
			return retVal;
		}
		
		public virtual System.Object getProtectedObject(System.String name)
		{
			return getObject(name, 0);
		}
		
		public virtual void  deleteProtectedObject(System.String name)
		{
			deleteObject(name, 0);
		}
		
		public virtual void  storeProtectedObject(System.String name, System.Object storable)
		{
			storeObject(name, storable, (System.Byte) 0, 0);
		}
		
		public virtual System.Object getProtectedObjectBeforeInit(System.String name)
		{
			if (!s_initialized)
			{
				// Runs backend init without the reset path and marks the store initialized so
				// getObject proceeds.
				init();
			}
			
			s_initialized = true;
			return getObject(name, 0);
		}
		
		public virtual System.String getDebugStats()
		{
			javaNet.lang.StringBuffer ret = new javaNet.lang.StringBuffer();
			ret.append((javaNet.lang.String) ("avail: " + getStorageAvailable() + "\n"));
			ret.append((javaNet.lang.String) ("used: " + getStorageUsed() + "\n"));
			ret.append((javaNet.lang.String) ("memsize: " + m_memCacheSize + "\n"));
			ret.append((javaNet.lang.String) ("memcount: " + m_memHashtable.size() + "\n"));
			
			return ret.ToString();
		}

        public virtual float getCacheHitRatio()
		{
			// With no accesses the ratio is 1.0; for example 3 hits out of 4 accesses give 0.75.
			if (s_cacheAccesses == 0)
				return 1.0f;
			return (float) s_cacheHits / s_cacheAccesses;
		}
		
		public virtual int getCacheAccessCount()
		{
			return s_cacheAccesses;
		}
		
		public virtual void  resetCacheStats()
		{
			s_cacheAccesses = 0;
			s_cacheHits = 0;
		}
		
		public virtual int getStorageUsed()
		{
			return getTotalSize();
		}
		
		public virtual int getStorageAvailable()
		{
			return getSizeAvailable();
		}
		
		/// <summary>
		/// Backend operations write the stored or read size into size[0]; the public wrappers use
		/// it to account the cache.
		/// </summary>
		public abstract System.Object getObject(System.String name, int priority, int[] size);

		public abstract bool deleteObject(System.String name, int priority, int[] size);

		public abstract bool storeObject(System.String name, System.Object storable, System.Byte category, int priority, int[] size);

		public abstract void  init();

		public abstract void  createStore(System.String versionId, int version);

		public abstract int getTotalSize();

		public abstract void  scanStoreForConsistency();

		public abstract bool contains(System.String name);

		public abstract int getSizeAvailable();

		public abstract bool ddStoreObject(System.String nameNotEncoded, System.Object storable);

		public abstract System.Object ddGetObject(System.String nameNotEncoded);

		public abstract void  closeRMS();

		public abstract void  deleteData(bool eraseProtectedData);

		public abstract bool _hasObject(System.String name);
		
		/// <summary>
		/// Prefixes messages with the class name before logging.
		/// </summary>
		private static void  DEBUG_PRINT(System.String message)
		{
			DebugHelper.log(1024, "[" + "RMSDecorator" + "] " + message);
		}

		private static void  DEBUG_PRINT(System.String message, System.Object[] values)
		{
			DebugHelper.log(1024, "[" + "RMSDecorator" + "] " + message, values);
		}
		static RMSDecorator()
		{
			// Example: a RMS_MemCacheSize of 100 gives a per-object limit of 50.
			MAX_MEM_OBJECT_SIZE = com.yahoo.go.util.PhoneConstants.RMS_MemCacheSize / 2;
		}
	}
}
