using System;

namespace JavaXNet10.ConvertUtils
{
	/// <summary>
	/// Thrown by the members the library does not implement.
	/// </summary>
	public class NotEmplementedException : Exception
	{
		public NotEmplementedException() : base("not implemented")
		{
		}
	}
}
