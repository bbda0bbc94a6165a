/*
 * Maps the URL field onto the contact's web page through Interop.dll calls on the native contact
 * pointer, for clearing, reading and writing. A null or empty value becomes a clear. initContact
 * loads the field only when the managed WebPage is set and non-empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class URL_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public URL_PIMFieldDescriptor()
            : base(Contact.URL, Contact.STRING, false, null, "PIM.ContactList.URL", 0, -1)
        {
        }

        [DllImport("Interop.dll", SetLastError = true)]
        private extern static void clearWebPage(IntPtr id);

        public override void clearField(ContactImpl contact)
        {
            clearWebPage(get_IContactPtr(contact.dotNetContact));
        }

        [DllImport("Interop.dll", SetLastError = true)]
        private extern static int getWebPage(IntPtr id, [Out] StringBuilder webPage, int capacity);

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            StringBuilder webPage = new StringBuilder(128);
            // The first read uses 128 characters, and -1 is treated as no web page. If the call
            // returns, say, 300, then 300 > 128, so the buffer is regrown to 300 and read again.
            int bytesSize = getWebPage(get_IContactPtr(dotNetContact), webPage, webPage.Capacity);
            if (bytesSize == -1)
            {
                return string.Empty;
            }

            if (bytesSize > webPage.Capacity)
            {
                webPage = new StringBuilder(bytesSize);
                getWebPage(get_IContactPtr(dotNetContact), webPage, webPage.Capacity);
            }
            return webPage.ToString();
        }

        [DllImport("Interop.dll", SetLastError = true)]
        private extern static void setWebPage(IntPtr id, string newWebPage);

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            // Null or "" clears the page instead of handing an empty string to setWebPage.
            if (v == null || v.Equals(""))
            {
                clearField(contact);
                return;
            }
            
            setWebPage(get_IContactPtr(contact.dotNetContact), (string)v);
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            if (dotNetContact.WebPage != null && dotNetContact.WebPage.ToString() != string.Empty)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }
    }
}
