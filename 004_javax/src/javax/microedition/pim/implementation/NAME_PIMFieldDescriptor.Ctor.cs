using System;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
	internal partial class NAME_PIMFieldDescriptor
	{
		/// <summary>
		/// A string array of the five NAME_* parts.
		/// </summary>
		public NAME_PIMFieldDescriptor()
			: base(Contact.NAME, Contact.STRING_ARRAY, false, null, "PIM.ContactList.Name",
				new String[] { "PIM.ContactList.Name.Family", "PIM.ContactList.Name.Given",
					"PIM.ContactList.Name.Other", "PIM.ContactList.Name.Prefix",
					"PIM.ContactList.Name.Suffix" },
				0, -1)
		{
		}
	}
}
