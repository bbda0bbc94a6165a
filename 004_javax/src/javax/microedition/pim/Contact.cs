/*
 * Declares the constants a contact uses: field ids, attribute bit flags, element positions inside
 * the address and name string arrays, and class values. Implementations must supply the
 * preferred-index lookup.
 */
namespace javax.microedition.pim
{
	public abstract class Contact : PIMItem
	{
		/// <summary>
		/// Field ids run from 100 to 119, but ContactImpl.isValidPIMField accepts only 100 to 118.
		/// An unsupported X_ANNIVERSARY therefore raises IllegalArgumentException instead of
		/// UnsupportedFieldException.
		/// </summary>
		public const int ADDR 			= 100;
		public const int BIRTHDAY		= 101;
		public const int CLASS			= 102;
		public const int EMAIL			= 103;
		public const int FORMATTED_ADDR	= 104;
		public const int FORMATTED_NAME	= 105;
		public const int NAME			= 106;
		public const int NICKNAME		= 107;
		public const int NOTE			= 108;
		public const int ORG			= 109;
		public const int PHOTO			= 110;
		public const int PHOTO_URL		= 111;
		public const int PUBLIC_KEY		= 112;
		public const int PUBLIC_KEY_STRING	= 113;
		public const int REVISION		= 114;
		public const int TEL			= 115;
		public const int TITLE			= 116;
		public const int UID			= 117;
		public const int URL			= 118;
		public const int X_ANNIVERSARY	= 119;

		/// <summary>
		/// Each attribute is a single bit, so attributes combine with OR, e.g. ATTR_HOME | ATTR_FAX
		/// = 0x000C. ContactImpl then masks the result with the field's supported set.
		/// </summary>
		public const int ATTR_ASST      = 0x0001;
		public const int ATTR_AUTO      = 0x0002;
		public const int ATTR_FAX       = 0x0004;
		public const int ATTR_HOME      = 0x0008;
		public const int ATTR_MOBILE    = 0x0010;
		public const int ATTR_OTHER     = 0x0020;
		public const int ATTR_PAGER     = 0x0040;
		public const int ATTR_PREFERRED = 0x0080;
		public const int ATTR_SMS       = 0x0100;
		public const int ATTR_WORK      = 0x0200;
		/// <summary>
		/// Alias of ATTR_PREFERRED, not a separate bit.
		/// </summary>
		public const int ATTR_PREF      = ATTR_PREFERRED;

		/// <summary>
		/// Positions of the parts inside one ADDR string-array value.
		/// </summary>
		public const int ADDR_POBOX		= 0;
		public const int ADDR_EXTRA		= 1;
		public const int ADDR_STREET	= 2;
		public const int ADDR_LOCALITY	= 3;
		public const int ADDR_REGION	= 4;
		public const int ADDR_POSTALCODE= 5;
		public const int ADDR_COUNTRY	= 6;

		public const int NAME_FAMILY	= 0;
		public const int NAME_GIVEN		= 1;
		public const int NAME_OTHER		= 2;
		public const int NAME_PREFIX	= 3;
		public const int NAME_SUFFIX	= 4;

		public const int CLASS_CONFIDENTIAL = 200;
		public const int CLASS_PRIVATE	= 201;
		public const int CLASS_PUBLIC   = 202;

		/// <summary>
		/// ContactImpl scans the field's values and returns the first index whose attributes
		/// include ATTR_PREFERRED, or -1 when none does.
		/// </summary>
		public abstract int getPreferredIndex(int field);
	}
}
