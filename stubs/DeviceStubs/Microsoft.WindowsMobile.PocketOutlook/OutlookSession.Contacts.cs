// Stands in for Microsoft.WindowsMobile.PocketOutlook.OutlookSession (Windows Mobile 5 SDK):
// the contacts part. (partial: the rest of the session is in the stand-in's other files.)
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public partial class OutlookSession
    {
        public ContactFolder Contacts
        {
            get { return ContactFolder.Shared; }
        }
    }
}
