/*
 * Wraps an ArrayList made thread-safe with ArrayList.Synchronized, so single calls on it are
 * atomic. Methods that need more than one step, such as reading the count and then indexing, also
 * take the list's SyncRoot lock so other threads cannot change the list between those steps. Stack
 * derives from this class and takes the same lock through the protected list. Equality and hashing
 * follow the elements in order, and copies and enumerations hand out the current contents.
 */
using System;
using System.Collections;
using JavaXNet10.ConvertUtils;

namespace javaNet.util
{
    public class Vector
    {
        /// <summary>
        /// Protected so Stack can lock the same SyncRoot; it is only ever assigned a synchronized
        /// wrapper.
        /// </summary>
        protected readonly ArrayList _arrayList;

        public Vector()
        {
            _arrayList = ArrayList.Synchronized(new ArrayList());
        }

        public Vector(int initialCapacity)
        {
            _arrayList = ArrayList.Synchronized(new ArrayList(initialCapacity));
        }

        /// <summary>
        /// The increment argument is accepted but plays no part in how the list grows.
        /// </summary>
        public Vector(int initialCapacity, int capacityIncrement)
        {
            _arrayList = ArrayList.Synchronized(new ArrayList(initialCapacity));
        }

        public void addElement(object obj)
        {
            _arrayList.Add(obj);
        }

        public int capacity()
        {
            return _arrayList.Capacity;
        }

        public bool contains(object elem)
        {
            return _arrayList.Contains(elem);
        }

        public void copyInto(object[] anArray)
        {
            _arrayList.CopyTo(anArray);
        }

        public object elementAt(int index)
        {
            return _arrayList[index];
        }

        public Enumeration elements()
        {
            return new EnumeratorFromArrayList(_arrayList);
        }

        /// <summary>
        /// Only ever grows the capacity, so a smaller request leaves it unchanged.
        /// </summary>
        public void ensureCapacity(int minCapacity)
        {
            lock (_arrayList.SyncRoot)
            {
                if (minCapacity > _arrayList.Capacity)
                {
                    _arrayList.Capacity = minCapacity;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            Vector objVector = obj as Vector;
            if (objVector == null)
            {
                return false;
            }

            // The other vector is copied before this one's lock is taken, so only one lock is held
            // at a time.
            object[] other = objVector._arrayList.ToArray();
            lock (_arrayList.SyncRoot)
            {
                if (other.Length != size())
                {
                    return false;
                }

                bool eq = true;
                for (int i = 0; i < _arrayList.Count; i++)
                {
                    // object.Equals treats two nulls as equal and a null against a value as
                    // unequal.
                    if (!object.Equals(_arrayList[i], other[i]))
                    {
                        eq = false;
                        break;
                    }
                }
                return eq;
            }
        }

        public object firstElement()
        {
            return _arrayList[0];
        }

        public override int GetHashCode()
        {
            lock (_arrayList.SyncRoot)
            {
                int hash = 1;
                for (int i = 0; i < _arrayList.Count; i++)
                {
                    object o = _arrayList[i];
                    // Starts at 1 and folds in 31 times the running value plus each element's
                    // hash, with null counting as 0. For example, a single null element gives 31 *
                    // 1 + 0 = 31.
                    hash = unchecked(31 * hash + (o == null ? 0 : o.GetHashCode()));
                }
                return hash;
            }
        }

        public int indexOf(object elem)
        {
            return _arrayList.IndexOf(elem);
        }

        public int indexOf(object elem, int index)
        {
            lock (_arrayList.SyncRoot)
            {
                // Searches from index to the end of the list; the count is what remains after
                // index.
                return _arrayList.IndexOf(elem, index, _arrayList.Count - index);
            }
        }

        public void insertElementAt(object obj, int index)
        {
            _arrayList.Insert(index, obj);
        }

        public bool isEmpty()
        {
            return _arrayList.Count == 0;
        }

        public object lastElement()
        {
            lock (_arrayList.SyncRoot)
            {
                return _arrayList[_arrayList.Count - 1];
            }
        }

        public int lastIndexOf(object elem)
        {
            lock (_arrayList.SyncRoot)
            {
                // On an empty list the start index is -1, so the loops below do not run and the
                // result is -1.
                return lastIndexOf(elem, _arrayList.Count - 1);
            }
        }

        public int lastIndexOf(object elem, int index)
        {
            lock (_arrayList.SyncRoot)
            {

                int retpos = -1;
                // A null target is matched by reference, so Equals is never called on null.
                if (elem == null)
                {
                    for (int i = index; i >= 0; i--)
                    {
                        if (_arrayList[i] == null)
                        {
                            retpos = i;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = index; i >= 0; i--)
                    {
                        // Equals is called on the searched value, which is not null here, so a
                        // null entry is simply not a match.
                        if (elem.Equals(_arrayList[i]))
                        {
                            retpos = i;
                            break;
                        }
                    }
                }

                return retpos;
            }
        }

        public void removeAllElements()
        {
            _arrayList.Clear();
        }

        /// <summary>
        /// Removes only the first match and reports whether one was found.
        /// </summary>
        public bool removeElement(object obj)
        {
            lock (_arrayList.SyncRoot)
            {
                int pos = _arrayList.IndexOf(obj);
                if (pos >= 0)
                {
                    _arrayList.RemoveAt(pos);
                    return true;
                }
                return false;
            }
        }

        public void removeElementAt(int index)
        {
            _arrayList.RemoveAt(index);
        }

        public void setElementAt(object obj, int index)
        {
            _arrayList[index] = obj;
        }

        /// <summary>
        /// Shrinking drops elements from the end. Growing appends nulls; for example, a size of 3
        /// grown to 5 gains two nulls.
        /// </summary>
        public void setSize(int newSize)
        {
            lock (_arrayList.SyncRoot)
            {
                if (_arrayList.Count > newSize)
                {
                    _arrayList.RemoveRange(newSize, _arrayList.Count - newSize);
                }
                else if (newSize != _arrayList.Count)
                {
                    object[] dummyObject = new object[newSize - _arrayList.Count];
                    _arrayList.AddRange(dummyObject);
                }
            }
        }

        public int size()
        {
            return _arrayList.Count;
        }

        public override string ToString()
        {
            lock (_arrayList.SyncRoot)
            {
                string str = "[";

                for (int index = 0; index < _arrayList.Count; index++)
                {
                    // A null element is concatenated as an empty string, so [a, null] prints as
                    // "[a, ]".
                    str += _arrayList[index];
                    if (index != _arrayList.Count - 1)
                    {
                        str += ", ";
                    }
                }

                str += "]";
                return str;
            }
        }

        public void trimToSize()
        {
            _arrayList.TrimToSize();
        }

        /// <summary>
        /// Same as copyInto but accepts any Array, starting the copy at the array's index 0.
        /// </summary>
        public void CopyTo(Array anArray)
        {
            _arrayList.CopyTo(anArray);
        }

        public int IndexOf(object elem)
        {
            return indexOf(elem);
        }
    }
}
