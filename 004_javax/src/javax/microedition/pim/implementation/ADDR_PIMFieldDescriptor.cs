/*
 * Maps the Contact ADDR string-array field onto the home and business address properties of a
 * Pocket Outlook contact. readValue builds an array by asking _readValue for every slot index, and
 * writeValue sends each non-null slot to _writeValue, which sets the matching property. clearField
 * and initContact work on the home and work address sets together. Only ATTR_HOME and ATTR_WORK
 * reach a real property, and the PO box and extra parts have no backing property, so they are
 * never stored.
 */
using System;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Summary description for PIMFieldDescriptorAddr.
	/// </summary>
	internal partial class ADDR_PIMFieldDescriptor : PIMFieldDescriptor
	{
		//
		// Clearing
		//

		public override void clearField( ContactImpl contact )
		{
			// Clearing copies each property from the shared emptyContact rather than setting null,
			// so a cleared address holds whatever a freshly built contact holds; all five home and
			// five business parts are reset.
			contact.dotNetContact.HomeAddressStreet     = ADDR_PIMFieldDescriptor.emptyContact.HomeAddressStreet;
			contact.dotNetContact.HomeAddressCity       = ADDR_PIMFieldDescriptor.emptyContact.HomeAddressCity;
			contact.dotNetContact.HomeAddressState      = ADDR_PIMFieldDescriptor.emptyContact.HomeAddressState;
			contact.dotNetContact.HomeAddressPostalCode = ADDR_PIMFieldDescriptor.emptyContact.HomeAddressPostalCode;
			contact.dotNetContact.HomeAddressCountry    = ADDR_PIMFieldDescriptor.emptyContact.HomeAddressCountry;

			contact.dotNetContact.BusinessAddressStreet     = ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressStreet;
			contact.dotNetContact.BusinessAddressCity       = ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressCity;
			contact.dotNetContact.BusinessAddressState      = ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressState;
			contact.dotNetContact.BusinessAddressPostalCode = ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressPostalCode;
			contact.dotNetContact.BusinessAddressCountry    = ADDR_PIMFieldDescriptor.emptyContact.BusinessAddressCountry;
		}

		//
		// Reading
		//

		protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
		{
            // The array index doubles as the ADDR_* sub-index passed to _readValue, so a slot is
            // filled only when its index equals one of the handled ADDR_* constants; every other
            // slot stays null.
            String[] val = new String[7];
			bool empty = true;
			for (int i = 0; i < val.Length; i++)
			{
				val[i] = _readValue(dotNetContact, attribute, i) as String;
				// A part counts as present only if it is neither null nor empty, so a contact
				// whose address parts are all empty strings is treated as having no address.
				if (val[i] != null && val[i] != "")
				{
					empty = false;
				}
			}
            
			// Returning null instead of an all-empty array lets callers tell "no address" apart;
			// for example, a contact whose only non-empty part is HomeAddressCity still yields the
			// full array.
			return empty ? null : (object) val;
		}

		//
		// Writing
		//

		protected override void writeValue(ContactImpl contact, int attribute, Object v)
		{
			// v is expected to be a String[] laid out by ADDR_* index, as readValue produces.
			String[] val = v as String[];
			for (int i = 0; i < val.Length; i++)
			{
                // Null slots are skipped, so those address parts keep their current value; only a
                // non-null string, including "", overwrites a property.
                if (val[i] != null)
                    _writeValue(contact, attribute, i, val[i]);
			}
		}

		public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
            // Home and work are read separately and each is added under its own attribute;
            // readValue may hand back null when that address is entirely empty.
            contact.addValue(getField(), Contact.ATTR_HOME, readValue(dotNetContact, Contact.ATTR_HOME), true);
            contact.addValue(getField(), Contact.ATTR_WORK, readValue(dotNetContact, Contact.ATTR_WORK), true);
		}

		//
		// Helper
		//
        private Object _readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute, int subIndex)
		{
			Object ret = null;

			// The attribute must equal ATTR_HOME or ATTR_WORK exactly; a combined mask or any
			// other attribute falls through and the method returns null.
			switch (attribute)
			{
				case Contact.ATTR_HOME:
					switch (subIndex)
					{
						// PO box and extra have no home property to read, so they report null.
						case Contact.ADDR_POBOX:
							break;
						case Contact.ADDR_EXTRA:
							break;						
						case Contact.ADDR_STREET:
							ret = dotNetContact.HomeAddressStreet;
							break;
						case Contact.ADDR_LOCALITY:
							ret = dotNetContact.HomeAddressCity;
							break;
						case Contact.ADDR_REGION:
							ret = dotNetContact.HomeAddressState;
							break;
						case Contact.ADDR_POSTALCODE:
							ret = dotNetContact.HomeAddressPostalCode;
							break;
						case Contact.ADDR_COUNTRY:
							ret = dotNetContact.HomeAddressCountry;
							break;
						default:
							break;
					}

					break;
				case Contact.ATTR_WORK:
					switch (subIndex)
					{
						case Contact.ADDR_POBOX:
							break;
						case Contact.ADDR_EXTRA:
							break;
						case Contact.ADDR_STREET:
							ret = dotNetContact.BusinessAddressStreet;
							break;
						case Contact.ADDR_LOCALITY:
							ret = dotNetContact.BusinessAddressCity;
							break;
						case Contact.ADDR_REGION:
							ret = dotNetContact.BusinessAddressState;
							break;
						case Contact.ADDR_POSTALCODE:
							ret = dotNetContact.BusinessAddressPostalCode;
							break;
						case Contact.ADDR_COUNTRY:
							ret = dotNetContact.BusinessAddressCountry;
							break;
						default:
							break;
					}
					break;
			}

			return ret;
		}

		private void _writeValue(ContactImpl contact, int attribute, int subIndex, Object v)
		{
			// val is null when v is not a string, and that null is then written to the chosen
			// property.
			String val = v as String;
			// Attributes other than ATTR_HOME and ATTR_WORK write nothing.
			if (attribute == Contact.ATTR_HOME)
			{
				switch (subIndex)
				{
					case Contact.ADDR_POBOX:
					case Contact.ADDR_EXTRA:
						break;
					case Contact.ADDR_STREET:
						contact.dotNetContact.HomeAddressStreet = val;
						break;
					case Contact.ADDR_LOCALITY:
						contact.dotNetContact.HomeAddressCity = val;
						break;
					case Contact.ADDR_REGION:
						contact.dotNetContact.HomeAddressState = val;
						break;
					case Contact.ADDR_POSTALCODE:
						contact.dotNetContact.HomeAddressPostalCode = val;
						break;
					case Contact.ADDR_COUNTRY:
						contact.dotNetContact.HomeAddressCountry = val;
						break;
					default:
						break;
				}
			}
			else if (attribute == Contact.ATTR_WORK)
			{
				// Any sub-index not listed here, including PO box and extra, is ignored for the
				// work address.
				switch (subIndex)
				{
					case Contact.ADDR_STREET:
						contact.dotNetContact.BusinessAddressStreet = val;
						break;
					case Contact.ADDR_LOCALITY:
						contact.dotNetContact.BusinessAddressCity = val;
						break;
					case Contact.ADDR_REGION:
						contact.dotNetContact.BusinessAddressState = val;
						break;
					case Contact.ADDR_POSTALCODE:
						contact.dotNetContact.BusinessAddressPostalCode = val;
						break;
					case Contact.ADDR_COUNTRY:
						contact.dotNetContact.BusinessAddressCountry = val;
						break;
					case Contact.ADDR_POBOX:
                    case Contact.ADDR_EXTRA:
						break;
				}
			}
		}
	}
}
