/*
 * Exception with an optional message passed to System.Exception.
 */
using System;

namespace javax.microedition.location
{
	public class LocationException : System.Exception
	{
		public LocationException()
		{
		}

		public LocationException(string s) : base(s)
		{
		}
	}
}
