/*
 * Serves as the base class for per-field adapters between the PIM field model and a Pocket Outlook
 * contact. Each subclass supplies readValue, writeValue and clearField, and this class loops
 * writeValues over a field's values and loads initial values through initContact. The stored
 * metadata (id, data type, default, label resources, supported attribute mask, maximum values) is
 * what PIMBridge reports. A single shared emptyContact gives subclasses reference values for
 * "cleared".
 */
using System;
using System.Reflection;
using javaNet.io;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Represents a field descriptor for .NET (Windows mobile).
	/// </summary>
	internal abstract class PIMFieldDescriptor
	{
		private int field;
		private int dataType;
		private bool _hasDefaultValue;
		private Object defaultValue;
		private String label;
		/// <summary>
		/// Its length fixes the string array size; it is null for descriptors built with the
		/// shorter constructor.
		/// </summary>
		protected String[] labelResources;
		private long attributes;
		private int maxValues;

		/// <summary>
		/// Provides a default Contant object, so all fields can be null...
		/// </summary>
		protected internal static readonly Microsoft.WindowsMobile.PocketOutlook.Contact emptyContact = new Microsoft.WindowsMobile.PocketOutlook.Contact();

        protected static IntPtr get_IContactPtr(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
        {
            // Reads a non-public "Item" property declared on the contact's base type through
            // reflection.
            PropertyInfo pi = dotNetContact.GetType().BaseType.GetProperty("Item", BindingFlags.NonPublic | BindingFlags.Instance);

            object valuePtr = pi.GetValue(dotNetContact, null);

            // The property value is accepted as an IntPtr or an int; anything else yields
            // IntPtr.Zero.
            if (valuePtr is IntPtr)
                return (IntPtr)valuePtr;

            if (valuePtr is int)
                return new IntPtr((int)valuePtr);

            return IntPtr.Zero;
        }


		protected abstract Object readValue(Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact, int attribute);

		public abstract void clearField(ContactImpl contact);

		protected abstract void writeValue(ContactImpl contact, int attribute,
			Object val);

		public virtual void writeValues(ContactImpl contact, PIMField v)
		{
			for (int i = 0; i < v.getValueCount(); i++)
			{
				// Each stored value is written with its own attribute mask, in index order, so a
				// later value for the same property overwrites an earlier one.
				writeValue(contact, v.getAttributes(i), v.getValue(i));
			}
		}

		public virtual void initContact(ContactImpl contact, Microsoft.WindowsMobile.PocketOutlook.Contact dotNetContact)
		{
			// By default a single value is read with attribute 0 and added under attribute 0.
			contact.addValue(getField(), 0, readValue(dotNetContact, 0), true);
		}

		public void initContact(ContactImpl contact)
		{
			// Loads from the contact's own Pocket Outlook object.
			initContact(contact, contact.dotNetContact); 
		}

		public PIMFieldDescriptor(int field, int dataType, bool hasDefaultValue,
			Object defaultValue, String labelResource, String[] labelResources,
			long attributes, int maxValues)
		{
			this.field = field;
			this.dataType = dataType;
			this._hasDefaultValue = hasDefaultValue;
			this.defaultValue = defaultValue;
			this.label = labelResource;
			this.labelResources = labelResources;
			this.attributes = attributes;
			this.maxValues = maxValues;
		}

		public PIMFieldDescriptor(int field, int dataType, bool hasDefaultValue,
			Object defaultValue, String labelResource, long attributes,
			int maxValues)
		{
			this.field = field;
			this.dataType = dataType;
			_hasDefaultValue = hasDefaultValue;
			this.defaultValue = defaultValue;
			this.label = labelResource;
			// Leaving labelResources null makes getStringArraySize throw, and PIMBridge turns that
			// into 0.
			labelResources = null;
			this.attributes = attributes;
			this.maxValues = maxValues;
		}

		public int getField()
		{
			return field;
		}

		public int getDataType()
		{
			return dataType;
		}

		public String getLabel()
		{
			return label;
		}

		public bool hasDefaultValue()
		{
			return _hasDefaultValue;
		}

		public Object getDefaultValue()
		{
			return defaultValue;
		}

		public int getStringArraySize()
		{
			return labelResources.Length;
		}

		public String getElementlabel(int arrayElement)
		{
			return "Label_";
		}

		public long getSupportedAttributes()
		{
			return attributes;
		}

		public int getMaximumValues()
		{
			return maxValues;
		}
	}
}
