// Stands in for Microsoft.WindowsMobile.PocketOutlook.ContactFolder and ContactCollection
// (Windows Mobile 5 SDK): the device's one contacts folder, kept in memory and shared by every
// OutlookSession as the device store is.
using System;
using System.Collections;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class ContactFolder
    {
        internal static readonly ContactFolder Shared = new ContactFolder();

        public ContactCollection Items
        {
            get { return ContactCollection.Shared; }
        }
    }

    public class ContactCollection
    {
        internal static readonly ContactCollection Shared = new ContactCollection();
        private ArrayList _items = new ArrayList();

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public Contact this[int index]
        {
            get { lock (_items) return (Contact)_items[index]; }
        }

        public bool Contains(Contact item)
        {
            lock (_items) return _items.Contains(item);
        }

        /// <summary>
        /// Adds the contact and gives it a new ItemId.
        /// </summary>
        public void Add(Contact item)
        {
            Save(item);
        }

        public void Remove(Contact item)
        {
            lock (_items) _items.Remove(item);
        }

        internal void Save(Contact item)
        {
            lock (_items)
            {
                if (_items.Contains(item))
                    return;
                item._itemId = OutlookStore.NewId();
                _items.Add(item);
            }
        }
    }
}
