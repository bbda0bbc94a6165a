// Stands in for Microsoft.WindowsMobile.PocketOutlook.PimItem (Windows Mobile 5 SDK): the base
// of Pocket Outlook items. Its non-public Item property is the item's native interface pointer
// on the device; here it is a handle that names the item in a table (PimItem.FromHandle).
// (partial: other parts of the stand-in may add members in their own files.)
using System;
using System.Collections;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public abstract partial class PimItem
    {
        private static Hashtable _handles = Hashtable.Synchronized(new Hashtable());
        private static int _nextHandle = 0;
        private IntPtr _item;

        internal IntPtr Item
        {
            get
            {
                lock (_handles)
                {
                    if (_item == IntPtr.Zero)
                    {
                        _item = new IntPtr(++_nextHandle);
                        _handles[_item] = this;
                    }
                }
                return _item;
            }
        }

        /// <summary>
        /// The item whose Item handle is h, or null.
        /// </summary>
        public static PimItem FromHandle(IntPtr h)
        {
            return (PimItem)_handles[h];
        }
    }
}
