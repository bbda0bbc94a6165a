/*
 * An empty class whose only member is a public parameterless constructor.
 */
namespace javax.microedition.location
{
	public class AddressInfo
	{
		public AddressInfo() { }
	}
}
