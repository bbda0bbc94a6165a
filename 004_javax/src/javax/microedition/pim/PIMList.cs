/*
 * Abstract list of PIM items. It enumerates items all at once, by matching item, by matching
 * string or by category, and manages categories. It also describes which fields, attributes and
 * string-array elements it supports, with their data types, labels and value limits.
 */
using System;
using javaNet.util;

namespace javax.microedition.pim
{
	public abstract class PIMList
	{
		/// <summary>
		/// A null category name stands for items assigned to no category.
		/// </summary>
		public const String UNCATEGORIZED = null;

		public abstract String getName();

		public abstract void close();

		public abstract Enumeration items();
		/// <summary>
		/// Results come back as javaNet.util.Enumeration, not as .NET enumerators.
		/// </summary>
		public abstract Enumeration items(PIMItem matchingItem);
		public abstract Enumeration items(String matchingValue);
		public abstract Enumeration itemsByCategory(String category);
		public abstract	String[] getCategories();
		public abstract bool isCategory(String category);
		public abstract void addCategory(String category);
		public abstract void deleteCategory(String category, bool deleteUnassignedItems);
		public abstract void renameCategory(String currentCategory, String newCategory);
		public abstract int maxCategories();
		public abstract bool isSupportedField(int field);
		public abstract int[] getSupportedFields();
		public abstract bool isSupportedAttribute(int field, int attribute);
		public abstract int[] getSupportedAttributes(int field);
		public abstract bool isSupportedArrayElement(int stringArrayField, int arrayElement);
		public abstract int[] getSupportedArrayElements(int stringArrayField);
		public abstract int getFieldDataType(int field);
		public abstract String getFieldLabel(int field);
		public abstract String getAttributeLabel(int attribute);
		public abstract String getArrayElementLabel(int stringArrayField, int arrayElement);
		public abstract int maxValues(int field);
		public abstract int stringArraySize(int stringArrayField);
	}
}
