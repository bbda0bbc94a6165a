/*
 * Maps the Contact FORMATTED_NAME string field onto the FileAs property of a Pocket Outlook
 * contact, ignoring attributes.
 */
using System;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	internal class FORMATTED_NAME_PIMFieldDescriptor : PIMFieldDescriptor
	{
		public FORMATTED_NAME_PIMFieldDescriptor()
			: base(Contact.FORMATTED_NAME, Contact.STRING, false, null,
				"PIM.ContactList.FormattedName", 0, -1)
		{
		}

		//
		// Clearing
		//

		/// <summary>
		/// Clears $FORMATTED_NAME from the contact.
		/// </summary>
		/// <param name="contact">The contact to clear.</param>
		public override void clearField(ContactImpl contact)
		{
			// Clearing restores FileAs to the value a fresh contact holds.
			contact.dotNetContact.FileAs = FORMATTED_NAME_PIMFieldDescriptor.emptyContact.FileAs;
		}

		//
		// Reading
		//

		protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
		{
			return dotNetContact.FileAs;
		}

		//
		// Writing
		//

		protected override void writeValue(ContactImpl contact, int attribute, Object v)
		{
			// The cast throws if v is not a string; null passes through and is stored.
			contact.dotNetContact.FileAs = (String) v;
		}

		public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
			// The value is added only when FileAs differs in content from a fresh contact's, so an
			// untouched contact gets no FORMATTED_NAME value.
			if (dotNetContact.FileAs != emptyContact.FileAs)
			{
				contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
			}
		}
	}
}
