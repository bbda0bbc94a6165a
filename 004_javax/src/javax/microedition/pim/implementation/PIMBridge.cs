/*
 * Holds a static registry that maps each contact field id to the descriptor that reads and writes
 * it. The static constructor fills the table from CONTACT_LIST_FIELDS, and every query looks up a
 * descriptor by id and reads its metadata. The clearFields and initContact helpers fan out over
 * the descriptors to reset or load a whole ContactImpl. Queries for unknown ids either return a
 * sentinel or throw, depending on whether they catch the null lookup.
 */
using System;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Collections;
using System.Text;
using javax.microedition.pim;

namespace javax.microedition.pim.implementation
{
	internal class PIMBridge
	{
		private static readonly Hashtable contactListFields;
        /// <summary>
        /// clearFields walks this list, and ids with no registered descriptor are skipped; as
        /// listed, FORMATTED_NAME_PIMFieldDescriptor and FORMATTED_ADDR_PIMFieldDescriptor are not
        /// in CONTACT_LIST_FIELDS.
        /// </summary>
        private static int[] changebleFields = new int[] { Contact.NAME, Contact.NOTE, Contact.TITLE,
                                                                 Contact.ORG, Contact.EMAIL, Contact.TEL,
                                                                 Contact.FORMATTED_NAME, Contact.URL, Contact.NICKNAME,
                                                                 Contact.ADDR, Contact.FORMATTED_ADDR, Contact.BIRTHDAY };

		public static PIMFieldDescriptor[] CONTACT_LIST_FIELDS = new PIMFieldDescriptor[]
		{
			new NAME_PIMFieldDescriptor(),
			new ADDR_PIMFieldDescriptor(),
			new EMAIL_PIMFieldDescriptor(),
			new NOTE_PIMFieldDescriptor(),
			new ORG_PIMFieldDescriptor(),
			new TEL_PIMFieldDescriptor(),
			new TITLE_PIMFieldDescriptor(),
			new UID_PIMFieldDescriptor(),
            new BIRTHDAY_PIMFieldDescriptor(),
			new X_ANNIVERSARY_PIMFieldDescriptor(),
			new URL_PIMFieldDescriptor()
		};

		static PIMBridge()
		{
			contactListFields = new Hashtable();
			initializeMap(contactListFields, CONTACT_LIST_FIELDS);
		}

		private static void initializeMap(Hashtable map, PIMFieldDescriptor[] descriptors)
		{
			for (int i = 0; i < descriptors.Length; i++)
			{
				// Keyed by getField(), so a later descriptor with the same field id would replace
				// an earlier one in the map, while initContact still runs both.
				map[descriptors[i].getField()] = descriptors[i];
			}
		}

		public static PIMFieldDescriptor getFieldDescriptor(int field)
		{
			return (PIMFieldDescriptor) contactListFields[field];
		}

		public static int[] getSupportedFields()
		{
			ICollection keys = contactListFields.Keys;

			int[] result = new int[keys.Count];

			int i = 0;
			// The order follows Hashtable enumeration, not the order of CONTACT_LIST_FIELDS.
			foreach (int field in contactListFields.Keys)
			{
				result[i++] = field;
			}

			return result;
		}

		public static bool isSupportedField(int field)
		{
			return getFieldDescriptor(field) != null;
		}

		public static bool hasDefaultValue(int field)
		{
			return getFieldDescriptor(field).hasDefaultValue();
		}

		public static int getFieldDataType(int field)
		{
			try
			{
				// An unknown id returns a null descriptor, and the resulting
				// NullReferenceException is turned into -1.
				return getFieldDescriptor(field).getDataType();
			}
			catch (NullReferenceException )
			{
			}
			
			return -1;
		}

		public static String getFieldLabel(int field)
		{
			try
			{
				return getFieldDescriptor(field).getLabel();
			}
			catch (NullReferenceException )
			{
			}
			
			return null;
		}

		public static int getDefaultIntValue(int field)
		{
			// Unboxes the stored default, so it throws for an unknown field or a default that is
			// not an int.
			return (int) getFieldDescriptor(field).getDefaultValue();
		}

		public static String getDefaultStringValue(int field)
		{
			return null;
		}

