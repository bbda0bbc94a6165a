// Stands in for Microsoft.WindowsMobile.PocketOutlook.ContactFolder and ContactCollection
// (Windows Mobile 5 SDK): the device's one contacts folder, shared by every OutlookSession as the
// device store is; kept in memory and in the file WINCE_CONTACTS names (ContactStore.cs).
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
            get { lock (_items) { ContactStore.Load(_items); return _items.Count; } }
        }

        public Contact this[int index]
        {
            get { lock (_items) { ContactStore.Load(_items); return (Contact)_items[index]; } }
        }

        public bool Contains(Contact item)
        {
            lock (_items) { ContactStore.Load(_items); return _items.Contains(item); }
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
            lock (_items) { ContactStore.Load(_items); _items.Remove(item); ContactStore.Save(_items); }
        }

        internal void Save(Contact item)
        {
            lock (_items)
            {
                ContactStore.Load(_items);
                if (!_items.Contains(item))
                {
                    item._itemId = ContactStore.NewId(_items);
                    _items.Add(item);
                }
                ContactStore.Save(_items);
            }
        }
    }
}
