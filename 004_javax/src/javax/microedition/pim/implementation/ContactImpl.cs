using System;
using Microsoft.WindowsMobile.PocketOutlook;
using javaNet.lang;
using String = System.String;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Fields are kept in two parallel arrays sorted by field id; modified starts true so a new
	/// contact counts as unsaved.
	/// </summary>
	class ContactImpl : Contact
	{
		// These are parallel arrays which together implement a vector of the key/field values
		// in this ContactImpl.
		int[] 			fieldKeys = new int[0];
		PIMField[]		fieldValues = new PIMField[0];
		string[]		categories = null;
		private bool	modified = true;
		private	PIMList			_pimList = null;
		private Microsoft.WindowsMobile.PocketOutlook.Contact _contact = null;
		protected internal Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact
		{
			get
			{
				// A contact built on the Java side gets a fresh Outlook contact the first time one
				// is needed.
				if (_contact == null)
				{
					_contact = new Microsoft.WindowsMobile.PocketOutlook.Contact();
				}
				return _contact;
			}
		}


		protected internal ContactImpl(ContactList pimList)
		{
			_pimList = pimList;
		}

		protected internal ContactImpl(ContactList pimList, Contact contact)
		{
			// Throws InvalidCastException for Contact types other than ContactImpl.
			ContactImpl c = (ContactImpl)contact;
			fieldKeys = new int[c.fieldKeys.Length];
			c.fieldKeys.CopyTo(fieldKeys, 0);

			fieldValues = new PIMField[c.fieldValues.Length];
			// Each field is cloned so later edits do not reach the source contact; the Outlook
			// contact is not shared, so the copy gets its own on first use.
			for (int i = 0; i < c.fieldValues.Length; i++)
				fieldValues[i] = c.fieldValues[i].clone();

			_pimList = pimList;
		}

		/**
		 * <p>Creates the dot net version of an object</p>
		 * @param Contact what is to be wrapped
		 */
		protected internal ContactImpl(ContactList pimList, Microsoft.WindowsMobile.PocketOutlook.Contact contact)
		{
			// _contact is set before initContact runs, so reading dotNetContact there sees the
			// wrapped contact instead of creating a new one.
			_contact = contact;
			_pimList = pimList;
			PIMBridge.initContact(this);
		}

		private static bool isValidPIMField(int field)
		{
			// X_ANNIVERSARY is not listed, so complaintAboutField reports it as an invalid field
			// rather than an unsupported one.
			switch (field)
			{
				case ADDR:
				case BIRTHDAY:
				case CLASS:
				case EMAIL:
				case FORMATTED_ADDR:
				case FORMATTED_NAME:
				case NAME:
				case NICKNAME:
				case NOTE:
				case ORG:
				case PHOTO:
				case PHOTO_URL:
				case PUBLIC_KEY:
				case PUBLIC_KEY_STRING:
				case REVISION:
				case TEL:
				case TITLE:
				case UID:
				case URL:
					return true;
				default:
					return false;
			}
		}

		private void checkReadOnlyFields(int field)
		{
			// REVISION and UID reject caller writes; internal updates bypass this by passing force
			// = true.
			if (field == getRevisionField())
			{
				throw new IllegalArgumentException("REVISION field is read only except on newly created PIMItems");
			}

			if (field == getUIDField())
			{
				throw new IllegalArgumentException("UID field is read only except on newly created PIMItems");
			}
		}

		private int filterAttributes(int field, int attributes)
		{
			// Unsupported bits are dropped, e.g. ATTR_HOME | ATTR_FAX (0x000C) with a mask of
			// 0x0008 keeps 0x0008.
			if (attributes == ATTR_NONE)
				return ATTR_NONE;

			return attributes & PIMBridge.getSupportedAttributesMask(field);
		}

		// Update the revision field.
		private void updateRevision()
		{
			long t = javaNet.lang.System.currentTimeMillis();

			int field = getRevisionField();

			// The first revision is added; later ones overwrite value 0, so the field never holds
			// more than one time stamp.
			if (countValues(field) == 0)
				addValue(field, ATTR_NONE, t, true);
			else
				setValue(field, 0, ATTR_NONE, t, true);
		}

		protected int getRevisionField()
		{
			return REVISION;
		}

		protected int getUIDField()
		{
			return UID;
		}

		protected internal void addValue(int field, int attributes, object value, bool force)
		{
			// Null and empty strings are ignored without an error, so addString("") leaves the
			// field unchanged.
			if ((null == value) || ((value is string) && ((string)value).Equals("")))
				return;

			// The type check runs before getField creates an entry, so a wrongly typed value
			// leaves no empty field behind.
			checkType(field, value);

			// Make sure field is valid and get current value.
			PIMField fieldValue = getField(field, true, true);
			int max = PIMBridge.getMaximumValues(field);
			int count = fieldValue.getValueCount();

			// Make sure we're not going to overflow this field.
    
			if ((max != -1) && (count >= max))
			{
				throw new FieldFullException("Can only store " + max + " in field", field);
			}

			// Make sure these aren't read-only fields.

			if (!force)
			{
				checkReadOnlyFields(field);
			}

			// Empty storage becomes a scalar; a scalar that already holds one value is turned into
			// a vector that keeps that value and its attributes before the new one is appended.
			if (fieldValue.isScalar())
			{
				if (count == 0)
				{
					fieldValue = new ScalarPIMField();
					putField(field, fieldValue);
				}
				else
				{
					object _value = fieldValue.getValue(0);
					int attrs = fieldValue.getAttributes(0);
					fieldValue = new VectorPIMField();
					fieldValue.addValue(attrs, _value);
					putField(field, fieldValue);
				}
			}

			// Attributes are filtered after the storage swap so the carried-over value keeps its
			// original attributes.
			attributes = filterAttributes(field, attributes);

			fieldValue.addValue(attributes, value);
			modified = true;
		}

		private void setValue(int field, int index, int attributes, object value, bool force)
		{
			try
			{
				checkType(field, value);

				PIMField fieldValue = getField(field, false, true);

				if (null == fieldValue)
				{
					throw new IndexOutOfRangeException("Empty field: " + field);
				}

				int count = fieldValue.getValueCount();

				// Valid indexes run from 0 to count - 1; an absent field is reported the same way
				// as an index out of range.
				if ((index < 0) || (index >= count))
				{
					throw new IndexOutOfRangeException("0 <= index < " + count + ", " + index + " not in range");
				}

				if (!force)
				{
					checkReadOnlyFields(field);
				}

				attributes = filterAttributes(field, attributes);

				fieldValue.setValue(attributes, value, index);
				modified = true;
			}
			catch (InvalidCastException e)
			{
				throw new IllegalArgumentException("Wrong type for field");
			}
		}

		protected void setDefaultValues()
		{
			int[] fields = ((ContactListImpl)_pimList).getSupportedFields();

			foreach (int field in fields)
			{
				PIMField fieldValue = getField(field, false, true);

				// Only fields with no values get a default; if the data type matches no case, the
				// default stays null and addValue ignores it.
				if (fieldValue == null || fieldValue.getValueCount() == 0)
				{
					if (PIMBridge.hasDefaultValue(field))
					{
						object defaultValue = null;

						switch (((ContactListImpl)_pimList).getFieldDataType(field))
						{
							case BOOLEAN:
								defaultValue = PIMBridge.getDefaultBooleanValue(field); break;
							case BINARY:
								defaultValue = PIMBridge.getDefaultBinaryValue(field); break;
							case DATE:
								defaultValue = PIMBridge.getDefaultDateValue(field); break;
							case INT:
								defaultValue = PIMBridge.getDefaultIntValue(field); break;
							case STRING:
								defaultValue = PIMBridge.getDefaultStringValue(field); break;
							case STRING_ARRAY:
								defaultValue = PIMBridge.getDefaultStringArrayValue(field); break;
						}
						addValue(field, PIMItem.ATTR_NONE, defaultValue, false);
					}
				}
			}
		}

		private void checkType(int field, int dataType)
		{
			int fieldDataType = PIMBridge.getFieldDataType(field);

			// A type of -1 means the bridge does not know the field; that case is reported through
			// complaintAboutField instead of as a type mismatch.
			if ((dataType != fieldDataType) && (fieldDataType != -1))
				throw new IllegalArgumentException("Wrong data type");

			if (fieldDataType == -1)
				throw complaintAboutField(field);
		}

		private void checkType(int field, object value)
		{
			try 
			{
				int fieldDataType = PIMBridge.getFieldDataType(field);

				// The casts only test the value's runtime type; the results are discarded.
				switch (fieldDataType)
				{
					case BINARY:		byte[] _binaryValue = (byte[])	value; break;
					case BOOLEAN:		bool _booleanValue = (bool)		value; break;
					case DATE:			long _dateValue= (long)	value; break;
					case INT:			int _intValue = (int)			value; break;
					case STRING:		string _stringValue = (string)	value; break;
					case STRING_ARRAY:	string[] _stringArrayValue = (string[])	value; break;
					default:
						throw complaintAboutField(field);
				}
			}
			catch (InvalidCastException e)
			{
				throw new IllegalArgumentException(e.Message);	
			}
		}

		/**
		 * Method to find the index of the current key in the
		 * fieldKeys array.
		 * fieldKeys is a sorted list, so this method returns the index from
		 * a binary search.
		 *
		 * @param key		the key to search for in the fieldKeys array
		 * @returns	the index at which key is located in fieldKeys (if found) or
		 *		the bitwise NOT of the location where key should have been located
		 *		(i.e., a negative number).
		 */
		private int findFieldKey(int key)
		{
			// Binary search over the sorted keys. With keys [103, 105, 115] and key 110 it ends at
			// top = 2 and returns ~2 = -3, the insertion point in bitwise-NOT form.
			int top = 0, bottom = fieldKeys.Length;

			while (top != bottom)
			{
				int mid = top + (bottom - top)/2;
				if (fieldKeys[mid] > key)
				{
					if (mid == bottom)
						bottom--;
					else
						bottom = mid;
				}
				else if (fieldKeys[mid] == key)
				{
					return mid;
				}
				else
				{
					if (mid == top)
						top++;
					else
						top = mid;
				}
			}

			return ~top;
		}

		/**
		 * Method to get the PIMField corresponding to a given key (a PIMField, field).
		 * If 'key' is not found, an exception is thrown.
		 *
		 * @param key	the key (PIMField, field) constant to search for
		 * @returns	the PIMField object located at 'key', or null if
		 *	'key' was not found (an exception should have been thrown by
		 *	the getField(1,2,3) method first)
		 * @see javax.pim.Contact#getInt(int, int)
		 */
		public PIMField getField(int key)
		{
			int index = findFieldKey(key);
			// Returns null when the field has no entry.
			if (index >= 0)
				return fieldValues[index];
			return null;
		}

		/**
		 * Scalar fields can either be stored as a scalar or a vector with one value.
		 * (while setting a new value it can use a scalar
		 * representation if there isn't already data in the field).
		 */
		private PIMField getField(int field, bool create, bool check)
		{
			PIMField fieldValue = getField(field);

			// Support is checked only when the field is absent; with create set, an empty
			// placeholder is stored, which getFields later hides.
			if (fieldValue == null)
			{
				if (check && !PIMBridge.isSupportedField(field))
				{
					throw complaintAboutField(field);
				}
        
				if (create)
				{
					fieldValue = new EmptyPIMField();
					putField(field, fieldValue);
				}
			}        
			return fieldValue;
		}

		public void putField(int key, PIMField field)
		{
			int index = findFieldKey(key);

			if (index >= 0)
			{
				// Overwrite existing field
				fieldValues[index] = field;
			}
			else
			{
				// Inserting at the found position keeps fieldKeys sorted, e.g. adding 110 to [103,
				// 105, 115] gives [103, 105, 110, 115].
				index = ~index;

				int[] newKeys = new int[fieldKeys.Length + 1];
				PIMField[] newValues = new PIMField[fieldValues.Length + 1];

				Array.Copy(fieldKeys, 0, newKeys, 0, index);
				Array.Copy(fieldValues, 0, newValues, 0, index);

				newKeys[index] = key;
				newValues[index] = field;

				Array.Copy(fieldKeys, index, newKeys, index + 1, fieldKeys.Length - index);
				Array.Copy(fieldValues, index, newValues, index + 1, fieldKeys.Length - index);

				fieldKeys = newKeys;
				fieldValues = newValues;
			}
		}

		public void removeField(int key)
		{
			// Does nothing when the key is absent.
			int index = findFieldKey(key);

			if (index >= 0)
			{
				int[] newKeys = new int[fieldKeys.Length - 1];
				PIMField[] newValues = new PIMField[fieldValues.Length - 1];

				javaNet.lang.System.arraycopy(fieldKeys, 0, newKeys, 0, index);
				javaNet.lang.System.arraycopy(fieldValues, 0, newValues, 0, index);

				javaNet.lang.System.arraycopy(fieldKeys, index + 1, newKeys, index, newKeys.Length - index);
				javaNet.lang.System.arraycopy(fieldValues, index + 1, newValues, index, newKeys.Length - index);

				fieldKeys = newKeys;
				fieldValues = newValues;
			}
		}

		protected internal static Exception complaintAboutField(int field)
		{	
			// Returns rather than throws, so callers write "throw complaintAboutField(field)".
			if (isValidPIMField(field))
			{
				return new UnsupportedFieldException(field.ToString());
			}
			else
			{
				return new IllegalArgumentException("Invalid field " + field);
			}
		}

		/**
		 * Throws an exception if the value for the field identified cannot be
		 * retrieved (<code>Empty</code>, <code>Index out of range</code>) otherwise
		 * return that value.
		 * @see javax.pim.Contact#getInt(int, int)
		 */
		private object getValue(int field, int index)
		{
			PIMField fieldValue = getField(field, false, true);

			if (null == fieldValue)
			{
				throw new IndexOutOfRangeException("Empty field: " + field);
			}

			int count = fieldValue.getValueCount();

			if ((index < 0) || (index >= count))
			{
				// See PIM.getField
				throw new IndexOutOfRangeException(
					"0 <= index < " + count + ", " + index + " not in range");
			}
      
			return fieldValue.getValue(index);
		}

		/**
		 * Validation against null value, negative offset, overly large offset, negative length,
		 *  zero length.
		 * <BR>
		 * @exception NullRefenceException If value parameter is null
		 * @exception IllegalArgumentException If other validation
		 *  problems arise. 
		 * @see javax.pim.PIMItem#setBinary
		 * @see javax.pim.PIMItem#addBinary
		 */
		private void validateBinaryValue(byte[] value, int offset, int length)
		{
			// Checks run in this order, so an offset range error is reported before a bad length.
			if (null == value)
			{				
				throw new NullReferenceException("Binary field value should not be null");
			}
			else if (offset < 0) 
			{
				throw new IllegalArgumentException("Negative offset"); 
			}
			else if ((offset + length) 
				> value.Length)
			{  // Offset+length exceeds length of array
				throw new IllegalArgumentException("Offset out of range");
			}
			else if (length <= 0) 
			{
				throw new IllegalArgumentException("Length must be at least 1");
			}	
			else if (value.Length == 0)
			{
				throw new IllegalArgumentException("Binary array value has zero length");
			}
		}

		private void validateStringArray(int field, String[] a)
		{
			int size = PIMBridge.getStringArraySize(field);

			// The array must have exactly the bridge's size for the field and contain at least one
			// non-null element; a null array throws NullReferenceException here.
			if (a.Length != size)
				throw new IllegalArgumentException("String array length incorrect: should be " + size);

			// At least one non-null element required
			for (int i = 0; i < a.Length; i++)
			{
				if (null != a[i])
				{
					return;
				}
			}
			throw new IllegalArgumentException("No non-null elements in array");
		}

		private void validateString(String value)
		{
			
			if (null == value)
			{				
				throw new NullReferenceException("String field value should not be null");
			}
		}

		/**
		 * @returns the preferred index for a field or -1 if none exists
		 */
		public override int getPreferredIndex(int field)
		{
			int count = countValues(field);
			// Returns the first value carrying ATTR_PREFERRED, or -1 for an empty field or when no
			// value has it.
			for (int i = 0; i < count ; i++)
			{
				int attributes = getAttributes(field, i);
				if ((attributes & ATTR_PREFERRED) != 0)
				{
					return i;
				}
			}
			return -1;
		}

		public override PIMList getPIMList()
		{
			return _pimList;
		}

		public override void commit()
		{
			// The list must be writable and open before anything is written to the Outlook
			// contact.
			if (_pimList == null)
			{
				throw new PIMException("Item is not in a list");
			}

			((ContactListImpl)_pimList).checkWritePermission();
			((ContactListImpl)_pimList).checkOpen();

			try
			{
				// Outlook fields are cleared first so values removed from this item do not survive
				// in the store.
				PIMBridge.clearFields(this);
				for (int i = 0; i < fieldKeys.Length; i++)
				{
					PIMFieldDescriptor descriptor = PIMBridge.getFieldDescriptor(fieldKeys[i]);
					descriptor.writeValues(this, getField(fieldKeys[i]));
				}
				// When the list reports the contact as newly added, its Outlook ItemId is stored
				// as UID (117) with force, bypassing the read-only check; this happens after the
				// write loop, so UID is not written back in this pass.
				if (((ContactListImpl)_pimList).addAsDotNetContact(dotNetContact))
				{
					addValue(UID, ATTR_NONE, dotNetContact.ItemId.ToString(), true);
				}
				dotNetContact.Update();
				// modified is cleared only after Update succeeds; any failure is reported as
				// PIMException.
				modified = false;
			}
			catch (Exception e)
			{
				throw new PIMException("Error persisting PIMItem");
			}
		}

		public override bool isModified()
		{
			return modified;
		}

		/**
		 * non-empty fields should be visible for this list
		 * a field that is set to empty should not appear in getFields
		 * @see javax.pim.PIMItem#getFields
		 * @see javax.pim.PIMList#isSupportedField
		 */
		public override int[] getFields()
		{
			// Fields left empty by placeholder creation are skipped. Keys [103, 105, 115] with 105
			// empty give [103, 115], still in ascending order.
			int emptyFieldsCount = 0;
			int i;
			// Determine how many fields are completely empty.
			for (i = 0; i < fieldValues.Length; i++)
			{
				if (fieldValues[i].getValueCount() == 0)
				{
					emptyFieldsCount++;
				}
			}

			int[] fields = new int[fieldKeys.Length - emptyFieldsCount];
			// From the first completely empty field (if any), copy only non-empty fields
			int j = 0;
			for (i = 0; i < fieldValues.Length; i++)
			{
				if (emptyFieldsCount == 0 || fieldValues[i].getValueCount() != 0)
					fields[j++] = fieldKeys[i];
				else
					emptyFieldsCount--;
			}

			return fields;
		}

		public override byte[] getBinary(int field, int index)
		{
			checkType(field, PIMItem.BINARY);
			return (byte[])getValue(field, index);
		}

		/**
		 * @see javax.pim.PIMItem#addBinary
		 * May throw IllegalArgumentException (negative offset, negative length, zero length),
		 * NullPointerException (If value parameter is null)
		 */
		public override void addBinary(int field, int attributes, byte[] value, int offset, int length)
		{			
			validateBinaryValue(value, offset, length);
			length = Math.Min(length, value.Length - offset);
			// The stored value is a copy of value[offset .. offset + length), so later changes to
			// the caller's array do not affect the item.
			byte[] copy = new byte[length];
			javaNet.lang.System.arraycopy(value, offset, copy, 0, length);
			addValue(field, attributes, copy, false);
		}

		/**
		 * @see javax.pim.PIMItem#setBinary
		 * May throw IllegalArgumentException (negative offset, negative length, zero length)
		 * NullPointerException (If value parameter is null)
		 */
		public override void setBinary(int field, int index, int attributes,
			byte[] value, int offset, int length)
		{		
			validateBinaryValue(value, offset, length);
			length = Math.Min(length, value.Length - offset);
			byte[] copy = new byte[length];
			javaNet.lang.System.arraycopy(value, offset, copy, 0, length);
			setValue(field, index, attributes, copy, false);
		}

		public override long getDate(int field, int index)
		{
			checkType(field, DATE);
			try 
			{
				return (long)getValue(field, index);
			} 
			catch (InvalidCastException e) 
			{
				throw e;
			}
		}

		public override void addDate(int field, int attrs, long value)
		{
			addValue(field, attrs, value, false);
		}

		public override void setDate(int field, int index, int attributes, long value)
		{
			setValue(field, index, attributes, value, false);
		}

		public override int getInt(int field, int index)
		{
			string msg;
			checkType(field, PIMItem.INT);
			try
			{
				return (int)getValue(field, index);
			}
			catch (InvalidCastException e)
			{
				// The message names the type actually stored in the field.
				msg = "Cannot convert to integer on field " + field + ": " +
					getValue(field, index).GetType().ToString();
				throw new InvalidCastException(msg);
			}
		}

		public override void addInt(int field, int attributes, int value)
		{
			addValue(field, attributes, value, false);
		}

		public override void setInt(int field, int index, int attributes, int value)
		{
			setValue(field, index, attributes, value, false);
		}

		public override string getString(int field, int index)
		{
			checkType(field, PIMItem.STRING);
			return (String)getValue(field, index);
		}

		public override void addString(int field, int attributes, string value)
		{
			// Null is rejected here, while an empty string passes and is then ignored by addValue.
			validateString(value);
			addValue(field, attributes, value, false);
		}

		public override void setString(int field, int index, int attributes, String value)
		{
			setValue(field, index, attributes, value, false);
		}

		public override bool getBoolean(int field, int index)
		{
			checkType(field, PIMItem.BOOLEAN);
			return (bool) getValue(field, index);
		}

		public override void addBoolean(int field, int attributes, bool value)
		{
			addValue(field, attributes, value, false);
		}

		public override void setBoolean(int field, int index, int attributes, bool value)
		{
			setValue(field, index, attributes, value, false);
		}

		public override string[] getStringArray(int field, int index)
		{
			checkType(field, PIMItem.STRING_ARRAY);
			return (string[])getValue(field, index);
		}

		public override void addStringArray(int field, int attributes, string[] value)
		{
			// The type is checked before the size, so a non-array field reports a type error
			// instead of a size error.
			checkType(field, PIMItem.STRING_ARRAY);
			validateStringArray(field, value);
			addValue(field, attributes, value, false);
		}

		public override void setStringArray(int field, int index, int attributes, String[] value)
		{
			checkType(field, PIMItem.STRING_ARRAY);
			validateStringArray(field, value);
			setValue(field, index, attributes, value, false);
		}

		public override int countValues(int field)
		{
			PIMField fieldValue = getField(field, false, true);
			// An absent supported field counts as 0; an unsupported field throws.
			return fieldValue != null ? fieldValue.getValueCount() : 0;
		}

		public override void removeValue(int field, int index)
		{
			PIMField fieldValue = getField(field, false, true);
			if (null == fieldValue)
			{
				throw new IndexOutOfRangeException("Empty field: " + field);
			}

			int count = fieldValue.getValueCount();
			if ((index < 0) || (index >= count))
			{
				throw new IndexOutOfRangeException(
					"0 <= index < " + count + ", " + index + " not in range");
			}

			// The read-only check comes after the range check, and force is never set here, so
			// REVISION and UID values cannot be removed.
			checkReadOnlyFields(field);
			
			fieldValue.removeValue(index);
			count--;

			// Removing the last value drops the field entry; leaving one value converts the field
			// back to scalar storage.
			if (count == 0)
				removeField(field);
			else if (count == 1)
			{
				// Scalar fields use scalar storage when possible.
				object value = new object ();
				value = fieldValue.getValue(0);
				int attr = fieldValue.getAttributes(0);
				fieldValue = new ScalarPIMField();
				fieldValue.addValue(attr, value);
				putField(field, fieldValue);
			}
			
			modified = true;
		}

		public override int getAttributes(int field, int index)
		{
			// Passing create = true stores an empty placeholder for an absent supported field
			// before the index is read.
			return getField(field, true, true).getAttributes(index);
		}

		public override void addToCategory(String category)
		{
			//Method not implemented
			throw new JavaXNet10.ConvertUtils.NotEmplementedException();
		}

		public override void removeFromCategory(String category)
		{
			throw new JavaXNet10.ConvertUtils.NotEmplementedException();
		}

		public override String[] getCategories()
		{
			//Method not implemented
			throw new JavaXNet10.ConvertUtils.NotEmplementedException();
		}

		public override int maxCategories()
		{
			//Method not implemented
			throw new JavaXNet10.ConvertUtils.NotEmplementedException();
		}
	}
}
