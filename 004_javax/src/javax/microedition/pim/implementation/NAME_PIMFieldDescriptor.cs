/*
 * Maps the Contact NAME string array onto the LastName, FirstName and Suffix properties of a
 * Pocket Outlook contact. Array slots are indexed by the NAME_* constants, and the prefix and
 * other parts are never stored. The attribute is ignored throughout.
 */
using System;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Summary description for PIMFieldDescriptorName.
	/// </summary>
	internal partial class NAME_PIMFieldDescriptor : PIMFieldDescriptor
	{
		//
		// Clearing
		//

		public override void clearField(ContactImpl contact)
		{
			// Only the three backed name parts are reset, each to the value a fresh contact holds.
			contact.dotNetContact.LastName  = NAME_PIMFieldDescriptor.emptyContact.LastName;
			contact.dotNetContact.FirstName = NAME_PIMFieldDescriptor.emptyContact.FirstName;
			contact.dotNetContact.Suffix    = NAME_PIMFieldDescriptor.emptyContact.Suffix;
		}

		//
		// Reading
		//

		protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
		{
            // The array length comes from labelResources, and each index is used as a NAME_*
            // sub-index; slots with no matching property stay null.
            String[] val = new String[labelResources.Length];
			for (int i = 0; i < val.Length; i++)
			{
				val[i] = _readValue(dotNetContact, attribute, i) as String;
			}

			// The array is returned even when every part is empty.
			return val;
		}

		//
		// Writing
		//

		protected override void writeValue(ContactImpl contact, int attribute, Object v)
		{
			// v must be a String[]; null slots are skipped, so those name parts keep their current
			// values.
			String[] val = v as String[];
			for (int i = 0; i < val.Length; i++)
			{
                if(val[i] != null)
				    _writeValue(contact, attribute, i, val[i]);
			}
		}

		//
		// Helper
		//
        private Object _readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute, int subIndex)
		{
			Object ret = null;

			switch (subIndex)
			{
				case Contact.NAME_FAMILY:
					ret = dotNetContact.LastName;
					break;
				case Contact.NAME_GIVEN:
					ret = dotNetContact.FirstName;
					break;
				case Contact.NAME_SUFFIX:
					ret = dotNetContact.Suffix;
					break;
				default:
                    break;
			}

			return ret;
		}

		private void _writeValue(ContactImpl contact, int attribute, int subIndex, Object v)
		{
			String val = v as String;

			// Prefix, other and any unknown sub-index write nothing.
			switch (subIndex)
			{
				case Contact.NAME_FAMILY:
					contact.dotNetContact.LastName = val;
					break;
				case Contact.NAME_GIVEN:
					contact.dotNetContact.FirstName = val;
					break;
				case Contact.NAME_OTHER:
				case Contact.NAME_PREFIX:
					break;
				case Contact.NAME_SUFFIX:
					contact.dotNetContact.Suffix = val;
					break;
			}
		}
	}
}
