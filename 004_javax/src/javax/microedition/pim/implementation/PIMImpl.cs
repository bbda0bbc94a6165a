/*
 * Entry point for opening PIM lists. Only contact lists are served, and each open builds a new
 * ContactListImpl for the given name and mode. Other list types throw NotEmplementedException, and
 * so do listing and serial conversion.
 */
using System;

using javaNet.io;
using JavaXNet10;
using ConvertUtils = JavaXNet10.ConvertUtils;

namespace javax.microedition.pim.implementation
{
    class PIMImpl : PIM
    {
        /// <summary>
        /// Default list name to use.
        /// </summary>
        private const string DefaultListName = "Contacts";

        protected internal PIMImpl()
        {
        }

        // javax.microedition.pim.PIM

        public override PIMList openPIMList(int pimListType, int mode)
        {
            // The two-argument overload rejects other list types before it fills in the Contacts
            // name.
            if (PIM.CONTACT_LIST != pimListType)
            {
                throw new ConvertUtils.NotEmplementedException();
            }

            return openPIMList(pimListType, mode, DefaultListName);
        }

        public override PIMList openPIMList(int pimListType, int mode, string name)
        {
            if (name == null)
            {
                // A null name fails here with NullReferenceException, before any list object is
                // built.
                throw new NullReferenceException("PIM list name cannot be null");
            }

            if (CONTACT_LIST == pimListType)
            {
                return new ContactListImpl(pimListType, name, mode);
            }

            throw new ConvertUtils.NotEmplementedException();
        }

        public override string[] listPIMLists(int pimListType)
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override PIMItem[] fromSerialFormat(javaNet.io.InputStream istream, string enc)
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override void toSerialFormat(PIMItem item, OutputStream os, string enc, string dataFormat)
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override string[] supportedSerialFormats(int pimListType)
        {
            // An empty array reports that no serial formats are supported, where the other
            // serialization members throw.
            return new string[0];                        
        }

    }
}
