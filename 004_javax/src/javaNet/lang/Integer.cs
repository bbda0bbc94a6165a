/*
 * Wraps int, long and bool values in reference objects that convert implicitly to and from their
 * primitives, compare by value through both Equals and the == operator, and hash as the primitive
 * does. Integer and Long also parse and format text in a given radix. Before handing the digits to
 * Convert, they strip a leading minus sign themselves and apply it to the result. Each implicit
 * conversion from a primitive allocates a new object, and each wrapper holds only its single
 * private value.
 */
using System;
namespace javaNet.lang
{
	public class Integer
	{
		public const int MAX_VALUE=Int32.MaxValue;
		public const int MIN_VALUE=Int32.MinValue;

		private int _val;

		public Integer(int val)
		{
			_val=val;
		}
	
		public static Integer valueOf(String s)
		{
			return new Integer(parseInt(s));
		}
		public static Integer valueOf(String s,int radix)
		{
			return new Integer(parseInt(s,radix));
		}
		public static Integer valueOf(int i)
		{
			return new Integer(i);
		}
		
		/// <summary>
		/// Strings "0" through "3" return at once through string comparison, without parsing. Any
		/// other non-null string goes to int.Parse with the current culture. Null fails those
		/// comparisons and then throws JavaFormatException.
		/// </summary>
		public static int parseInt(String s)
		{
			// check for occurrences of misc. number values
			if ( s == "0" )
				return 0;
			if ( s == "1" )
				return 1;
			if ( s == "2" )
				return 2;
			if ( s == "3" )
				return 3;
			// eof check for occurrences of misc. number values
			
			if ( s == null )
				throw new JavaFormatException("string is null");
			return int.Parse(s);
		}
	
		/// <summary>
		/// Strips a leading minus, parses the rest in the radix and negates it, e.g. "-1A" in radix
		/// 16 gives 26, then -26. Convert.ToInt32 accepts only radix 2, 8, 10 or 16.
		/// </summary>
		public static int parseInt(String s,int radix)
		{
			if ( s == null )
				throw new FormatException("string is null");
			if ((s.Length>0) && (s.charAt(0)=='-'))
				return -global::System.Convert.ToInt32(s.substring(1),radix);
			return global::System.Convert.ToInt32(s,radix);
		}

		public static implicit operator Integer(int  a)
		{
			return new Integer(a);
		}

		public static implicit operator int(Integer w)
		{
			return w._val;
		}


		public int intValue()
		{
			return _val;
		}
		
		public double doubleValue()
		{
			return _val;
		}
		
		public long longValue()
		{
			return _val;
		}
		
		public override bool Equals(object obj)
		{
			if (obj==null)
				return false;
			Integer i=obj as Integer;
		    if (i == null) 
				return false;
			return _val==i._val;
		}

		/// <summary>
		/// Identical references, two nulls included, are equal; a single null is not; otherwise the
		/// stored ints are compared.
		/// </summary>
		public static bool operator ==(Integer a,Integer b)
		{
			if (object.ReferenceEquals(a,b))
				return true;
			if (global::System.Object.ReferenceEquals(a,null) || global::System.Object.ReferenceEquals(b, null))
				return false;
			return a._val==b._val;
		}


		public static bool operator !=(Integer a,Integer b)
		{
			return !(a==b);
		}
		
		public override string ToString()
		{
			return _val.ToString();
		}
		
		public static String ToString(int i)
		{
			return i.ToString();
		}
		
		public static String ToString(int i,int radix)
		{
			return global::System.Convert.ToString(i,radix);
		}
		
		/// <summary>
		/// Negative input gives its two's-complement form, so -1 becomes 32 ones.
		/// </summary>
		public static String toBinaryString (int flags)
		{
			return global::System.Convert.ToString(flags,2);
		}
		
		/// <summary>
		/// Digits are lowercase, and negative input gives two's complement, e.g. -1 gives
		/// "ffffffff".
		/// </summary>
		public static String toHexString(int i)
		{
			return global::System.Convert.ToString(i,16);
		}
		
