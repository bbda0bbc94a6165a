/*
 * Maps the TITLE field onto the Pocket Outlook contact's JobTitle property and passes the string
 * through unchanged. The empty contact's job title is the unset value.
 */
using System;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class TITLE_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public TITLE_PIMFieldDescriptor()
            : base(Contact.TITLE, Contact.STRING, false, null, "PIM.ContactList.Title", 0, -1)
        {
        }

        public override void clearField(ContactImpl contact)
        {
            contact.dotNetContact.JobTitle = emptyContact.JobTitle;
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            return dotNetContact.JobTitle;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            contact.dotNetContact.JobTitle = (string)v;
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // A job title is loaded only when it differs from the empty contact's, so an unset
            // title adds no TITLE value.
            if (dotNetContact.JobTitle != emptyContact.JobTitle)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }
    }
}
