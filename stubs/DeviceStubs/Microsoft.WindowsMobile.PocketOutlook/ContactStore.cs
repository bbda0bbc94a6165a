// Stands in for the device's Pocket Outlook database of contacts: when the environment variable
// WINCE_CONTACTS names a file, the contacts folder (ContactCollection) is read from that XML file
// the first time it is used with that setting, and every change (add, remove, Contact.Update) is
// written back to it; a file not yet made holds no contacts. Without the setting the contacts are
// kept in memory only. Each contact is one element with its ItemId and its string and date
// properties as attributes.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    internal static class ContactStore
    {
        private static string _loaded;

        private static string FileName
        {
            get { return Environment.GetEnvironmentVariable("WINCE_CONTACTS"); }
        }

        private static FieldInfo[] Fields
        {
            get { return typeof(Contact).GetFields(BindingFlags.Public | BindingFlags.Instance); }
        }

        /// <summary>
        /// Fills items from the file the setting names, unless it was read already.
        /// </summary>
        internal static void Load(ArrayList items)
        {
            string file = FileName;
            if (string.IsNullOrEmpty(file) || file == _loaded)
                return;
            _loaded = file;
            items.Clear();
            if (!File.Exists(file))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null || e.Name != "Contact")
                    continue;
                Contact c = new Contact();
                c._itemId = new ItemId(XmlConvert.ToInt32(e.GetAttribute("id")));
                foreach (FieldInfo f in Fields)
                {
                    if (!e.HasAttribute(f.Name))
                        continue;
                    string v = e.GetAttribute(f.Name);
                    if (f.FieldType == typeof(string))
                        f.SetValue(c, v);
                    else if (f.FieldType == typeof(DateTime))
                        f.SetValue(c, XmlConvert.ToDateTime(v, XmlDateTimeSerializationMode.Unspecified));
                }
                items.Add(c);
            }
        }

        /// <summary>
        /// A new ItemId, above those of the contacts and of the other Pocket Outlook items.
        /// </summary>
        internal static ItemId NewId(ArrayList items)
        {
            int oid = Int32.Parse(OutlookStore.NewId().ToString());
            foreach (Contact c in items)
                oid = Math.Max(oid, Int32.Parse(c.ItemId.ToString()) + 1);
            return new ItemId(oid);
        }

        /// <summary>
        /// Writes items to the file the setting names.
        /// </summary>
        internal static void Save(ArrayList items)
        {
            string file = FileName;
            if (string.IsNullOrEmpty(file))
                return;
            _loaded = file;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Contacts");
            doc.AppendChild(root);
            foreach (Contact c in items)
            {
                XmlElement e = doc.CreateElement("Contact");
                e.SetAttribute("id", c.ItemId.ToString());
                foreach (FieldInfo f in Fields)
                {
                    object v = f.GetValue(c);
                    if (v is string && (string)v != "")
                        e.SetAttribute(f.Name, (string)v);
                    else if (v is DateTime && (DateTime)v != DateTime.MinValue)
                        e.SetAttribute(f.Name, XmlConvert.ToString((DateTime)v, XmlDateTimeSerializationMode.Unspecified));
                }
                root.AppendChild(e);
            }
            doc.Save(file);
        }
    }
}
