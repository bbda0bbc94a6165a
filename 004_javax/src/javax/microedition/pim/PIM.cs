/*
 * Defines the list-type and access-mode codes taken by openPIMList, and hands out one shared PIM,
 * a PIMImpl made on the first request.
 */
using System;
using javaNet.io;

namespace javax.microedition.pim
{
	/// <summary>
	/// JSR-75 entry point: getInstance gives the one PIM of the device, whose lists are opened by
	/// type and mode.
	/// </summary>
	public abstract class PIM
	{
		/// <summary>
		/// List types and modes are separate code sets that both run from 1 to 3.
		/// </summary>
		public const int CONTACT_LIST = 1;
		public const int EVENT_LIST = 2;
		public const int TODO_LIST = 3;

		public const int READ_ONLY = 1;
		public const int WRITE_ONLY = 2;
		public const int READ_WRITE = 3;

		private static PIM _instance = null;
		private static object _instanceLock = new object();

		protected PIM()
		{
		}

		public static PIM getInstance()
		{
			// The lock lets only one thread test and create the instance, so threads racing on the
			// first call all get the same object.
			lock (_instanceLock)
			{
				if (_instance == null)
				{
					_instance = new implementation.PIMImpl();
				}
				return _instance;
			}
		}

		public abstract PIMList openPIMList(int pimListType, int mode);
		public abstract PIMList openPIMList(int pimListType, int mode, string name);
		public abstract string[] listPIMLists(int pimListType);
		public abstract PIMItem[] fromSerialFormat(InputStream istream, string enc);
		public abstract void toSerialFormat(PIMItem item, OutputStream os, string enc, string dataFormat);
		public abstract string[] supportedSerialFormats(int pimListType);
	}
}
