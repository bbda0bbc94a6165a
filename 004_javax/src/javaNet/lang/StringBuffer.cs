/*
 * Wraps a StringBuilder behind a Java-style buffer API. Mutators such as append, insert, delete,
 * reverse and setLength lock a private object, change the wrapped builder and return this, so
 * calls can be chained. Reads such as charAt, length and capacity do not take the lock. Range
 * checks that throw StringIndexOutOfBoundsException exist only in delete, getChars and setLength.
 * Other out-of-range indexes fail inside StringBuilder itself. Null text is appended as "null",
 * but the String constructor and the object and String insert overloads throw on null instead.
 */
using JavaXNet10.ConvertUtils;

using System;
using System.Text;
using System.Windows.Forms;

namespace javaNet.lang
{
	public class StringBuffer
	{
        /// <summary>
        /// The builder that holds all the text. It may be shared with outside code through the
        /// StringBuilder constructor or the implicit conversion.
        /// </summary>
        private readonly StringBuilder _sb;
        /// <summary>
        /// Every mutator locks this object. Code that changes the builder directly, through the
        /// conversion operator, is outside this lock.
        /// </summary>
        private readonly object _lock = new Object();

        /// <summary>
        /// Wraps the given builder as is, so changes made through either reference show up in both.
        /// </summary>
        public StringBuffer(StringBuilder sb)
        {
            _sb = sb;
        }


        /// <summary>
        /// Hands out the wrapped builder itself, not a copy of its text.
        /// </summary>
        public static implicit operator StringBuilder(StringBuffer sb)
        {
            return sb._sb;
        }

        /// <summary>
        /// StringBuilder does not override Equals(object), so the cast makes this reference
        /// equality. Two buffers are equal only when they wrap the same builder, not when their
        /// text matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj==null)
                return false;

            StringBuffer o=obj as StringBuffer;

            if(o==null)
                return false;

            return ((object)_sb).Equals(o._sb);
        }

