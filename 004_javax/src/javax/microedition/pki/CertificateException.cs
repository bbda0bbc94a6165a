/*
 * Exception type with only a parameterless constructor and no message.
 */
namespace javax.microedition.pki
{
	public class CertificateException : System.Exception
	{
		public CertificateException() : base()
		{
		}
	}
}
