/*
 * Implements a contact list on top of one OutlookSession that every instance shares and creates on
 * first use. The list's mode decides whether reads or writes are allowed; each operation checks
 * the mode first, then checks that the session's contact folder is present. Contacts are wrapped
 * in ContactImpl on the way out and unwrapped to their Pocket Outlook object when added or
 * removed. All access to the session goes through one static lock, and field metadata queries are
 * delegated to PIMBridge.
 */
using System;
using javaNet.util;
using javax.microedition.pim;
using Microsoft.WindowsMobile.PocketOutlook;
using JavaXNet10.ConvertUtils;

namespace javax.microedition.pim.implementation
{
	/// <summary>
	/// Summary description for ContactListImpl.
	/// </summary>
	internal class ContactListImpl : javax.microedition.pim.ContactList
    {
        /// <summary>
        /// Shared by every list instance and created once; guarded by _sessionLocker.
        /// </summary>
        private static OutlookSession _session = null;
        private static object _sessionLocker = new object();

        private readonly string _name;
        /// <summary>
        /// One of the PIM.READ_ONLY, WRITE_ONLY or read-write mode values, consulted by
        /// checkReadPermission and checkWritePermission.
        /// </summary>
        private int _mode;
        private readonly int _type;

        
        
        internal ContactListImpl(int type, string name, int mode)
        {	
			_type = type;
			_name = name;
			_mode = mode;

            // Double-checked creation: the unlocked test skips the lock once the session exists,
            // and the second test inside the lock stops two threads from both creating one.
            if (_session == null)
            {
                lock (_sessionLocker)
                {
                    if (_session == null)
                    {
                        _session = new OutlookSession();

                        try
                        {
                            // The count is read once and thrown away; any exception from touching
                            // the contact folder is swallowed, so construction still succeeds.
                            int Count = _session.Contacts.Items.Count;
                        }
                        catch
                        {
                        }
                    }
                }
            }

		}

        /// <summary>
        /// Returns false without adding when the contact folder is missing or already holds this
        /// contact; the add happens under the session lock.
        /// </summary>
        protected internal bool addAsDotNetContact(Microsoft.WindowsMobile.PocketOutlook.Contact contact)
        {
            lock (_sessionLocker)
            {
                if (_session.Contacts == null)
                    return false;

                if (_session.Contacts.Items.Contains(contact))
                    return false;

                _session.Contacts.Items.Add(contact);
            }

            return true;
        }

		protected internal void checkReadPermission()
		{
			// Only WRITE_ONLY blocks reading, so any other mode passes.
			if(_mode == javax.microedition.pim.PIM.WRITE_ONLY)
				throw new javaNet.lang.SecurityException("List cannot be read");
		}

		protected internal void checkWritePermission()
		{
			if(_mode == javax.microedition.pim.PIM.READ_ONLY)
				throw new javaNet.lang.SecurityException("List cannot be written");
		}

		protected internal void checkOpen()
		{
            lock (_sessionLocker)
            {
                // A null contact folder is what marks the list as closed.
                if (_session.Contacts == null)
                    throw new PIMException("List is closed.");
            }
        }

		protected void checkNullCategory(String category)
		{
			if(category == null )
				throw new NullReferenceException("Null category");
		}

		private void checkField(int field)
		{
			// PIMBridge reports an unknown field as data type -1.
			if(PIMBridge.getFieldDataType(field) == -1)
				throw ContactImpl.complaintAboutField(field);
		}

		public override javax.microedition.pim.Contact createContact()
		{
			return new ContactImpl(this);
		}

		public override javax.microedition.pim.Contact importContact(javax.microedition.pim.Contact contact)
		{
			return new ContactImpl(this, contact);
		}

		/// <summary>
		/// The argument must be a ContactImpl, since the cast extracts its underlying Pocket
		/// Outlook contact to remove.
		/// </summary>
		public override void removeContact(javax.microedition.pim.Contact contact)
		{
			checkWritePermission();
			checkOpen();
            lock (_sessionLocker)
            {
                _session.Contacts.Items.Remove(((ContactImpl) contact).dotNetContact);
            }
		}

