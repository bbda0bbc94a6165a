/*
 * Maps the TEL field onto five Pocket Outlook phone properties and picks the property from the PIM
 * attribute: home, work (business), mobile, fax (home fax) and pager. One TEL field therefore
 * holds up to five values, one per attribute. clearField resets all five to the empty contact's
 * values, and initContact loads all five for every contact.
 */
using System;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class TEL_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public TEL_PIMFieldDescriptor() :
            base(Contact.TEL, Contact.STRING, false, null, "PIM.ContactList.Tel", 1023, -1)
        {
        }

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
            // o stays null when the attribute matches none of the five cases, so the caller gets
            // null instead of an exception.
            Object o = null;

            switch (attribute)
            { 
                case Contact.ATTR_HOME:
                    o = dotNetContact.HomeTelephoneNumber;
                    break;
                case Contact.ATTR_WORK:
                    o = dotNetContact.BusinessTelephoneNumber;
                    break;
                case Contact.ATTR_MOBILE:
                    o = dotNetContact.MobileTelephoneNumber;
                    break;
                case Contact.ATTR_FAX:
                    // ATTR_FAX goes to the home fax number, both here and in writeValue.
                    o = dotNetContact.HomeFaxNumber;
                    break;
                case Contact.ATTR_PAGER:
                    o = dotNetContact.PagerNumber;
                    break;
            }

            return o;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            // The as-cast turns a non-string value into null, and null is then assigned as that
            // number. An attribute outside the five cases is ignored without error.
            string val = v as string;
            switch (attribute)
            { 
                case Contact.ATTR_HOME:
                    contact.dotNetContact.HomeTelephoneNumber = val;
                    break;
                case Contact.ATTR_WORK:
                    contact.dotNetContact.BusinessTelephoneNumber = val;
                    break;
                case Contact.ATTR_MOBILE:
                    contact.dotNetContact.MobileTelephoneNumber = val;
                    break;
                case Contact.ATTR_FAX:
                    contact.dotNetContact.HomeFaxNumber = val;
                    break;
                case Contact.ATTR_PAGER:
                    contact.dotNetContact.PagerNumber = val;
                    break;
            }
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // No empty check is made here, unlike the single-value descriptors. All five
            // attributes are added on every load, whatever each property holds.
            contact.addValue(getField(), Contact.ATTR_HOME, readValue(dotNetContact, Contact.ATTR_HOME), true);
            contact.addValue(getField(), Contact.ATTR_WORK, readValue(dotNetContact, Contact.ATTR_WORK), true);
            contact.addValue(getField(), Contact.ATTR_MOBILE, readValue(dotNetContact, Contact.ATTR_MOBILE), true);
            contact.addValue(getField(), Contact.ATTR_FAX, readValue(dotNetContact, Contact.ATTR_FAX), true);
            contact.addValue(getField(), Contact.ATTR_PAGER, readValue(dotNetContact, Contact.ATTR_PAGER), true);
        }
    }
}
