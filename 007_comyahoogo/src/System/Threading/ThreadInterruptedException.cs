/*
 * Declares an internal exception with only a parameterless constructor.
 */
namespace System.Threading
{
	internal class ThreadInterruptedException : System.Exception
	{
		public ThreadInterruptedException()
		{
		}
	}
}