		public static String[] getDefaultStringArrayValue(int field)
		{
			// Yields an array of nulls sized to the field, which is empty for unknown or scalar
			// fields.
			int count = getStringArraySize(field);
			String[] result = new String[count]; 
			// should all be null
			return result;
		}

		public static long getDefaultDateValue(int field)
		{
			return 0;
		}

		public static byte[] getDefaultBinaryValue(int field)
		{
			return null;
		}

		public static bool getDefaultBooleanValue(int field)
		{
			return false;
		}

		public static int[] getSupportedAttributes(int field)
		{
			long attributes = getFieldDescriptor(field).getSupportedAttributes();

			int bitCount = 0;
			// The first pass counts set bits to size the result; a zero or negative mask gives an
			// empty array.
			for (long a = attributes; a > 0; a >>= 1)
			{
				if ((a & 0x1) == 0x1)
				{
					bitCount++;
				}
			}

			int[] result = new int[bitCount];
			int i = 0;
			int pos = 0;
			for (; attributes > 0; attributes >>= 1)
			{
				if ((attributes & 0x1) == 0x1)
				{
					// Each set bit becomes its own single-bit value; for example, mask 10 (binary
					// 1010) yields {2, 8}.
					result[i++] = 1 << pos;
				}

				pos++;
			}

			return result;
		}

		public static int getSupportedAttributesMask(int field)
		{
			return (int) getFieldDescriptor(field).getSupportedAttributes();
		}

		public static String getAttributeLabel(int attribute)
		{
			StringBuilder result = new StringBuilder("PIM.Attributes.");

			if (attribute == Contact.ATTR_NONE)
			{
				result.Append("None");
			}
			else
			{
				result.Append("ContactList.");
				int pos = 0;
				// pos ends as the index of the highest set bit; for example, 8 gives
				// "PIM.Attributes.ContactList.3", and 1 or any value at or below 1 gives 0.
				while (attribute > 0x1)
				{
					pos++;
					attribute >>= 1;
				}
				result.Append(pos);
			}

			return result.ToString();
		}

		public static bool isSupportedAttribute(int field, int attribute)
		{
			if (attribute == Contact.ATTR_NONE)
				return true;

			long attributes = getFieldDescriptor(field).getSupportedAttributes();
			// Any overlap counts, so a combined mask passes if at least one of its bits is
			// supported.
			return (attributes & attribute) != 0;
		}

		public static int getStringArraySize(int field)
		{
			try
			{
				// Catches the NullReferenceException both for an unknown field and for a
				// descriptor built without labelResources, returning 0 in either case.
				return getFieldDescriptor(field).getStringArraySize();
			}
			catch (NullReferenceException )
			{
			}
			
			return 0;
		}

		public static int[] getSupportedArrayElements(int field)
		{
			int size = getStringArraySize(field);
			int[] result = new int[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = i;
			}
			return result;
		}

		public static String getArrayElementLabel(int field, int arrayElement)
		{
			return getFieldDescriptor(field).getElementlabel(arrayElement);
		}

		public static bool isSupportedArrayElement(int field, int arrayElement)
		{
			// Valid indices run from 0 to size-1, so every index fails for a non-array field.
			return arrayElement >= 0 && arrayElement < getStringArraySize(field);
		}

		public static int getMaximumValues(int field)
		{
			return getFieldDescriptor(field).getMaximumValues();
		}
		
		protected internal static void clearFields(ContactImpl contact)
		{
		    // Each field that is listed and registered is cleared through its own descriptor's
		    // clearField.
		    for (int i = 0; i < changebleFields.Length; i++)
		    {
			    if (isSupportedField(changebleFields[i]))
			    {
				    getFieldDescriptor(changebleFields[i]).clearField(contact);
			    }
		    }
        }

		protected internal static void initContact(ContactImpl contact)
		{
			// Each registered descriptor loads its values from the contact's own Pocket Outlook
			// object, in array order.
			for (int i = 0; i < CONTACT_LIST_FIELDS.Length; i++)
			{				
				CONTACT_LIST_FIELDS[i].initContact(contact);
			}
		}

		protected internal static void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
			for (int i = 0; i < CONTACT_LIST_FIELDS.Length; i++)
			{				
				CONTACT_LIST_FIELDS[i].initContact(contact, dotNetContact);
			}
		}
	}

}
