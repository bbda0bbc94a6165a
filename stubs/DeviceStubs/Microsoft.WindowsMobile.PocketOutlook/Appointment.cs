// Stands in for Microsoft.WindowsMobile.PocketOutlook.Appointment, AppointmentFolder and
// AppointmentCollection: a Pocket Outlook appointment and the calendar folder, kept by
// OutlookStore. A new appointment starts at the next whole hour, lasts one hour
// and reminds 15 minutes before it starts.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class Appointment
    {
        internal ItemId _itemId = new ItemId(0);
        private string _subject = "";
        private string _location = "";
        private DateTime _start;
        private DateTime _end;
        private int _reminderMinutesBeforeStart = 15;

        public Appointment()
        {
            DateTime now = DateTime.Now;
            _start = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(1);
            _end = _start.AddHours(1);
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value == null ? "" : value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value == null ? "" : value; }
        }

        public DateTime Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public DateTime End
        {
            get { return _end; }
            set { _end = value; }
        }

        public int ReminderMinutesBeforeStart
        {
            get { return _reminderMinutesBeforeStart; }
            set { _reminderMinutesBeforeStart = value; }
        }
    }

    public class AppointmentFolder
    {
        private AppointmentCollection _items = new AppointmentCollection();

        public AppointmentCollection Items
        {
            get { return _items; }
        }
    }

    public class AppointmentCollection
    {
        internal AppointmentCollection()
        {
        }

        /// <summary>
        /// Stores a copy of the appointment under a new ItemId.
        /// </summary>
        public void Add(Appointment item)
        {
            OutlookStore.Load();
            Appointment stored = new Appointment();
            stored.Subject = item.Subject;
            stored.Location = item.Location;
            stored.Start = item.Start;
            stored.End = item.End;
            stored.ReminderMinutesBeforeStart = item.ReminderMinutesBeforeStart;
            stored._itemId = item._itemId = OutlookStore.NewId();
            lock (OutlookStore.Tasks)
                OutlookStore.Appointments.Add(stored);
            OutlookStore.Save();
        }
    }
}
