// Stands in for Microsoft.WindowsMobile.PocketOutlook.ItemId (Windows Mobile 5 SDK): the object
// identifier of a Pocket Outlook item. An item not yet saved has id 0. (partial: other parts of
// the stand-in may add members in their own files.)
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public partial class ItemId : IComparable
    {
        private int _oid;

        public ItemId(int oid)
        {
            _oid = oid;
        }

        public int CompareTo(object obj)
        {
            ItemId other = obj as ItemId;
            return other == null ? 1 : _oid.CompareTo(other._oid);
        }

        public override bool Equals(object obj)
        {
            ItemId other = obj as ItemId;
            return !object.ReferenceEquals(other, null) && other._oid == _oid;
        }

        public override int GetHashCode()
        {
            return _oid;
        }

        public override string ToString()
        {
            return _oid.ToString();
        }

        public static bool operator ==(ItemId a, ItemId b)
        {
            return object.ReferenceEquals(a, null) ? object.ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ItemId a, ItemId b)
        {
            return !(a == b);
        }
    }
}
