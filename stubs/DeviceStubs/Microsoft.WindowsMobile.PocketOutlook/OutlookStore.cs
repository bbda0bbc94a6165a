// Stands in for the device's Pocket Outlook database of tasks and appointments: the items live
// in memory and, when the environment variable WINCE_OUTLOOK names a file, in that XML file too.
// Load reads the file (a file not yet made holds no items), Save writes every item back to it.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    internal static class OutlookStore
    {
        internal static readonly ArrayList Tasks = new ArrayList();
        internal static readonly ArrayList Appointments = new ArrayList();
        private static int _lastOid = 0;

        private static string FileName
        {
            get { return Environment.GetEnvironmentVariable("WINCE_OUTLOOK"); }
        }

        internal static void Load()
        {
            string file = FileName;
            // With WINCE_OUTLOOK unset, Load leaves the in-memory lists untouched and Save writes
            // nothing, so items last only as long as the process. The device's Pocket Outlook
            // store, by contrast, keeps them after the program ends.
            if (string.IsNullOrEmpty(file))
                return;
            XmlDocument doc = new XmlDocument();
            if (File.Exists(file))
                doc.Load(file);
            else
                doc.LoadXml("<PocketOutlook/>");
            lock (Tasks)
            {
                // Each load replaces the lists with the file's contents, so anything in memory
                // that was never saved is dropped.
                Tasks.Clear();
                Appointments.Clear();
                _lastOid = 0;
                foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e == null)
                        continue;
                    int oid = XmlConvert.ToInt32(e.GetAttribute("id"));
                    _lastOid = Math.Max(_lastOid, oid);
                    if (e.Name == "Task")
                    {
                        Task t = new Task();
                        t._itemId = new ItemId(oid);
                        t.Subject = e.GetAttribute("subject");
                        t.DueDate = ReadDate(e, "dueDate");
                        t.ReminderTime = ReadDate(e, "reminderTime");
                        t.Complete = XmlConvert.ToBoolean(e.GetAttribute("complete"));
                        Tasks.Add(t);
                    }
                    else if (e.Name == "Appointment")
                    {
                        Appointment a = new Appointment();
                        a._itemId = new ItemId(oid);
                        a.Subject = e.GetAttribute("subject");
                        a.Location = e.GetAttribute("location");
                        a.Start = ReadDate(e, "start");
                        a.End = ReadDate(e, "end");
                        a.ReminderMinutesBeforeStart = XmlConvert.ToInt32(e.GetAttribute("reminderMinutesBeforeStart"));
                        Appointments.Add(a);
                    }
                }
            }
        }

        internal static void Save()
        {
            string file = FileName;
            if (string.IsNullOrEmpty(file))
                return;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("PocketOutlook");
            doc.AppendChild(root);
            lock (Tasks)
            {
                foreach (Task t in Tasks)
                {
                    XmlElement e = Element(root, "Task", t.ItemId);
                    e.SetAttribute("subject", t.Subject);
                    e.SetAttribute("dueDate", WriteDate(t.DueDate));
                    e.SetAttribute("reminderTime", WriteDate(t.ReminderTime));
                    e.SetAttribute("complete", XmlConvert.ToString(t.Complete));
                }
                foreach (Appointment a in Appointments)
                {
                    XmlElement e = Element(root, "Appointment", a._itemId);
                    e.SetAttribute("subject", a.Subject);
                    e.SetAttribute("location", a.Location);
                    e.SetAttribute("start", WriteDate(a.Start));
                    e.SetAttribute("end", WriteDate(a.End));
                    e.SetAttribute("reminderMinutesBeforeStart", XmlConvert.ToString(a.ReminderMinutesBeforeStart));
                }
            }
            doc.Save(file);
        }

        /// <summary>
        /// The next free ItemId, for an item being added.
        /// </summary>
        internal static ItemId NewId()
        {
            lock (Tasks)
                return new ItemId(++_lastOid);
        }

        private static XmlElement Element(XmlElement root, string name, ItemId id)
        {
            XmlElement e = root.OwnerDocument.CreateElement(name);
            e.SetAttribute("id", id.ToString());
            root.AppendChild(e);
            return e;
        }

        private static DateTime ReadDate(XmlElement e, string name)
        {
            return XmlConvert.ToDateTime(e.GetAttribute(name), XmlDateTimeSerializationMode.Unspecified);
        }

        private static string WriteDate(DateTime d)
        {
            return XmlConvert.ToString(d, XmlDateTimeSerializationMode.Unspecified);
        }
    }
}
