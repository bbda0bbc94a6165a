/*
 * Wraps a short in an immutable reference object with implicit conversions both ways, value-based
 * == and Equals, hashing, and parsing and formatting through Int16 with the current culture.
 */
using System;
namespace javaNet.lang
{
	public class Short
	{
		public const double MAX_VALUE = global::System.Int16.MaxValue;
		public const double MIN_VALUE = global::System.Int16.MinValue;

		
		readonly short _val;

		public static implicit operator Short(short a)
		{
			return new Short(a);
		}

		/// <summary>
		/// Reads w._val directly, so converting a null Short throws NullReferenceException.
		/// </summary>
		public static implicit operator short(Short w)
		{
			return w._val;
		}
		
		
		public static bool operator ==(Short a,Short b)
		{
			if (object.ReferenceEquals(a,b))
				return true;
			if (global::System.Object.ReferenceEquals(a,null) || global::System.Object.ReferenceEquals(b, null))
				return false;
			return a._val==b._val;
		}

		public static bool operator !=(Short a,Short b)
		{
			return !(a==b);
		}
		
		public Short(short val)
		{
			_val=val;
		}
		
		/// <summary>
		/// Returns the same value as shortValue.
		/// </summary>
		public short shotValue()
		{
			return _val;
		}
	
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			Short d=obj as Short;
		    if (d == null) 
				return false;
			return _val==d._val;
		}

		public override int GetHashCode()
		{
			return _val.GetHashCode();
		}
		
		/// <summary>
		/// Null throws FormatException here. Other text goes to Int16.Parse with the current
		/// culture, which throws OverflowException outside -32768 to 32767.
		/// </summary>
		public static short parseShort(string s)
		{
			if (s == null)
				throw new FormatException("string is null");
			return global::System.Int16.Parse(s);
		}
		
		public short shortValue()
		{
			return _val;
		}
	
		public override string ToString()
		{
			return _val.ToString();
		}

		public static string ToString(short v)
		{
			return v.ToString();
		}
	}
}
