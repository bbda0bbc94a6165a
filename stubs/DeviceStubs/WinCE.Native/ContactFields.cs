// Stand-in for the device-side Interop.dll's contact helpers (clearWebPage, getWebPage,
// setWebPage, clearBirthday, clearAnniversary), which act on a Pocket Outlook contact through its
// native interface pointer. stubs/native/javax_sys.c forwards those calls here; the pointer is the
// contact's Item handle of the Pocket Outlook stand-in (PimItem.FromHandle). As on the device, the
// change reaches the contacts store when the contact is saved (Contact.Update).
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook;

namespace WinCE.Native
{
	public static class ContactFields
	{
		static Contact ContactOf(IntPtr item)
		{
			return PimItem.FromHandle(item) as Contact;
		}

		// Empties the web page; 1 when the handle names a contact, else 0.
		public static int ClearWebPage(IntPtr item)
		{
			Contact c = ContactOf(item);
			if (c == null)
				return 0;
			c.WebPage = "";
			return 1;
		}

		// Writes the web page as UTF-8 into buf (capacity bytes, terminated) and returns its length;
		// -1 when the contact has none; the size needed (length + 1) when it does not fit.
		public static int GetWebPage(IntPtr item, IntPtr buf, int capacity)
		{
			Contact c = ContactOf(item);
			if (c == null || String.IsNullOrEmpty(c.WebPage))
				return -1;
			byte[] text = Encoding.UTF8.GetBytes(c.WebPage);
			if (text.Length + 1 > capacity)
				return text.Length + 1;
			Marshal.Copy(text, 0, buf, text.Length);
			Marshal.WriteByte(buf, text.Length, 0);
			return text.Length;
		}

		// Sets the web page from UTF-8 text; 1 when the handle names a contact, else 0.
		public static int SetWebPage(IntPtr item, IntPtr text)
		{
			Contact c = ContactOf(item);
			if (c == null)
				return 0;
			c.WebPage = Marshal.PtrToStringAnsi(text) ?? "";
			return 1;
		}

		// Unsets the birthday (the value of a new contact); 1 when the handle names a contact.
		public static int ClearBirthday(IntPtr item)
		{
			Contact c = ContactOf(item);
			if (c == null)
				return 0;
			c.Birthday = new Contact().Birthday;
			return 1;
		}

		// Unsets the anniversary (the value of a new contact); 1 when the handle names a contact.
		public static int ClearAnniversary(IntPtr item)
		{
			Contact c = ContactOf(item);
			if (c == null)
				return 0;
			c.Anniversary = new Contact().Anniversary;
			return 1;
		}
	}
}
