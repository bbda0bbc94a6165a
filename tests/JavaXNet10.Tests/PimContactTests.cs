/*
 * Tests the PIM contact list against an XML store. Each test instance makes its own temporary
 * folder and points WINCE_CONTACTS at a file inside it. A committed contact becomes the one child
 * of the document root, with its fields held as attributes, so the test checks the stored file
 * directly. Dispose clears the variable and deletes the folder.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;
using javax.microedition.pim;

namespace JavaXNet10.Tests
{
	// The PIM contact list over the device's contacts, kept in the file WINCE_CONTACTS names.
	public class PimContactTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets a fresh folder.
		/// </summary>
		readonly string _dir = Path.Combine(Path.GetTempPath(), "pim-" + Guid.NewGuid().ToString("N"));

		public PimContactTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("WINCE_CONTACTS", null);
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// Asserts that the store holds exactly one contact element and returns it.
		/// </summary>
		static XmlElement StoredContact(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			Assert.Equal(1, doc.DocumentElement.ChildNodes.Count);
			return (XmlElement)doc.DocumentElement.FirstChild;
		}

		[Fact]
		public void CommittedContactsAreRecordedAndReadBack()
		{
			string first = Path.Combine(_dir, "contacts.xml"), copy = Path.Combine(_dir, "copy.xml");
			Environment.SetEnvironmentVariable("WINCE_CONTACTS", first);
			ContactList list = (ContactList)PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
			Contact c = list.createContact();
			// EMAIL is stored as Email1Address and URL as WebPage. The birthday string "19800229",
			// a leap day, is stored as a date beginning "1980-02-29".
			c.addString(Contact.EMAIL, Contact.ATTR_HOME, "jane@example.com");
			c.addString(Contact.URL, 0, "http://jane.example/");
			c.addString(Contact.BIRTHDAY, 0, "19800229");
			c.commit();

			XmlElement stored = StoredContact(first);
			Assert.Equal("jane@example.com", stored.GetAttribute("Email1Address"));
			Assert.Equal("http://jane.example/", stored.GetAttribute("WebPage"));
			Assert.StartsWith("1980-02-29", stored.GetAttribute("Birthday"));
			// The copy is taken before the removals below, so it still holds the URL and the
			// birthday.
			File.Copy(first, copy);

			// A value taken away is cleared on the device contact when the item is committed.
			c.removeValue(Contact.URL, 0);
			c.removeValue(Contact.BIRTHDAY, 0);
			c.commit();
			stored = StoredContact(first);
			Assert.False(stored.HasAttribute("WebPage"));
			Assert.False(stored.HasAttribute("Birthday"));
			Assert.Equal("jane@example.com", stored.GetAttribute("Email1Address"));

			// Another store file: the list shows what it holds.
			Environment.SetEnvironmentVariable("WINCE_CONTACTS", copy);
			// Once the variable names the copy, items() reads that file, and the birthday comes
			// back in its "yyyyMMdd" form.
			javaNet.util.Enumeration items = list.items();
			Assert.True(items.hasMoreElements());
			Contact read = (Contact)items.nextElement();
			Assert.False(items.hasMoreElements());
			Assert.Equal("http://jane.example/", read.getString(Contact.URL, 0));
			Assert.Equal("19800229", read.getString(Contact.BIRTHDAY, 0));
			Assert.Equal("jane@example.com", read.getString(Contact.EMAIL, 0));
		}
	}
}
