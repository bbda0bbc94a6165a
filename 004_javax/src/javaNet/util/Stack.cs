/*
 * Builds a last-in-first-out stack on Vector, with the last list element as the top. peek, pop and
 * search lock the inherited list's SyncRoot so their multi-step reads stay consistent.
 */
using System.Collections;

namespace javaNet.util
{
    public class Stack : Vector
    {
        public Stack() : base()
        {
        }

        public bool empty()
        {
            return (size() == 0);
        }

        /// <summary>
        /// Throws EmptyStackException instead of letting an index error escape when the list is
        /// empty.
        /// </summary>
        public object peek()
        {
            lock (_arrayList.SyncRoot)
            {
                int len = size();
                if (len == 0)
                {
                    throw new EmptyStackException();
                }

                return elementAt(len - 1);
            }
        }

        public object pop()
        {
            lock (_arrayList.SyncRoot)
            {
                int len = size();
                // peek takes the same lock again, which Monitor allows; on an empty stack it
                // throws before anything is removed.
                object obj = peek();
                removeElementAt(len - 1);
                return obj;
            }
        }

        public object push(object item)
        {
            addElement(item);
            return item;
        }

        /// <summary>
        /// Returns the 1-based distance from the top, so the top element gives 1. For example, with
        /// size 5 and the last match at index 3, the result is 5 - 3 = 2; it gives -1 when nothing
        /// matches.
        /// </summary>
        public int search(object obj)
        {
            lock (_arrayList.SyncRoot)
            {
                int i = lastIndexOf(obj);
                if (i >= 0)
                    return size() - i;
            }
            return -1;
        }
    }
}
