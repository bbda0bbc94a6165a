/*
 * Exposes the Pocket Outlook item id as the contact's UID string. clearField and writeValue do
 * nothing. The value is loaded only for contacts whose id differs from the empty contact's.
 */
using System;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class UID_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public UID_PIMFieldDescriptor() :
            base(Contact.UID, Contact.STRING, false, null, "PIM.ContactList.UID", 0, -1)
        {
        }
        
        public override void clearField(ContactImpl contact)
        {
            //this filed is read-only, so we can do nothing here
        }
        
        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            return dotNetContact.ItemId.ToString();
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        { 
            //this filed is read-only, so we can do nothing here
        }
        
        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // The id must differ from the empty contact's under both the inequality operator and
            // CompareTo before it is added.
            if (dotNetContact.ItemId != emptyContact.ItemId && dotNetContact.ItemId.CompareTo(emptyContact.ItemId) != 0)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact,0), true);
            }
        }
    }
}
