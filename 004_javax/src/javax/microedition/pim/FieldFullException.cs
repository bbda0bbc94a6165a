/*
 * Signals that a field cannot take another value; ContactImpl.addValue passes the field, while the
 * other constructors leave getField returning 0.
 */
using System;

namespace javax.microedition.pim
{
	public class FieldFullException : Exception
	{
		private int offending_field;

		public FieldFullException() : base()
		{
			offending_field = 0;
		}

		public FieldFullException(string detailMessage) : base(detailMessage)
		{
			offending_field = 0;
		}

		public FieldFullException(string detailMessage, int field) : base(detailMessage)
		{
			offending_field = field;
		}

		public int getField()
		{
			return offending_field;
		}
	}
}