		public override int GetHashCode()
		{
			return _val.GetHashCode();
		}
	}
	
	public class Long
	{
		/// <summary>
		/// This hex literal is the largest long, the same value as Int64.MaxValue.
		/// </summary>
		public const long MAX_VALUE = 0x7fffffffffffffffL;
		public const long MIN_VALUE = Int64.MinValue;

		private long _val;

		public Long(long val)
		{
			_val=val;
		}

		public static implicit operator Long(long a)
		{
			return new Long(a);
		}

		public static implicit operator long(Long w)
		{
			return w._val;
		}
		
		public static Long valueOf(String s)
		{
			return new Long(Long.parseLong(s));
		}
		public static Long valueOf(String s,int radix)
		{
			return new Long(Long.parseLong(s,radix));
		}
		
		public static long parseLong(String s)
		{
			if (s == null)
				throw new FormatException("string is null");
			return long.Parse(s);
		}
		
		/// <summary>
		/// The sign is moved into neg before Convert.ToInt64 and applied to the result, e.g. "-ff"
		/// in radix 16 gives 255, then -255.
		/// </summary>
		public static long parseLong(String s,int radix)
		{
			if ( s == null )
				throw new FormatException("string is null");
			
			bool neg= false;
			if ((s.Length>0)&&(s.charAt(0)=='-'))
			{
				neg=true;
				s=s.substring(1);
			}
			long res=global::System.Convert.ToInt64(s,radix);
			if ( !neg )
				return res;
			return -res;
		}


		public long longValue()
		{
			return _val;
		}


		public override bool Equals(object obj)
		{
			if (obj==null)
				return false;
			Long i=obj as Long;
		    if (i == null) 
				return false;
			return _val==i._val;
		}

		public static bool operator ==(Long a,Long b)
		{
			if (object.ReferenceEquals(a,b))
				return true;
			if (global::System.Object.ReferenceEquals(a,null) || global::System.Object.ReferenceEquals(b, null))
				return false;
			return a._val==b._val;
		}


		public static bool operator !=(Long a,Long b)
		{
			return !(a==b);
		}
		
		public override string ToString()
		{
			return _val.ToString();
		}

		
		public static String ToString(long i)
		{
			return i.ToString();
		}
		
		public static String ToString(long i,int radix)
		{
			return global::System.Convert.ToString(i,radix);
		}
	
		public override int GetHashCode()
		{
			return _val.GetHashCode();
		}
	}
	
	public class Boolean
	{
		/// <summary>
		/// The implicit conversion from bool makes a new object rather than returning these, so
		/// compare with == or Equals, not by reference.
		/// </summary>
		public static Boolean TRUE=new Boolean(true);
		public static Boolean FALSE=new Boolean(false);

		private bool _val;

		public Boolean(bool val)
		{
			_val=val;
		}

		public static implicit operator Boolean(bool a)
		{
			return new Boolean(a);
		}

		public static implicit operator bool(Boolean w)
		{
			return w._val;
		}

		public bool booleanValue()
		{
			return _val;
		}

		public override bool Equals(object obj)
		{
			if (obj==null)
				return false;
			Boolean b=obj as Boolean;
		    if (b == null)
				return false;
			return _val==b._val;
		}
		
		
		public static bool operator ==(Boolean a,Boolean b)
		{
			if (object.ReferenceEquals(a,b))
				return true;
			if (global::System.Object.ReferenceEquals(a,null) || global::System.Object.ReferenceEquals(b, null))
				return false;
			return a._val==b._val;
		}

		public static bool operator !=(Boolean a,Boolean b)
		{
			return !(a==b);
		}
		
		public override string ToString()
		{
			// Gives lowercase text, unlike bool.ToString, which gives "True" or "False".
			return _val ? "true" : "false";
		}
		
		public override int GetHashCode()
		{
			return _val.GetHashCode();
		}


	}
}
