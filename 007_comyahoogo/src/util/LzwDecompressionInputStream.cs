using System;
using javaNet.io;
using java = javaNet;

namespace com.yahoo.go.util
{
	/// <summary> This class implements the "uncompress" behavior of the unix tool.<p>
	/// Specification can be found at
	/// http://www.ccs3.lanl.gov/Software/ccs/html/prof_images/compress_10_spec.html<p>
	/// It can only decompress, not compress now.
	/// </summary>
	public class LzwDecompressionInputStream : java.io.InputStream
	{
		internal BitInputStream sourceStream;

		/// <summary>
		/// Dictionary strings are stored back to back. Code n occupies keys[startOf(n)] up to
		/// keyEnd[n], exclusive.
		/// </summary>
		internal byte[] keys;
		internal int[] keyEnd;
		internal int keysLength;
		internal int firstFreeKey;
		internal int firstFreePos;
		internal int outStart;
		internal int outEnd;

		/// <summary>     * Constructs a new input stream<p>     * Bitsize is 10. Not determinest via stream, because compress omits
		/// initial codes.     * </summary>
		/// <param name="is_Renamed">The source stream containing compressed bytes.
		/// </param>
		/// <exception cref="IOException"> If any I/O-error occurs.
		/// </exception>
		public LzwDecompressionInputStream(InputStream is_Renamed) : this(is_Renamed, 10)
		{
		}
		
		/// <summary>
		/// Previous code, or -1 until the first code has been read.
		/// </summary>
		internal int pk = - 1;
		/// <summary>
		/// Final byte of a string whose code was not yet defined. It is returned after the rest of
		/// that string.
		/// </summary>
		internal int extraByte = - 1;

		/// <summary>     * Constructs a new input stream<p>     * </summary>
		/// <param name="is_Renamed">The source stream containing compressed
		/// bytes.
		/// </param>
		/// <param name="keyBits">The keyBits.
		/// </param>
		///<exception cref="IOException"> If any I/O-error occurs.
		/// </exception>
		public LzwDecompressionInputStream(InputStream is_Renamed, int keyBits)
		{
			sourceStream = new BitInputStream(is_Renamed, keyBits);
			prefill(keyBits);
		}
		
		/// <summary>     * Initializes the tables.     *     * e.g. keyBits = 10:<p>     * keysLength = 1024     * </summary>
		/// <param name="keyBits">The keyBits.
		/// </param>
		private void  prefill(int keyBits)
		{
			// One entry per possible code: 1024 for 10 bits.
			keysLength = 2 << (keyBits - 1);
			keyEnd = new int[keysLength];
			// The starting byte capacity is five per code, and ensureRoom grows it when needed.
			keys = new byte[5 * keysLength];
			// Note:
			// pure capacity: sum_{i=1}^keyBits { 2^(keyBits-i)*i }
			//     = 2^keyBits * sum_{i=1}^keyBits { i / 2^i } //THIS IS APPROX 2
			//     = 2*2^keyBits = 2^(keyBits+1)
			// because the efficiency is always < 1; but only 2^keyBits 
			// combinations exist. I.e. from 2^keyBits to
			//     (keyBits - 1) * 2^keyBits 
			// bytes are left unused at all.
			
			for (int i = 0; i < 256; i++)
			{
				// Codes 0..255 stand for the single byte of the same value.
				keys[i] = ((byte) i);
				keyEnd[i] = i + 1;
			}
			firstFreeKey = 256;
			firstFreePos = 256;
		}
		
		public override int read()
		{
			// The first code is always a literal byte and is returned as it is. At EOF it is -1,
			// and pk stays -1.
			if (pk == - 1)
			{
				pk = sourceStream.read();
				return pk;
			}
			
			if (outEnd == - 1)
			{
				return - 1;
			}
			
			if (outStart == outEnd)
			{
				if (extraByte != - 1)
				{
					int ret = extraByte;
					extraByte = - 1;
					return ret;

				}

				readNext();
				if (outEnd == - 1)
				{
					return - 1;
				}
			}
			// Masked to 0..255 so that no data byte equals the -1 end marker.
			return keys[outStart++] & 0xff;
		}
		
		private void  readNext()
		{
			int nextCharacter = sourceStream.read();
			if (nextCharacter == - 1)
			{
				outEnd = - 1;
				return ; // EOF
			}

			// Length of the previous code's string, which prefixes the new dictionary entry.
			int keyLength = keyEnd[pk] - startOf(pk);

			if (nextCharacter < firstFreeKey)
			{
				// print the String that equals the string for next_char
				if (firstFreeKey < keysLength)
				{
					// enter the string that is next + the first char from next
					// into the key dictionary
					ensureRoom(firstFreePos + keyLength + 1);
					java.lang.System.arraycopy(keys, startOf(pk), keys, firstFreePos, keyLength);
					firstFreePos += keyLength;
					keys[firstFreePos++] = keys[startOf(nextCharacter)];
					// When firstFreeKey reaches keysLength, the dictionary stops growing and
					// decoding uses the existing entries.
					keyEnd[firstFreeKey++] = firstFreePos;
				}
				outEnd = keyEnd[nextCharacter];
				outStart = startOf(nextCharacter);
			}
			else
			{
				// print the string for prevcode, then that string with the
				// first letter concatenated to the end
				if (firstFreeKey < keysLength)
				{
					// enter the string that is pk + the first char from pk
					// into the key dictionary
					ensureRoom(firstFreePos + keyLength + 1);
					java.lang.System.arraycopy(keys, startOf(pk), keys, firstFreePos, keyLength);
					firstFreePos += keyLength;
					keys[firstFreePos++] = keys[startOf(pk)];
					keyEnd[firstFreeKey++] = firstFreePos;
				}
				
				// also print that extra char
				outEnd = keyEnd[pk];
				outStart = startOf(pk);
				extraByte = keys[startOf(pk)]&0xff;
			}
			pk = nextCharacter;
		}
		
		/// <summary>     * Gives the start index of subbytes (in array keys).<p>     * </summary>
		/// <param name="index">The index of subbytes.
		/// </param>
		/// <returns> the start position of the subbytes for 'index'
		/// </returns>
		private int startOf(int index)
		{
			// Each code begins where the previous one ends, so entries must be appended in code
			// order.
			return ((index == 0)?0:keyEnd[index - 1]);
		}
		
		private void ensureRoom(int needed)
		{
			if (needed > keys.Length)
			{
				// Grows by at least double, so repeated appends stay cheap.
				Array.Resize(ref keys, Math.Max(needed, 2 * keys.Length));
			}
		}
		
		/// <summary>     * Closes this input stream and free resources.     </summary>
		///<exception cref="IOException"> If any I/O-error occurs.
		/// </exception>
		public override void  close()
		{
			base.close();
		}
	}
}
