/*
 * Wraps a .NET string in a reference type with Java-style lowercase methods such as charAt,
 * substring, indexOf and getBytes. Implicit conversions in both directions map null to null, so
 * instances can be passed where a string is expected and the other way round. Each transforming
 * method wraps the result of the matching .NET call in a new String, and the single readonly field
 * is set only in constructors. Equality and hashing use the wrapped text, so two instances holding
 * the same characters are equal and hash alike.
 */
namespace javaNet.lang
{
	public class String
	{
		/// <summary>
		/// Wrapped text; it is assigned only in constructors and never changes afterwards.
		/// </summary>
		private readonly string _str;
		public String( string str )
		{
			_str = str;
		}
		
		public static implicit operator string( String str )
		{
			if ( str == null )
				return null;
			return str._str;
		}
		
		public static implicit operator String( string str )
		{
			if ( str == null )
			return null; 
			return new String( str );
		}
		
		/// <summary>
		/// With a null left operand the result copies the right one through the copy constructor.
		/// Otherwise both texts are joined, so "ab" + "cd" gives a new instance holding "abcd".
		/// </summary>
		public static String operator + ( String a, String b )
		{
			if ( a == null )
				return new String( b );
			if ( b == null )
				return new String( a );
			return new String( a.ToString() + b.ToString() );
		}
        
		/// <summary>
		/// The casts to object make these checks compare references, so they do not call this
		/// operator again and recurse.
		/// </summary>
		public static bool operator == ( String a, String b )
		{
			// If both are null, or both are same instance, return true.
			if ( (object)a == (object)b )
				return true;
			// If one is null, but not both, return false.
			if ( (object)a == null || (object)b == null )
				return false;
			return a._str == b._str;
		}
		
		public static bool operator != ( String a, String b )
		{
			return !( a == b );
		}

		/// <summary>
		/// Only another String instance can match, and the comparison is ordinal; a plain .NET
		/// string argument gives false.
		/// </summary>
		public override bool Equals( object obj )
		{
			if ( obj == null ) 
				return false; 
            
			String key = obj as String; 
            
			if ( key == null )
				return false;
			
			return ( _str.Equals( key._str ));
		}
		
		public override int GetHashCode()
		{
			return _str.GetHashCode();
		}

		public override string ToString()
		{
			return _str;
		}

		#region Java like functions

		#region Constructors
		
		public String()
		{
			_str = "";
		}
		
		public String( byte[] bytes )
		{
			// Encoding.Default depends on the runtime and platform, so the same bytes can decode
			// differently on different machines.
			global::System.Text.Encoding enc = global::System.Text.Encoding.Default;
			char[] tmp = enc.GetChars( bytes, 0, bytes.Length );
			_str = new string(tmp);			
		}

		public String( byte[] bytes, int off, int len )
		{
			global::System.Text.Encoding enc = global::System.Text.Encoding.Default;
			char[] tmp = enc.GetChars( bytes, off, len );
			_str = new string(tmp);
		}

		public String( byte[] value, int offset, int length, String enc )
		{
			// GetEncoding looks the encoding up by name and throws ArgumentException when the name
			// is not known.
			global::System.Text.Encoding encod = global::System.Text.Encoding.GetEncoding( (string)enc );
			char[] tmp = encod.GetChars( value, offset, length );
			_str = new string(tmp);						
		}

		public String( byte[] bytes, String enc )
		{
			global::System.Text.Encoding encod = global::System.Text.Encoding.GetEncoding( (string)enc );
			char[] tmp = encod.GetChars( bytes, 0, bytes.Length );
			_str = new string(tmp);
		}

		public String( char[] value )
		{
			_str = new string(value);
		}
		
		/// <summary>
		/// The third check is written as offset &gt; Length - length so that offset + length cannot
		/// overflow. For example, with 5 chars, offset 3 and length 3, 3 &gt; 2 throws.
		/// </summary>
		public String( char[] value, int offset, int length )
		{
			if ( offset < 0 ) throw new StringIndexOutOfBoundsException();
			if ( length < 0 ) throw new StringIndexOutOfBoundsException();
			if ( offset > value.Length - length ) throw new StringIndexOutOfBoundsException();
			_str = new string(value, offset, length);
		}
		
		public String( String other )
		{
			// Copying through a char array produces a string instance separate from the one in
			// other.
			_str = new string(other._str.ToCharArray());
		}

		public String( StringBuffer buffer )
		{
			_str = buffer.ToString();
		}
		#endregion

		public char charAt( int index )
		{
			return _str[index];
		}

		public int compareTo( String anotherString )
		{
			// string.Compare is culture-sensitive under the current culture; only the sign of the
			// result orders the two texts.
			return string.Compare(_str, anotherString._str);
		}
		
		public String concat( String str )
		{
			return new String( (String)_str+str );
		}
		
		public bool endsWith( String suffix )
		{
			return _str.EndsWith( suffix._str );
		}

		// equals( Object anObject )
		public bool equals( object anObject )
		{
			// The second test calls string.Equals(object), which also accepts a plain .NET string.
			// So new String("a").equals("a") is true even though Equals("a") is false.
			return Equals( anObject ) || _str.Equals( anObject );
		}
		
		public bool equalsIgnoreCase( String anotherString )
		{
			// The case-insensitive comparison uses the current culture, so it is zero for "ABC"
			// and "abc".
			return string.Compare( _str, anotherString._str, true ) == 0;
		}
        
		public byte[] getBytes()
		{
			global::System.Text.Encoding enc = global::System.Text.Encoding.Default;
			return enc.GetBytes( _str ); 
		}
		
		public byte[] getBytes( String enc )
		{
			global::System.Text.Encoding encod = global::System.Text.Encoding.GetEncoding( (string)enc );
			return encod.GetBytes( _str );
		}
		
