using java = javaNet;

namespace com.yahoo.go.util
{
	/// <summary> A Least-Recently-Used cache which supports efficient retrieval, insertion,
	/// deletion, retrieval-with-timestamp-refreshing, and containment checks, in that
	/// order of priority. The LRUCache has no limit on the number of items it can
	/// contain; if you plan to insert an arbitrarily large number of items, it might
	/// be necessary to remove items periodically using remove or clear to avoid
	/// memory limitations.
	/// 
	/// </summary>
    public class LRUCache
    {
        internal const int MBOOSTER_MAX_INSTANCES = 20;
        
        /// <summary>
        /// Key of the latest failed lookup. put compares it by reference and skips its duplicate
        /// search only for that same object.
        /// </summary>
        private object m_LastNotFound = null;
        private int m_ItemCount = 0;
        /// <summary>
        /// Keys sit at even indices with the value in the next slot. Pair 0 is the most recently
        /// used, and only the first m_ItemCount pairs are live.
        /// </summary>
        private object[] m_Items;

        /// <summary> Constructs a new LRU cache with the provided initial capacity (measured as
        /// the number of key-value pairs which can be stored in the cache).
        /// </summary>
        public LRUCache(int capacity)
        {
            // Capacity is fixed. Once it is full, put evicts the least recently used pair.
            m_Items = new object[capacity * 2];
        }

        /// <summary> Clears all items in the cache.
        /// </summary>
        public virtual void clear()
        {
            lock (this)
            {
                int size = m_ItemCount * 2;
                while (size > 0)
                {
                    size--;
                    m_Items[size] = null;
                }
                
                m_ItemCount = 0;
                m_LastNotFound = null;
            }
        }

        /// <summary> Adds the key-value pair to the cache in the most recently used slot and
        /// returns the old value for the given key if it was previously present;
        /// otherwise, returns null.
        /// </summary>
        public virtual object put(object key, object value_Renamed)
        {
			lock (this)
			{
				int count = m_ItemCount * 2;
				// Empty cache: there is nothing to search or shift, so the pair goes straight into
				// slot 0.
				if (count == 0)
				{
					m_ItemCount = 1;
				}
                else
                {
                    if (key != m_LastNotFound)
                    {
                        // First check for an older item with the same key
                        for (int i = 0; i < count; i += 2)
                        {
                            object tmpKey = m_Items[i];
                            // Equals is called on each stored key, so stored keys must be
                            // non-null.
                            if (tmpKey.Equals(key))
                            {
                                // Remove the old item with this key
                                object tmpValue = m_Items[i + 1];
                                // Move the values
                                if (i > 0)
                                {
                                    // Shifts the i slots in front of the match up one pair,
                                    // overwriting the old pair. The count stays the same.
                                    java.lang.System.arraycopy(m_Items, 0, m_Items, 2, i);
                                }
                                // Insert at front
                                m_Items[0] = key;
                                m_Items[1] = value_Renamed;
                                return tmpValue;
                            }
                        }
                    }

                    // When full, the shift overwrites the last pair, which evicts the least
                    // recently used item.
                    if (count >= m_Items.Length)
                    {
                        // Move but don't change count
                        java.lang.System.arraycopy(m_Items, 0, m_Items, 2, count - 2);
					}
					else
					{
						// Move values and increment count
						java.lang.System.arraycopy(m_Items, 0, m_Items, 2, count);
						m_ItemCount++;
					}
				}
				
				// Set the key and value
                m_Items[0] = key;
                m_Items[1] = value_Renamed;
				m_LastNotFound = null; // Adding an item invalidates the m_LastNotFound optimization
				return null;
			}
		}
		
		/// <summary> Returns the value corresponding to the provided key, if present;
		/// otherwise, returns null.
		/// </summary>
		public virtual object get(object key)
		{
			lock (this)
			{
				// Linear search for the given key
				for (int i = 0, count = m_ItemCount * 2; i < count; i += 2)
				{
					object tmpKey = m_Items[i];
					if (tmpKey.Equals(key))
					{
						return m_Items[i + 1];
					}
				}
				// Remembered so that a following put of the same key can skip its search.
				m_LastNotFound = key;
				return null;
			}
		}
		
