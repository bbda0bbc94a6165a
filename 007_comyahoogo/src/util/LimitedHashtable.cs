/*
 * Keeps a hashtable capped at a maximum number of keys and drops the least recently used ones. A
 * parallel vector holds the keys in recency order, newest at index 0. Each override updates table
 * and vector together under a lock on the instance, and only put and refresh move a key to the
 * front.
 */
using javaNet.util;

namespace com.yahoo.go.util
{
    /**
    * A very simple LRU cache with a fixed maximum limit.
    */
    public class LimitedHashtable : Hashtable
    {

        private Vector m_lru = null;

        private int m_maxCapacity = 3;
        public LimitedHashtable(int initialCapacity, int maxCapacity) : base(initialCapacity)
        {
            m_maxCapacity = maxCapacity;
            m_lru = new Vector(2, 2);
        }
        public LimitedHashtable(int maxCapacity)
        {
            m_maxCapacity = maxCapacity;
            m_lru = new Vector(2, 2);
        }

        public override void clear()
        {
            lock (this)
            {
                base.clear();
                m_lru.removeAllElements();
            }
        }

        public override object put(object key, object value)
        {
            lock (this)
            {
                object retVal = base.put(key, value);
                // Removing the key first keeps each key in the vector once, so putting an existing
                // key moves it instead of duplicating it.
                m_lru.removeElement(key);
                m_lru.insertElementAt(key, 0);
                if (m_lru.size() > m_maxCapacity)
                {
                    int i = m_lru.size();
                    // Trims from the tail: with capacity 3 and keys [D,C,B,A], i starts at 4,
                    // drops A from the table, then stops at 3.
                    while (i-- > m_maxCapacity)
                    {
                        base.remove(m_lru.elementAt(i));
                    }
                    m_lru.setSize(m_maxCapacity);
                }
                return retVal;
            }
        }

        public override object remove(object key)
        {
            lock (this)
            {
                object value = base.remove(key);
                m_lru.removeElement(key);
                return value;
            }
        }

        public virtual void refresh(object key)
        {
            lock (this)
            {
                if (base.containsKey(key))
                {
                    m_lru.removeElement(key);
                    m_lru.insertElementAt(key, 0);
                }
            }
        }

        public virtual void reduce(int numberOfItemsToRetain)
        {
            lock (this)
            {
                if (numberOfItemsToRetain > 0)
                {
                    int lruSize = m_lru.size();
                    while (lruSize-- > numberOfItemsToRetain)
                    {
                        // Uses this class's remove, which also drops the key from the vector;
                        // counting down from the end keeps the index valid as the tail shrinks.
                        remove(m_lru.elementAt(lruSize));
                    }
                }
                else
                {
                    clear();
                }
            }
        }
    }
}
