/*
 * Wraps System.Collections.Hashtable behind Java-style methods. Steps that read and then write,
 * such as put and remove, run under the inner table's SyncRoot lock, as do equality, hashing and
 * string building. Enumerations come from DotNetEnumeratorWrapper over the inner keys or values.
 */
using System;
using System.Collections;
using JavaXNet10.ConvertUtils;

namespace javaNet.util
{
    public class Hashtable
    {
        private readonly System.Collections.Hashtable _ht;

        public Hashtable()
        {
            _ht = new System.Collections.Hashtable();
        }

        public Hashtable(int initialCapacity)
        {
            _ht = new System.Collections.Hashtable(initialCapacity);
        }

        public virtual void clear()
        {
            _ht.Clear();
        }

        /// <summary>
        /// Searches values, not keys, so it scans the whole table.
        /// </summary>
        public bool contains(object value)
        {
            return _ht.ContainsValue(value);
        }

        public bool containsKey(object key)
        {
            return _ht.ContainsKey(key);
        }

        public Enumeration elements()
        {
            return new DotNetEnumeratorWrapper(_ht.Values.GetEnumerator(), _ht.SyncRoot);
        }

        /// <summary>
        /// Gives null both for a missing key and for a key whose stored value is null.
        /// </summary>
        public object get(object key)
        {
            lock (_ht.SyncRoot)
            {
                return _ht.ContainsKey(key) ? _ht[key] : null;
            }
        }

        public bool isEmpty()
        {
            return _ht.Count == 0;
        }

        public Enumeration keys()
        {
            return new DotNetEnumeratorWrapper(_ht.Keys.GetEnumerator());
        }

        /// <summary>
        /// Returns the value the key held before, or null if it was absent, so callers can tell a
        /// replacement from a new entry.
        /// </summary>
        public virtual object put(object key, object value)
        {
            lock (_ht.SyncRoot)
            {
                object retobj = null;
                if (_ht.ContainsKey(key))
                {
                    retobj = _ht[key];
                }

                _ht[key] = value;
                return retobj;
            }
        }

        /// <summary>
        /// Returns the removed value, or null if the key was absent; the lookup and the removal
        /// share one lock so no other writer can slip between them.
        /// </summary>
        public virtual object remove(object key)
        {
            lock (_ht.SyncRoot)
            {
                object retobj = null;
                if (_ht.ContainsKey(key))
                {
                    retobj = _ht[key];
                    _ht.Remove(key);
                }

                return retobj;
            }
        }

        public int size()
        {
            return _ht.Count;
        }

        public override bool Equals(object o)
        {
            lock (_ht.SyncRoot)
            {
                if (this == o)
                {
                    return true;
                }

                // Tables of different sizes are rejected before any key is read, which also lets
                // the loop below rely on the second enumeration never running out first.
                Hashtable compareTo = o as Hashtable;
                if (compareTo == null || compareTo.size() != size())
                {
                    return false;
                }

                // Keys are paired by position in each table's enumeration order, and every pair
                // must be equal for the tables to match.
                Enumeration ke1 = keys();
                Enumeration ke2 = compareTo.keys();
                while (ke1.hasMoreElements())
                {
                    object key1 = ke1.nextElement();
                    object key2 = ke2.nextElement();
                    if (!key1.Equals(key2))
                    {
                        return false;
                    }

                    // The other table is read without its lock, so no two locks are held at once.
                    if (!object.Equals(get(key1), compareTo._ht[key2]))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Sums key hash XOR value hash over all entries, with a null value counting as 0; addition
        /// makes the result independent of entry order. For example, key hash 5 with value hash 3
        /// adds 6.
        /// </summary>
        public override int GetHashCode()
        {
            lock (_ht.SyncRoot)
            {
                int hash = 0;
                foreach (DictionaryEntry e in _ht)
                {
                    hash += e.Key.GetHashCode() ^ (e.Value == null ? 0 : e.Value.GetHashCode());
                }
                return hash;
            }
        }

        public override string ToString()
        {
            lock (_ht.SyncRoot)
            {
                string returnVal = "{";

                Enumeration keys = this.keys();
                int count = _ht.Count;
                while (keys.hasMoreElements())
                {
                    object key = keys.nextElement();
                    returnVal += key + "=" + this.get(key);
                    // The countdown puts a separator only between entries, so two entries give
                    // "{a=1, b=2}" and an empty table gives "{}".
                    if (--count > 0)
                    {
                        returnVal += ", ";
                    }
                }

                returnVal += "}";
                return returnVal;
            }
        }
    }
}