		public override String getName()
		{
			return _name;
		}

		public override void close()
		{
			// Closing only verifies that the list is open.
			checkOpen();
		}

		public override Enumeration items()
		{
			checkReadPermission();
			checkOpen();

            // The lock is held for the whole copy, so the folder cannot change between reading
            // Count and reading each item.
            lock (_sessionLocker)
            {
                Vector vector = new Vector(_session.Contacts.Items.Count);

                for (int i = 0; i < _session.Contacts.Items.Count; i++)
                {
                    try
                    {
                        // A contact that fails to wrap is silently skipped, so the enumeration can
                        // be shorter than the folder's count.
                        vector.addElement(new ContactImpl(this, _session.Contacts.Items[i]));
                    }
                    catch (Exception )
                    {
                    }
                }


                // The result is a snapshot; later changes to the folder do not show up in it.
                return vector.elements();
            }
		}

		public override Enumeration items(PIMItem matchingItem)
		{	
			checkReadPermission();
			checkOpen();

			throw new NotEmplementedException();
		}

		public override Enumeration items(String matchingValue)
		{
			checkReadPermission();
			checkOpen();

			throw new NotEmplementedException();
		}

		public override Enumeration itemsByCategory(String category)
		{
			checkReadPermission();
			checkOpen();

			throw new NotEmplementedException();
		}

		public override String[] getCategories()
		{
			checkOpen();

			throw new NotEmplementedException();
		}

		public override bool isCategory(String category)
		{
			checkOpen();
			checkNullCategory(category);

			throw new NotEmplementedException();
		}

		public override void addCategory(String category)
		{
			checkWritePermission();
			checkOpen();
			checkNullCategory(category);

			throw new NotEmplementedException();
		}

		public override void deleteCategory(String category, bool deleteUnassignedItems)
		{
			checkWritePermission();
			checkOpen();
			checkNullCategory(category);

			throw new NotEmplementedException();
		}

		public override void renameCategory(String currentCategory, String newCategory)
		{
			checkWritePermission();
			checkOpen();

			if(currentCategory == null || newCategory == null )
				throw new NullReferenceException("Null category");

			throw new NotEmplementedException();
		}

		public override int maxCategories()
		{
            throw new NotEmplementedException();
            
		}

		public override bool isSupportedField(int field)
		{
			return PIMBridge.isSupportedField(field);
		}

		public override int[] getSupportedFields()
		{
			return PIMBridge.getSupportedFields();
		}

		public override bool isSupportedAttribute(int field, int attribute)
		{
			throw new NotEmplementedException();
		}

		public override int[] getSupportedAttributes(int field)
		{
			throw new NotEmplementedException();
		}

		public override bool isSupportedArrayElement(int stringArrayField, int arrayElement)
		{
			return true;
		}

		public override int[] getSupportedArrayElements(int stringArrayField)
		{
			throw new NotEmplementedException();
		}

		public override int getFieldDataType(int field)
		{
			int dataType = PIMBridge.getFieldDataType(field);
			if (dataType == -1)
				throw ContactImpl.complaintAboutField(field);

			return dataType;
		}

		public override String getFieldLabel(int field)
		{
			throw new NotEmplementedException();
		}

		public override String getAttributeLabel(int attribute)
		{
			throw new NotEmplementedException();
		}

		public override String getArrayElementLabel(int stringArrayField, int arrayElement)
		{
			throw new NotEmplementedException();
		}

		public override int maxValues(int field)
		{
			try
			{
				// An unsupported field is reported here as UnsupportedFieldException and turned
				// into a result of 0 instead of an error.
				checkField(field);
			}
			catch (UnsupportedFieldException)
			{
				return 0;
			}

			return PIMBridge.getMaximumValues(field);
		}

		public override int stringArraySize(int stringArrayField)
		{
			// getFieldDataType throws first for an unknown field, so only known non-array fields
			// reach the IllegalArgumentException.
			if(getFieldDataType(stringArrayField) != Contact.STRING_ARRAY)
				throw new javaNet.lang.IllegalArgumentException("Not a string array field");

			return PIMBridge.getStringArraySize(stringArrayField);
		}
	}

}
