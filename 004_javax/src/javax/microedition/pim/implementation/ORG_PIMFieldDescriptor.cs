/*
 * Maps the ORG field onto the Pocket Outlook contact's CompanyName property and passes the string
 * through unchanged. The empty contact's company name is the unset value.
 */
using System;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class ORG_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public ORG_PIMFieldDescriptor() :
            base(Contact.ORG, Contact.STRING, false, null, "PIM.ContactList.Org", 0, -1)
        {
        }

        public override void clearField(ContactImpl contact)
        {
            contact.dotNetContact.CompanyName = emptyContact.CompanyName;
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            return dotNetContact.CompanyName;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            contact.dotNetContact.CompanyName = (string)v;
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // A company name is loaded only when it differs from the empty contact's, so an unset
            // company adds no ORG value.
            if (dotNetContact.CompanyName != emptyContact.CompanyName)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }
    }
}