		/// <summary> Returns the value corresponding to the provided key and "refreshes"
		/// that key, pushing the key to the most-recently-used position; if the key
		/// does not exist, returns null.
		/// </summary>
		public virtual object getAndRefresh(object key)
		{
			lock (this)
			{
				// Linear search for the given key
				for (int i = 0, count = m_ItemCount * 2; i < count; i += 2)
				{
					object tmpKey = m_Items[i];
					if (tmpKey.Equals(key))
					{
						object value_Renamed = m_Items[i + 1];
						// Refresh the value
						if (i > 0)
						{
							// Pairs ahead of the match move up one pair, covering the match's old
							// slots.
							java.lang.System.arraycopy(m_Items, 0, m_Items, 2, i);
							m_Items[0] = key;
							m_Items[1] = value_Renamed;
						}
						return value_Renamed;
					}
				}
				m_LastNotFound = key;
				return null;
			}
		}

		/// <summary> Removes the value corresponding to the provided key if the key is
		/// in the cache, and returns it; if the supplied key is not present,
		/// returns null.
		/// </summary>
		public virtual object remove(object key)
		{
			lock (this)
			{
				// Linear search for the given key
				for (int i = 0, count = m_ItemCount * 2; i < count; i += 2)
				{
					object tmpKey = m_Items[i];
					if (tmpKey.Equals(key))
					{
						object value_Renamed = m_Items[i + 1];
						// Remove the item
						m_ItemCount--;
						int length = m_ItemCount * 2;
						// Move following items down
						java.lang.System.arraycopy(m_Items, i + 2, m_Items, i, length - i);
						// Clears the now-unused last pair so its objects can be collected.
						m_Items[length] = null;
                        ++length;
                        m_Items[length] = null;
						return value_Renamed;
					}
				}
				return null;
			}
		}
		
		/// <summary> Returns true if the provided key exists in the cache; otherwise,
		/// returns false.
		/// </summary>
        public virtual bool containsKey(object key)
        {
			lock (this)
			{
				// Linear search for the given key
				for (int i = 0, count = m_ItemCount * 2; i < count; i += 2)
				{
					object tmpKey = m_Items[i];
					if (tmpKey.Equals(key))
					{
						return true;
					}
				}
				m_LastNotFound = key;
				return false;
			}
		}

		/// <summary> Refreshes the timestamp of the given key, if that key is present in the
		/// cache. Otherwise, does nothing.
		/// </summary>
		public virtual void refresh(object key)
		{
			lock (this)
			{
				// C# lock is re-entrant, so taking it again inside getAndRefresh does not block.
				getAndRefresh(key);
			}
		}
		
		/// <summary> Returns an array of keys which currently exist in the cache. The keys are
		/// ordered from most-recently used to least-recently used.
		/// </summary>
		public virtual object[] getKeys()
		{
			object[] keys;
			lock (this)
			{
                int size = m_ItemCount;
				keys = new object[size];
				
				while (size > 0)
				{
					size--;
					keys[size] = m_Items[size * 2];
				}
			}
			return keys;
		}

		/// <summary> Removes least-recently used items from the cache until the number of items
		/// is reduced to the supplied value.
		/// </summary>
        public virtual void reduce(int numberOfItemsToRetain)
        {
			lock (this)
			{
                while (m_ItemCount > numberOfItemsToRetain)
                {
                    // The trailing pairs are the least recently used, so removing from the end
                    // needs no shifting.
                    int junk = m_ItemCount * 2;

                    junk--;
                    m_Items[junk] = null;

                    junk--;
                    m_Items[junk] = null;

                    // Cache size was reduced
                    m_ItemCount--;
                }
			}
		}

		/// <summary> Returns the number of items in the cache.
		/// </summary>
        public virtual int size()
        {
            return m_ItemCount;
        }

        /// <summary> Tests whether the cache size is 0.
        /// </summary>
        public virtual bool isEmpty()
        {
            return m_ItemCount == 0;
        }
    }
}
