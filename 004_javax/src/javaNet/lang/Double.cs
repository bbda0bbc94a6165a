/*
 * Wraps a double in an immutable reference object that converts implicitly to and from the
 * primitive and compares and hashes by value. It also offers narrowing accessors and NaN and
 * infinity checks. Parsing and both ToString forms share the ParseUtils.NFI_DotDecSeparator format
 * provider, so text is written and read with the same formatting rules.
 */
using System;
namespace javaNet.lang
{
	public class Double
	{
		public const double MAX_VALUE = global::System.Double.MaxValue;
		public const double MIN_VALUE = global::System.Double.MinValue;
		public const double NaN = global::System.Double.NaN;
		public const double NEGATIVE_INFINITY = global::System.Double.NegativeInfinity;
		public const double POSITIVE_INFINITY = global::System.Double.PositiveInfinity;

		
		/// <summary>
		/// The only state, and readonly, so a Double never changes after construction and its
		/// GetHashCode result stays fixed.
		/// </summary>
		readonly double _val;

		public static implicit operator Double(double a)
		{
			return new Double(a);
		}

		/// <summary>
		/// Reads w._val directly, so converting a null Double throws NullReferenceException.
		/// </summary>
		public static implicit operator double(Double w)
		{
			return w._val;
		}
		
		
		/// <summary>
		/// The same instance, including two null references, is equal before any value is compared,
		/// and exactly one null side is never equal. Values compare with double ==, so two distinct
		/// wrappers both holding NaN are unequal.
		/// </summary>
		public static bool operator ==(Double a,Double b)
		{
			if (object.ReferenceEquals(a,b))
				return true;
			if (global::System.Object.ReferenceEquals(a,null) || global::System.Object.ReferenceEquals(b, null))
				return false;
			return a._val==b._val;
		}

		public static bool operator !=(Double a,Double b)
		{
			return !(a==b);
		}
		
		public Double(double val)
		{
			_val=val;
		}
		
        /// <summary>
        /// The cast drops the fraction toward zero, e.g. 3.7 gives 3.
        /// </summary>
        public byte byteValue()
        {
			return (byte) _val;
        }
		
		public double doubleValue()
		{
			return _val;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			Double d=obj as Double;
		    if (d == null) 
				return false;
			return _val==d._val;
		}

		public override int GetHashCode()
		{
			return _val.GetHashCode();
		}

		public int intValue()
		{
			return (int) _val;
		}
		
		public bool isInfinite()
		{
			return global::System.Double.IsInfinity(_val);
		}

		public static bool isInfinite(double v)
		{
			return global::System.Double.IsInfinity(v);
		}

		public bool isNaN()
		{
			return global::System.Double.IsNaN(_val);
		}

		public static bool isNaN(double v)
		{
			return global::System.Double.IsNaN(v);
		}

		public long longValue()
		{
			return (long) _val;
		}

		public static double parseDouble(string s)
		{
			if (s == null)
				throw new FormatException("string is null");
			return global::System.Double.Parse(s,ParseUtils.NFI_DotDecSeparator);
		}

		public short shortValue()
		{
			return (short) _val;
		}

		public override string ToString()
		{
			return _val.ToString(ParseUtils.NFI_DotDecSeparator);
		}

		public static string ToString(double v)
		{
			return v.ToString(ParseUtils.NFI_DotDecSeparator);
		}

		public static Double valueOf(string s)
		{
			return new Double(Double.parseDouble(s));
		}
	}
}
