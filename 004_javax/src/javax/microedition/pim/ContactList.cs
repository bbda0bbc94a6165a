/*
 * Abstract list that creates, imports and removes contacts.
 */
namespace javax.microedition.pim
{
	public abstract class ContactList : PIMList
	{
		public abstract Contact createContact();

		public abstract Contact importContact(Contact contact);

		public abstract void removeContact(Contact contact);
	}
}