        /// <summary>
        /// Uses the builder's identity hash, which matches the reference equality used by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _sb.GetHashCode();
        }

        public override string ToString()
        {
            return _sb.ToString();
        }

		public StringBuffer()
		{
			_sb = new StringBuilder();
		}
		public StringBuffer(int length)
		{
			_sb = new StringBuilder(length);
		}

        /// <summary>
        /// A null str throws here, while append(String) writes "null" instead.
        /// </summary>
        public StringBuffer(String str)
        {
            _sb = new StringBuilder(str.ToString());
        }

        /// <summary>
        /// Writes lowercase "true"/"false" rather than .NET's "True"/"False".
        /// </summary>
        public StringBuffer append(bool b)
        {
            lock(_lock)
            {
                _sb.Append(b ? "true" : "false");
            }
            return this;
        }

        public StringBuffer append(char c)
        {
            lock(_lock)
            {
                _sb.Append(c);
            }
            return this;
        }

        public StringBuffer append(char[] str)
        {
            lock(_lock)
            {
                _sb.Append(str);
            }
            return this;
        }

        public StringBuffer append(char[] str, int offset, int len)
        {
            lock(_lock)
            {
                _sb.Append(str,offset,len);
            }
            return this;
        }

        /// <summary>
        /// StringBuilder formats the number with the current culture, so 1.0 is written as "1" and
        /// the decimal separator may be a comma.
        /// </summary>
        public StringBuffer append(double d)
        {
            lock(_lock)
            {
                _sb.Append(d);
            }
            return this;
        }

        public StringBuffer append(float f)
        {
            lock(_lock)
            {
                _sb.Append(f);
            }
            return this;
        }

        public StringBuffer append(int i)
        {
            lock(_lock)
            {
                _sb.Append(i);
            }
            return this;
        }

        public StringBuffer append(long l)
        {
            lock(_lock)
            {
                _sb.Append(l);
            }
            return this;
        }

        /// <summary>
        /// A null object is appended as the four characters "null".
        /// </summary>
        public StringBuffer append(object obj)
        {
            lock(_lock)
            {
                if(obj==null)
                    obj="null";
                _sb.Append(obj);
            }
            return this;
                
        }

        public StringBuffer append(String str)
        {
            lock(_lock)
            {
                if(str==null)
                    str="null";
                _sb.Append((string)str);
            }
            return this;
        }

        public StringBuffer append(string str)
        {
            lock(_lock)
            {
                if(str==null)
                    str="null";
                _sb.Append(str);
            }
            return this;
        }

        public int capacity()
        {
            return _sb.Capacity;
        }

        /// <summary>
        /// No lock and no check of its own. A bad index fails in the StringBuilder indexer, not
        /// with StringIndexOutOfBoundsException.
        /// </summary>
        public char charAt(int index)
        {
            return _sb[index];
        }

        /// <summary>
        /// Read-only indexer that forwards to charAt.
        /// </summary>
        public char this[int index]
        {
            get{return charAt(index);}
        }

        /// <summary>
        /// end is exclusive and is clamped to the current length. For a length of 5, delete(2, 10)
        /// removes indexes 2 to 4 and leaves two characters. delete(3, 3) removes nothing. A
        /// negative start, or a start after the clamped end, throws.
        /// </summary>
        public StringBuffer delete(int start, int end)
		{
			if(start<0)
				throw new StringIndexOutOfBoundsException();

			lock(_lock)
			{
				if(end>_sb.Length)
					end = _sb.Length;

				if(start>end)
					throw new StringIndexOutOfBoundsException();

				int len = end - start;

				if (len > 0)
				{
					_sb.Remove(start, len);
				}
			}
        	
			return this;
        }

        /// <summary>
        /// Has no range check of its own, so an invalid index fails in StringBuilder.Remove.
        /// </summary>
        public StringBuffer deleteCharAt(int index)
        {
            lock(_lock)
            {
                _sb.Remove(index,1);
            }

            return this;
        }

		/// <summary>
		/// Only ever grows the capacity, never shrinks it, and does not take the lock.
		/// </summary>
		public void ensureCapacity(int minimumCapacity)
		{
			if (minimumCapacity > _sb.Capacity)
				_sb.Capacity = minimumCapacity;
		}

        /// <summary>
        /// Copies the half-open range [srcBegin, srcEnd) into dst from dstBegin onward. With
        /// srcBegin 1 and srcEnd 4, three characters land in dst[dstBegin] through dst[dstBegin +
        /// 2]. The dst bounds are not checked here, so an overrun fails on the array write after
        /// earlier characters are already copied.
        /// </summary>
        public void getChars(int srcBegin, int srcEnd, char[] dst,
             int dstBegin)
        {
			if (srcBegin < 0)
				throw new StringIndexOutOfBoundsException();

			lock(_lock)
			{
				if (srcEnd < 0 || srcEnd > _sb.Length)
					throw new StringIndexOutOfBoundsException();
            		
				if (srcBegin > srcEnd)
					throw new StringIndexOutOfBoundsException();

				for (int i = 0; i < (srcEnd - srcBegin); i++)
					dst[dstBegin + i] = _sb[srcBegin + i];
			}
        }

        /// <summary>
        /// Uses the same lowercase spelling as append(bool).
        /// </summary>
        public StringBuffer insert(int offset, bool b)
        {
            lock(_lock)
            {
                _sb.Insert(offset,b ? "true" : "false");
            }

            return  this;
        }

        public StringBuffer insert(int offset, char c)
        {
            lock(_lock)
            {
                _sb.Insert(offset,c.ToString());
            }

            return  this;
        }

        public StringBuffer insert(int offset, char[] str)
        {
            lock(_lock)
            {
                _sb.Insert(offset,str);
            }

            return  this;
        }

        /// <summary>
        /// Formats with the current culture, the same as append(double).
        /// </summary>
        public StringBuffer insert(int offset, double d)
        {
            lock(_lock)
            {
                _sb.Insert(offset,d.ToString());
            }

            return  this;
        }

        public StringBuffer insert(int offset, float f)
        {
            lock(_lock)
            {
                _sb.Insert(offset,f.ToString());
            }

            return  this;
        }

        public StringBuffer insert(int offset, int i)
        {
            lock(_lock)
            {
                _sb.Insert(offset,i.ToString());
            }

            return  this;
        }

        public StringBuffer insert(int offset, long l)
        {
            lock(_lock)
            {
                _sb.Insert(offset,l.ToString());
            }

            return  this;
        }

        /// <summary>
        /// Unlike append(object), a null obj throws here instead of inserting "null".
        /// </summary>
        public StringBuffer insert(int offset, object obj)
        {
            lock(_lock)
            {
                _sb.Insert(offset,obj.ToString());
            }

            return  this;
        }

        public StringBuffer insert(int offset, String str)
        {
            lock(_lock)
            {
                _sb.Insert(offset,(string)str);
            }

            return  this;
        }

        /// <summary>
        /// Reads the length without taking the lock.
        /// </summary>
        public int length(){
            return _sb.Length;
        }

        public int Length
        {
            get{return length();}
        }

        /// <summary>
        /// Swaps mirrored pairs from the middle outward. For length 4, n is 3 and j runs 1 then 0,
        /// swapping positions (1,2) and then (0,3). For length 5 the middle character stays in
        /// place. For length 0 or 1 the start value of j is -1, so the loop does not run.
        /// </summary>
        public StringBuffer reverse()
        {
        	lock(_lock)
        	{
				int  n = _sb.Length - 1;

				for (int j = (n-1) >> 1; j >= 0; --j)
				{
					char temp = _sb[j];
					_sb[j]= _sb[n - j];
					_sb[n - j]=temp;
				}
        	}

        	return this;
        }

        /// <summary>
        /// No range check of its own; an invalid index fails in the StringBuilder indexer.
        /// </summary>
        public void setCharAt(int index, char ch)
        {
        	lock(_lock)
        	{
        		_sb[index]=ch;
        	}
        }

        /// <summary>
        /// Growing pads with '\0' characters and shrinking truncates. "abc" with setLength(5)
        /// becomes "abc" plus two '\0'. With setLength(1) it becomes "a".
        /// </summary>
        public void setLength(int newLength)
        {
            lock(_lock)
            {
                if(newLength<0)
                    throw new StringIndexOutOfBoundsException();

                if(newLength>_sb.Length)
                {
                    char[] chars = new char[newLength - _sb.Length]; //default zero
                    _sb.Append(new string(chars));
                }
                else if(newLength<_sb.Length)
                {
                    _sb.Remove(newLength,_sb.Length - newLength);
                }
            }
        }
		
		/// <summary>
		/// Java returns a String so it cannot be a method override, so
		/// the interface is override this
		/// </summary>
		public String toString()
		{
			// StringBuilder.ToString takes a snapshot, so later changes to the buffer do not reach
			// the returned value.
			return new String(_sb.ToString());
		}
	}
}
