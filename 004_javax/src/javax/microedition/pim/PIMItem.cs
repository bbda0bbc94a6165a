/*
 * Abstract PIM item whose data is a set of int-keyed fields, each holding indexed values of one
 * data type plus per-value attribute bits. Typed get, add and set methods read, append or replace
 * a value by field and index. commit persists the item to its list, and isModified reports changes
 * not yet committed.
 */
using System;

namespace javax.microedition.pim
{
	public abstract class PIMItem
	{
		/// <summary>
		/// Data type codes. ContactImpl.checkType casts each value against them, so a DATE value
		/// must be a long and an INT value an int.
		/// </summary>
		public const int BINARY			= 0;
		public const int BOOLEAN		= 1;
		public const int DATE 			= 2;
		public const int INT			= 3;
		public const int STRING			= 4;
		public const int STRING_ARRAY	= 5;
		
		public const int ATTR_NONE          = 0x0000;
		/// <summary>
		/// Field and attribute ids at or above these values lie outside the standard sets.
		/// </summary>
		public const int EXTENDED_FIELD_MIN_VALUE = 0x1000000;
		public const int EXTENDED_ATTRIBUTE_MIN_VALUE = 0x1000000;

		public abstract PIMList getPIMList();

		public abstract void commit();

		public abstract bool isModified();

		public abstract int[] getFields();

		public abstract byte[] getBinary(int field, int index);

		/// <summary>
		/// offset and length select a slice of value. ContactImpl rejects a length of zero or less
		/// and an offset+length past the array end, then stores a copy of the slice.
		/// </summary>
		public abstract void addBinary(int field, int attributes, byte[] value, int offset, int length);

		public abstract void setBinary(int field, int index, int attributes, byte[] value, int offset, int length);

		public abstract long getDate(int field, int index);

		public abstract void addDate(int field, int attributes, long value);

		public abstract void setDate(int field, int index, int attributes, long value);

		public abstract int getInt(int field, int index);

		public abstract void addInt(int field, int attributes, int value);

		public abstract void setInt(int field, int index, int attributes, int value);

		public abstract string getString(int field, int index);

		public abstract void addString(int field, int attributes, string value);

		public abstract void setString(int field, int index, int attributes, string value);

		public abstract bool getBoolean(int field, int index);

		public abstract void addBoolean(int field, int attributes, bool value);

		public abstract void setBoolean(int field, int index, int attributes, bool value);

		public abstract string[] getStringArray(int field, int index);

		public abstract void addStringArray(int field, int attributes, string[] value);

		public abstract void setStringArray(int field, int index, int attributes, string[] value);

		/// <summary>
		/// Returns 0 for a field with no values, rather than throwing.
		/// </summary>
		public abstract int countValues(int field);

		public abstract void removeValue(int field, int index);

		public abstract int getAttributes(int field, int index);

		public abstract void addToCategory(String category);

		public abstract void removeFromCategory(String category);

		public abstract String[] getCategories();

		public abstract int maxCategories();
	}
}
