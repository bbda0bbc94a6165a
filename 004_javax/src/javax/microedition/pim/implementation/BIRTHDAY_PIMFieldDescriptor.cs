/*
 * Maps the birthday field onto the Pocket Outlook contact's Birthday date and exchanges values as
 * YYYYMMDD strings. The base class's emptyContact birthday marks "no value". Writing that date
 * clears the field natively, and initContact skips any contact that holds it.
 */
using System;
using System.Runtime.InteropServices;

using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
    class BIRTHDAY_PIMFieldDescriptor : PIMFieldDescriptor
    {
        public BIRTHDAY_PIMFieldDescriptor()
            : base(Contact.BIRTHDAY, Contact.STRING, false, null, "PIM.ContactList.Birthday", 0, -1)
        {
        }

        [DllImport("Interop.dll", SetLastError = true)]
        private extern static void clearBirthday(IntPtr id);

        public override void clearField(ContactImpl contact)
        {
            clearBirthday(get_IContactPtr(contact.dotNetContact));
        }

        protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
        {
            // year + month + date
            // format - YYYYMMDD - for example 20070412

            string retOut = dotNetContact.Birthday.Year.ToString();
            // Month and day are zero-padded to two digits, so 12 April 2007 becomes "2007" + "04"
            // + "12" = "20070412".
            retOut += (dotNetContact.Birthday.Month < 10 ? "0" : "") + dotNetContact.Birthday.Month.ToString();
            retOut += (dotNetContact.Birthday.Day < 10 ? "0" : "") + dotNetContact.Birthday.Day.ToString();

            return retOut;
        }

        protected override void writeValue(ContactImpl contact, int attribute, Object v)
        {
            string str = (string)v;
            // The string is cut at fixed positions: characters 0-3 are the year, 4-5 the month and
            // 6-7 the day. A shorter string or one with non-numeric text throws.
            int year = Convert.ToInt32(str.Substring(0, 4));
            int month = Convert.ToInt32(str.Substring(4, 2));
            int date = Convert.ToInt32(str.Substring(6, 2));

            DateTime newDate = new DateTime(year, month, date);
            // A date equal to the empty contact's birthday means no birthday, so the field is
            // cleared through the native call instead of being assigned.
            if (newDate == emptyContact.Birthday)
            { 
                clearField(contact);                
                return;
            }
            
            contact.dotNetContact.Birthday = newDate;
        }

        public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            if (dotNetContact.Birthday != emptyContact.Birthday)
            {
                contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
            }
        }
    }
}
