/*
 * Maps the NICKNAME string field straight onto the Pocket Outlook contact's Nickname property. The
 * empty contact's nickname is the unset value, both when clearing and when loading.
 */
using System;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class NICKNAME_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public NICKNAME_PIMFieldDescriptor() :
            base(Contact.NICKNAME, Contact.STRING, false, null, "PIM.ContactList.Nickname", 0, -1)
        {
        }

        public override void clearField(ContactImpl contact)
        {
            contact.dotNetContact.Nickname = emptyContact.Nickname;
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            return dotNetContact.Nickname;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            contact.dotNetContact.Nickname = (string)v;
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // A nickname is loaded only when it differs from the empty contact's, so an unset
            // nickname adds no value to the PIM contact.
            if (dotNetContact.Nickname != emptyContact.Nickname)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }
    }
}
