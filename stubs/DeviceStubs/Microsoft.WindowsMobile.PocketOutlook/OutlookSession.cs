// Stands in for Microsoft.WindowsMobile.PocketOutlook.OutlookSession: a session on the
// device's Pocket Outlook store, here the tasks and appointments part. Opening a session reads
// the store again from the file named by WINCE_OUTLOOK (see OutlookStore.cs), so it sees what an
// earlier session saved. (partial: the contacts part is in OutlookSession.Contacts.cs.)
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public partial class OutlookSession : IDisposable
    {
        private TaskFolder _tasks;
        private AppointmentFolder _appointments;

        public OutlookSession()
        {
            OutlookStore.Load();
            _tasks = new TaskFolder();
            _appointments = new AppointmentFolder();
        }

        public TaskFolder Tasks
        {
            get { return _tasks; }
        }

        public AppointmentFolder Appointments
        {
            get { return _appointments; }
        }

        public void Dispose()
        {
        }
    }
}
