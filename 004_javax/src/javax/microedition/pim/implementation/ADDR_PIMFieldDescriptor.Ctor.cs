using System;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
	internal partial class ADDR_PIMFieldDescriptor
	{
		/// <summary>
		/// A string array of the seven ADDR_* parts, as a home and a work address.
		/// </summary>
		public ADDR_PIMFieldDescriptor()
			: base(Contact.ADDR, Contact.STRING_ARRAY, false, null, "PIM.ContactList.Addr",
				new String[] { "PIM.ContactList.Addr.PoBox", "PIM.ContactList.Addr.Extra",
					"PIM.ContactList.Addr.Street", "PIM.ContactList.Addr.Locality",
					"PIM.ContactList.Addr.Region", "PIM.ContactList.Addr.PostalCode",
					"PIM.ContactList.Addr.Country" },
				Contact.ATTR_HOME | Contact.ATTR_WORK, -1)
		{
		}
	}
}
