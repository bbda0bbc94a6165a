using System;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	internal class EMAIL_PIMFieldDescriptor : PIMFieldDescriptor
	{

		public EMAIL_PIMFieldDescriptor()
			: base(Contact.EMAIL, Contact.STRING, false, null, "PIM.ContactList.Email",
				Contact.ATTR_HOME | Contact.ATTR_OTHER | Contact.ATTR_PREF | Contact.ATTR_WORK, -1)
		{
		}

		//
		// Clearing
		//

		/// <summary>
		/// Clears all values for $EMAIL from the contact.
		/// </summary>
		/// <param name="contact"></param>
		public override void clearField(ContactImpl contact)
		{
			contact.dotNetContact.Email3Address = EMAIL_PIMFieldDescriptor.emptyContact.Email3Address;
			contact.dotNetContact.Email2Address = EMAIL_PIMFieldDescriptor.emptyContact.Email2Address;
			contact.dotNetContact.Email1Address = EMAIL_PIMFieldDescriptor.emptyContact.Email1Address;
		}

		//
		// Reading
		//

		/// <summary>
		/// Reads from dotNetContact and returns the value for
		/// the given attribute ($EMAIL).
		/// Since $EMAIL is a <code>Contact.STRING</code> type, a string is returned.
		/// </summary>
		/// <param name="dotNetContact">The contact with the values.</param>
		/// <param name="attribute">The attribute of the wanted value.</param>
		/// <returns>The wanted value OR 'null' if the attribute is not matched.</returns>
		protected override Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute)
		{
			// Later matches override earlier ones: a mask with both home and work bits returns
			// Email2Address.
			Object address = null;

			if ((attribute & Contact.ATTR_HOME) != 0 ||
			    (attribute & Contact.ATTR_PREF) != 0)
			{
				address = dotNetContact.Email1Address;
			}

			if ((attribute & Contact.ATTR_WORK) != 0 ||
			    (attribute & Contact.ATTR_OTHER) != 0)
			{
				address = dotNetContact.Email2Address;
			}

			return address;
		}

		//
		// Writing
		//

		public override void writeValues(ContactImpl contact, PIMField v)
		{
			// Slots map to Email1, Email2 and Email3. A null slot means that device address is
			// left as it was.
			string[] addr = new string[3];

			for (int i = 0; i < v.getValueCount(); i++)
			{
				string _ADDR = v.getValue(i) as String;

				if (_ADDR != null)
					_ADDR = _ADDR.Trim(' ');

				// Blank or whitespace-only input is stored as the empty contact's value, which
				// clears that address.
				if (_ADDR == null || _ADDR == string.Empty)
				{
					_ADDR = emptyContact.Email1Address;
				}

				int attribute = v.getAttributes(i);

				// Home or preferred values go to Email1, a later one replacing an earlier one. The
				// first work or other value goes to Email2 and any further ones to Email3, the
				// last of those winning.
				if ((attribute & Contact.ATTR_HOME) != 0 ||
				    (attribute & Contact.ATTR_PREF) != 0)
				{
					addr[0] = _ADDR;
				}
				else if ((attribute & Contact.ATTR_WORK) != 0 ||
				         (attribute & Contact.ATTR_OTHER) != 0)
				{
					if (addr[1] == null)
					{
						addr[1] = _ADDR;
					}
					else
					{
						addr[2] = _ADDR;
					}
				}
			} // end for int i

			if (addr[0] != null)
			{
				contact.dotNetContact.Email1Address = addr[0];
			}
			if (addr[1] != null)
			{
				contact.dotNetContact.Email2Address = addr[1];
			}
			if (addr[2] != null)
			{
				contact.dotNetContact.Email3Address = addr[2];
			}
		}

		/// <summary>
		/// Per-value writing is replaced by writeValues above, which needs all values at once to
		/// assign slots.
		/// </summary>
		protected override void writeValue(ContactImpl contact, int attribute, Object v)
		{
			throw new System.NotSupportedException();
		}

		public override void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
			//
			// EMAIL < ATTR_HOME, ATTR_PREF >
			//
            contact.addValue(getField(), Contact.ATTR_PREF, readValue(dotNetContact, Contact.ATTR_PREF), true);
			//
			// EMAIL < ATTR_WORK, ATTR_OTHER >
			//
			contact.addValue(getField(), Contact.ATTR_OTHER, readValue(dotNetContact, Contact.ATTR_OTHER), true);

			// Email3 is added only when it differs from an empty contact's default. The check
			// reads the contact's own record, not the dotNetContact argument.
			if (contact.dotNetContact.Email3Address != emptyContact.Email3Address)
			{
				contact.addValue(getField(), Contact.ATTR_OTHER, dotNetContact.Email3Address, true);
			}
		}
	}
}
