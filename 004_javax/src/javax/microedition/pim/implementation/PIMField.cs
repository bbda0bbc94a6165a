/*
 * Defines the value store for one contact field and three implementations of it. EmptyPIMField
 * holds nothing and ignores writes. ScalarPIMField holds a single value that every write replaces.
 * VectorPIMField keeps an ordered list of values, each with its own attribute mask. The clone
 * methods copy array values one level deep, so a cloned string array can be edited without
 * touching the source.
 */
using System;
using System.Collections;

namespace javax.microedition.pim.implementation
{
	internal interface PIMField
	{
		void addValue(int attributes, Object value);

		Object getValue(int index);

		void setValue(int attributes, Object value, int index);

		int getAttributes(int index);

		bool containsData();

		int getValueCount();

		void removeValue(int index);

		bool isScalar();

		PIMField clone();
	}

	/// <summary>
	/// Represents a empty PIM Field.
	/// (contains no data)
	/// </summary>
	internal class EmptyPIMField : PIMField
	{

		public void addValue(int attributes, Object value)
		{
		}

		public Object getValue(int index)
		{
			return null;
		}

		public void setValue(int attributes, Object value, int index)
		{
		}

		public int getAttributes(int index)
		{
			// A field with no values has no attributes, so every index is out of range.
			throw new IndexOutOfRangeException("No data in field");
		}

		public bool containsData()
		{
			return false;
		}

		public int getValueCount()
		{
			return 0;
		}

		public void removeValue(int index)
		{
		}

		public bool isScalar()
		{
			return true;
		}

		public PIMField clone()
		{
			return new EmptyPIMField();
		}
	}

	/// <summary>
	/// Represents a scalar (not containing an array) PIMField.
	/// ('scalar' is the opposite to 'vector' aka array)
	/// </summary>
	internal class ScalarPIMField : PIMField
	{
		private object value;
		private int attributes;

		public void addValue(int attributes, Object value)
		{
			// will overwrite any previous value, so no array
			this.value = value;
			this.attributes = attributes;
		}

		/// <summary>
		/// The index is ignored; only getAttributes validates it.
		/// </summary>
		public Object getValue(int index)
		{
			return value;
		}

		public void setValue(int attributes, Object value, int index)
		{
			// will overwrite any previous value (no array), ignores index
			this.value = value;
			this.attributes = attributes;
		}

		public int getAttributes(int index)
		{
			checkIndex(index);
			return attributes;
		}

		public bool containsData()
		{
			// Reports data even when the stored value is null.
			return true;
		}

		public int getValueCount()
		{
			return 1;
		}

		public void removeValue(int index)
		{
			// does nothing
		}

		public bool isScalar()
		{
			return true;
		}

		private void checkIndex(int index)
		{
			if (index != 0)
			{
				throw new IndexOutOfRangeException(index.ToString());
			}
		}

		public PIMField clone()
		{
			ScalarPIMField field = new ScalarPIMField();

			field.attributes = this.attributes;

			if (this.value is Array)
			{
				// Array.Clone is shallow: the array itself is new, but its elements are shared.
				field.value = ((Array) this.value).Clone();
			}
			else
			{
				field.value = this.value;
			}

			return field;
		}
	}

	/// <summary>
	/// Eine einfache PIM Field Vektor
	/// </summary>
	internal class VectorPIMField : PIMField
	{
		/// <summary>
		/// values and attributes are parallel lists; add, set and remove always change both at the
		/// same index, so they stay the same length.
		/// </summary>
		private readonly ArrayList values = new ArrayList();
		private readonly ArrayList attributes = new ArrayList();

		public VectorPIMField()
		{
		}

		/// <summary>
		/// Takes ownership of the given lists; used only by clone.
		/// </summary>
		private VectorPIMField(ArrayList theValues, ArrayList theAttributes)
		{
			this.values = theValues;
			this.attributes = theAttributes;
		}


		public void addValue(int attributes, Object value)
		{
			values.Add(value);
			this.attributes.Add(attributes);
		}

		public Object getValue(int index)
		{
			return values[index];
		}

		public void setValue(int attributes, Object value, int index)
		{
			values[index] = value;
			this.attributes[index] = attributes;
		}

		public int getAttributes(int index)
		{
			return (int) attributes[index];
		}

		public bool containsData()
		{
			return values.Count > 0;
		}

		public int getValueCount()
		{
			return values.Count;
		}

		public void removeValue(int index)
		{
			values.RemoveAt(index);
			attributes.RemoveAt(index);
		}

		public bool isScalar()
		{
			return false;
		}

		public PIMField clone()
		{
			// Attribute entries are boxed ints, so a shallow list clone is enough.
			ArrayList newAttributes = (ArrayList) this.attributes.Clone();

			ArrayList newValues = new ArrayList();
			for (int i = 0; i < this.values.Count; i++)
			{
				Object value = this.values[i];
				if (value is Array)
				{
					newValues.Add(((Array) value).Clone());
				}
				else
				{
					newValues.Add(value);
				}
			}

			return new VectorPIMField(newValues, newAttributes);
		}
	}
}
