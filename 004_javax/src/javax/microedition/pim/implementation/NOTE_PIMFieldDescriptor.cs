/*
 * Maps the NOTE field onto the Pocket Outlook contact's Body text and passes the string through
 * unchanged. The empty contact's body is the unset value.
 */
using System;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class NOTE_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public NOTE_PIMFieldDescriptor() :
            base(Contact.NOTE, Contact.STRING, false, null, "PIM.ContactList.Note", 0, -1)
        {
        }

        public override void clearField(ContactImpl contact)
        {
            contact.dotNetContact.Body = emptyContact.Body;
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            return dotNetContact.Body;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            contact.dotNetContact.Body = (string)v;
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // A contact whose body equals the empty contact's gets no NOTE value, so a blank note
            // never shows up as a field.
            if (dotNetContact.Body != emptyContact.Body)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }


    }
}
