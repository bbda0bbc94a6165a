using System;

namespace com.yahoo.go.util
{
	/// <summary>
	/// Holds downloaded data (icons) in memory and writes it to the data store later, when the
	/// UI timer is idle (startStoring), so a download does not wait for the record store.
	/// Until then getFromCache serves it.
	/// </summary>
	public class DelayedStoreCache
	{
		private static DelayedStoreCache s_instance = null;

		private javaNet.util.Hashtable m_waiting = new javaNet.util.Hashtable();

		public static DelayedStoreCache instance()
		{
			lock (typeof(DelayedStoreCache))
			{
				if (s_instance == null)
				{
					s_instance = new DelayedStoreCache();
				}
				return s_instance;
			}
		}

		public virtual void putIntoCache(String key, Object data)
		{
			lock (m_waiting)
			{
				m_waiting.put(key, data);
			}
		}

		public virtual Object getFromCache(String key)
		{
			lock (m_waiting)
			{
				return m_waiting.get(key);
			}
		}

		public virtual bool containsObject(String key)
		{
			lock (m_waiting)
			{
				return m_waiting.containsKey(key);
			}
		}

		/// <summary>
		/// Writes the waiting entries to the data store. An entry that cannot be stored is
		/// dropped; it is downloaded again when it is next needed.
		/// </summary>
		public virtual void startStoring()
		{
			Object[] keys;
			lock (m_waiting)
			{
				if (m_waiting.isEmpty())
					return;
				keys = new Object[m_waiting.size()];
				int i = 0;
				for (javaNet.util.Enumeration e = m_waiting.keys(); e.hasMoreElements(); )
					keys[i++] = e.nextElement();
			}
			for (int i = 0; i < keys.Length; i++)
			{
				Object data = getFromCache((String)keys[i]);
				StorageManager.storeDataObject_NE((String)keys[i], data, 0);
				lock (m_waiting)
				{
					if (m_waiting.get(keys[i]) == data)
						m_waiting.remove(keys[i]);
				}
			}
		}

		/// <summary>Drops the entries not yet stored (to free memory).</summary>
		public static void clearCache()
		{
			DelayedStoreCache cache = instance();
			lock (cache.m_waiting)
			{
				cache.m_waiting.clear();
			}
		}
	}
}
