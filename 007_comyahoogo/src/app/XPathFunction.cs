using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// Functions of an XPath expression (Expression) outside the core library, and the slots of
	/// the evaluation context array: CTX_VARS holds the variables, CTX_FP the function provider.
	/// </summary>
	public abstract class XPathFunction
	{
		public const int CTX_VARS = 1;
		public const int CTX_FP = 2;

		/// <summary>The result of the function, or null when it is unknown here.</summary>
		public abstract object call(string name, object[] args, SimpleXMLNode node, int size, int position);
	}
}
