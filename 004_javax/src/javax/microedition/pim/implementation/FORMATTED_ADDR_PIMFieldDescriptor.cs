/*
 * Maps the Contact FORMATTED_ADDR string field onto the city properties of a Pocket Outlook
 * contact: HomeAddressCity for ATTR_HOME and BusinessAddressCity for ATTR_WORK.
 */
using System;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Summary description for PIMFieldDescriptorFormattedAddr.
	/// </summary>
	internal class FORMATTED_ADDR_PIMFieldDescriptor : PIMFieldDescriptor
	{
		public FORMATTED_ADDR_PIMFieldDescriptor()
			: base(Contact.FORMATTED_ADDR, Contact.STRING, false, null, "PIM.ContactList.FormattedAddr", 
				   Contact.ATTR_HOME | Contact.ATTR_OTHER | Contact.ATTR_PREF | Contact.ATTR_WORK, -1)
		{
		}

		//
		// Clearing
		//

		public override void clearField(ContactImpl contact)
		{
            // Both cities are reset to the shared empty contact's values, which also clears the
            // locality part the ADDR descriptor exposes.
            contact.dotNetContact.HomeAddressCity     = FORMATTED_ADDR_PIMFieldDescriptor.emptyContact.HomeAddressCity;
			contact.dotNetContact.BusinessAddressCity = FORMATTED_ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressCity;
		}

		//
		// Reading
		//

		protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
		{
			Object ret = null;

			// The switch matches exact values only, so other attributes or combined masks read as
			// null.
			switch (attribute)
			{
				case Contact.ATTR_HOME:
					ret = dotNetContact.HomeAddressCity;
					break;
				case Contact.ATTR_WORK:
					ret = dotNetContact.BusinessAddressCity;
					break;

			}

			return ret;
		}

		//
		// Writing
		//

		protected override void writeValue(ContactImpl contact, int attribute, Object v)
		{
			string val = v as String;

			// Attributes other than exactly ATTR_HOME or ATTR_WORK are ignored, and a non-string v
			// writes null.
			switch (attribute)
			{
				case Contact.ATTR_HOME:
					contact.dotNetContact.HomeAddressCity = val;
					break;
				case Contact.ATTR_WORK:
					contact.dotNetContact.BusinessAddressCity = val;
					break;
			}
		}

		public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
			// Home is added before work, each under its own attribute.
			contact.addValue(getField(), Contact.ATTR_HOME, readValue(dotNetContact, Contact.ATTR_HOME), true);
			contact.addValue(getField(), Contact.ATTR_WORK, readValue(dotNetContact, Contact.ATTR_WORK), true);
		}
	}
}
