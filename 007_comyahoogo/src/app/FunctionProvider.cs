using System;

namespace com.yahoo.go.app
{
	using javaNet.util;
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// The XForms functions of the widget pages: instance('id') gives the root element of a model
	/// instance (m_inst: id to instance), index('repeat') the current position of a repeat
	/// (m_repeats: repeat id to position).
	/// </summary>
	public class FunctionProvider : XPathFunction
	{
		public Hashtable m_inst;
		public Hashtable m_repeats;
		public WidgetState m_widgetState;

		public FunctionProvider()
		{
		}

		public override object call(string name, object[] args, SimpleXMLNode node, int size, int position)
		{
			if (name.Equals("instance"))
			{
				SimpleXMLNode inst = null;
				if (m_inst != null && args.Length > 0)
				{
					inst = (SimpleXMLNode) m_inst.get(Expression.strValue(args[0]));
				}
				return Expression.toVec(WidgetState.getInstanceRootElement(inst));
			}
			if (name.Equals("index"))
			{
				object pos = (m_repeats == null || args.Length == 0) ? null : m_repeats.get(Expression.strValue(args[0]));
				return Expression.toNumber(pos == null ? "1" : pos.ToString());
			}
			return null;
		}
	}
}