		/// <summary>
		/// Copies srcEnd - srcBegin chars; srcBegin 1 and srcEnd 4 write 3 chars into dst starting
		/// at dstBegin. The bounds of dst are not checked here, so array indexing throws
		/// IndexOutOfRangeException.
		/// </summary>
		public void getChars( int srcBegin, int srcEnd, char[] dst, int dstBegin )
		{
			if ( srcBegin < 0 ) 
				throw new StringIndexOutOfBoundsException();
			if ( srcEnd > _str.Length ) 
				throw new StringIndexOutOfBoundsException();
			if ( srcBegin > srcEnd ) 
				throw new StringIndexOutOfBoundsException();

			for ( int i = 0; i < ( srcEnd - srcBegin ); i++ )
			{
				dst[ dstBegin + i ] = _str[ srcBegin + i ];
			}			 
		}
		
		public int hashCode()
		{
			return _str.GetHashCode();
		}

		/// <summary>
		/// The int is cast to char, so values above 0xFFFF keep only their low 16 bits.
		/// </summary>
		public int indexOf( int ch )
		{
			return _str.IndexOf( (char)ch );	
		}
		
		public int indexOf( int ch, int fromIndex )
		{
			return _str.IndexOf( (char)ch, fromIndex);	
		}
		
		public int indexOf( String str )
		{
			return _str.IndexOf( str._str );
		}
		
		public int indexOf( String str, int fromIndex )
		{
			return _str.IndexOf( str._str, fromIndex );
		}
		
		public String intern()
		{
			return new String( _str );
		}

		public int lastIndexOf( int ch )
		{
			return _str.LastIndexOf( (char)ch );	
		}
		
		public int lastIndexOf( int ch, int fromIndex )
		{
			return _str.LastIndexOf( (char)ch, fromIndex );	
		}
		
		public int length()
		{
			return _str.Length;
		}

		/// <summary>
		/// Property form of length() for callers that use the .NET naming.
		/// </summary>
		public int Length
		{
			get { return length(); }
		}

		public bool regionMatches( bool ignoreCase, int toffset, String other, int ooffset, int len )
		{
			// The region comparison is culture-sensitive, and other is converted to string
			// implicitly.
			return string.Compare( _str, toffset, (string) other, ooffset, len, ignoreCase ) == 0;
		}

		public String replace( char oldChar, char newChar )
		{
			return new String( _str.Replace( oldChar, newChar ) );
		}

		public bool startsWith( String prefix )
		{
			return _str.StartsWith( prefix._str );
		}

		public bool StartsWith( String prefix )
		{
			return _str.StartsWith( prefix._str );
		}

		/// <summary>
		/// Substring throws ArgumentOutOfRangeException when toffset is negative or greater than
		/// the length.
		/// </summary>
		public bool startsWith( String prefix, int toffset )
		{
			return _str.Substring( toffset ).StartsWith( prefix._str );	
		}

		public bool StartsWith( String prefix, int toffset )
		{
			return _str.Substring( toffset ).StartsWith( prefix._str );	
		}


		/// <summary>
		/// A beginIndex equal to the length passes both checks and yields an empty String.
		/// </summary>
		public String substring( int beginIndex )
		{
			if ( beginIndex < 0 )
				throw new StringIndexOutOfBoundsException();
			if ( beginIndex > _str.Length )  
				throw new StringIndexOutOfBoundsException();
			return new String( _str.Substring( beginIndex ) );			
		}
		
		/// <summary>
		/// The end index is turned into a count: "hello".substring(1, 3) calls Substring(1, 2) and
		/// gives "el".
		/// </summary>
		public String substring( int beginIndex, int endIndex )
		{
			if ( beginIndex < 0 )  
				throw new StringIndexOutOfBoundsException();
			if ( endIndex > _str.Length )  
				throw new StringIndexOutOfBoundsException();
			if ( beginIndex > endIndex )  
				throw new StringIndexOutOfBoundsException();
			return new String( _str.Substring( beginIndex, endIndex - beginIndex) );			
		}


		public char[] toCharArray()
		{
			return _str.ToCharArray();
		}

		/// <summary>
		/// ToLower uses the current culture's casing rules.
		/// </summary>
		public String toLowerCase()
		{
			return new String( _str.ToLower() );
		}

		public String toString()
		{
			return new String( _str );
		}

		public String toUpperCase()
		{
			return new String( _str.ToUpper() );
		}

		public String ToUpper()
		{
			return this.toUpperCase();
		}

		public String trim()
		{
			return new String( _str.Trim() );
		}

		/// <summary>
		/// Returns lowercase "true" or "false", unlike bool.ToString, which gives "True" or
		/// "False".
		/// </summary>
		public static String valueOf( bool b )
		{
			if ( !b )
				return new String( "false" );
			return new String( "true" );
		}

		public static String valueOf( char c )
		{
			return new String( c.ToString() );
		}

		public static String valueOf( char[] data )
		{
			return new String( data );			
		}

		public static String valueOf( char[] data, int offset, int count )
		{
			return new String( data, offset, count );
		}

		public static String valueOf( double d )
		{
			return new String( Double.ToString( d ) );
		}

		public static String valueOf( float f )
		{
			// The float is widened to double before formatting.
			return new String( Double.ToString( (double)f ) );
		}

		public static String valueOf( int i )
		{
			return new String( i.ToString() );
		}

		public static String valueOf( long l )
		{
			return new String( l.ToString() );
		}

		public static String valueOf( object obj )
		{
			// A null obj throws NullReferenceException on the ToString call.
			return new String( obj.ToString() );
		}

		#endregion
    }
}
