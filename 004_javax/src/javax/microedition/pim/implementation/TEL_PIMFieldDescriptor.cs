using System;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    /// <summary>
    /// Maps five device phone numbers onto one multi-value TEL field; the attribute value picks
    /// which number property is read or written.
    /// </summary>
    class TEL_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public TEL_PIMFieldDescriptor() :
            base(Contact.TEL, Contact.STRING, false, null, "PIM.ContactList.Tel", 1023, -1)
        {
        }

        /// <summary>
        /// Clearing the field resets all five numbers together, since the one field holds all of
        /// them.
        /// </summary>
        public override void clearField(ContactImpl contact)
        {
            contact.dotNetContact.HomeTelephoneNumber = emptyContact.HomeTelephoneNumber;
            contact.dotNetContact.BusinessTelephoneNumber = emptyContact.BusinessTelephoneNumber;
            contact.dotNetContact.MobileTelephoneNumber = emptyContact.MobileTelephoneNumber;
            contact.dotNetContact.HomeFaxNumber = emptyContact.HomeFaxNumber;
            contact.dotNetContact.PagerNumber = emptyContact.PagerNumber;
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            Object o = null;

            // An attribute not listed in this switch reads as null.
            switch (attribute)
            { 
                case 8:
                    o = dotNetContact.HomeTelephoneNumber;
                    break;
                case 512:
                    o = dotNetContact.BusinessTelephoneNumber;
                    break;
                case 16:
                    o = dotNetContact.MobileTelephoneNumber;
                    break;
                case 4:
                    o = dotNetContact.HomeFaxNumber;
                    break;
                case 64:
                    o = dotNetContact.PagerNumber;
                    break;
            }

            return o;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            // The as cast turns a non-string value into null, and an attribute not listed below
            // writes nothing.
            string val = v as string;
            switch (attribute)
            { 
                case 8:
                    contact.dotNetContact.HomeTelephoneNumber = val;
                    break;
                case 512:
                    contact.dotNetContact.BusinessTelephoneNumber = val;
                    break;
                case 16:
                    contact.dotNetContact.MobileTelephoneNumber = val;
                    break;
                case 4:
                    contact.dotNetContact.HomeFaxNumber = val;
                    break;
                case 64:
                    contact.dotNetContact.PagerNumber = val;
                    break;
            }
        }

        /// <summary>
        /// All five numbers are added on every load in this fixed order, with no check against
        /// emptyContact.
        /// </summary>
        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            contact.addValue(getField(), 8, readValue(dotNetContact, 8), true);
            contact.addValue(getField(), 512, readValue(dotNetContact, 512), true);
            contact.addValue(getField(), 16, readValue(dotNetContact, 16), true);
            contact.addValue(getField(), 4, readValue(dotNetContact, 4), true);
            contact.addValue(getField(), 64, readValue(dotNetContact, 64), true);
        }
    }
}
