/*
 * Compresses a byte stream with LZW and writes each code as a 10-bit item through BitOutputStream.
 * write keeps extending the current string while the pair (prefix code, next byte) is found in an
 * open-addressed hash table. On a miss it records a new code, emits the prefix's code and restarts
 * the string from that byte. close must be called to emit the last pending code and flush the
 * final partial byte.
 */
using javaNet.io;

namespace com.yahoo.go.util
{
	/// <summary> This class implements the "compress" behavior of the unix tool.<p>
	/// 
	/// Specification can be found at
	/// http://www.ccs3.lanl.gov/Software/ccs/html/prof_images/compress_10_spec.html<p>
	/// 
	/// It can only compress, not decompress now.
	/// 
	/// </summary>
	public class LzwHashCompressOutputStream : OutputStream
	{
		private const int BITS = 10;
		private const int HASHING_SHIFT = 2;
		private const int MAX_VALUE = 1023;
		/// <summary>
		/// New codes run from 256 to 1022, so every emitted code fits in BITS. Once they run out,
		/// the table stops growing but matching continues.
		/// </summary>
		private const int MAX_CODE = 1022;
		private const int TABLE_SIZE = 1031;

		internal BitOutputStream destStream;

		internal int next_code;

		internal int character;
		internal int index;

	    private void  prefill()
        {
            for (int i = 0; i < TABLE_SIZE; i++)
            {
                // A value of -1 marks an empty slot for find_match.
                code_value[i] = - 1;
            }
            next_code = 256;
        }

		/// <summary>
		/// A value of -1 means no byte has arrived yet; otherwise it holds the code of the current
		/// string.
		/// </summary>
		internal int string_code = - 1;
		private short[] code_value = new short[TABLE_SIZE];
		private short[] prefix_code = new short[TABLE_SIZE];
		private short[] append_character = new short[TABLE_SIZE];

		public LzwHashCompressOutputStream(OutputStream os)
		{
			destStream = new BitOutputStream(os, BITS);
			prefill();
		}
		
		public override void write(int character)
		{
			character = character & 0xff;
			
			// The first byte only starts the string and emits nothing.
			if (string_code == - 1)
			{
				string_code = character;
				return ;
			}
			
			index = find_match(string_code, character);
			if (code_value[index] != - 1)
			{
				string_code = code_value[index];
			}
			else
			{
				if (next_code <= MAX_CODE)
				{
					code_value[index] = (short) next_code++;
					prefix_code[index] = (short) string_code;
					append_character[index] = (short) character;
				}
				
				destStream.write(string_code);
				string_code = character;
			}
		}
		
		private int find_match(int hash_prefix, int hash_character)
		{
			int index;
            int offset; 

			// Example: prefix 65 and byte 66 give (66<<2)^65 = 264^65 = 329 as the first slot.
			index = (hash_character << HASHING_SHIFT) ^ hash_prefix;

			if (index == 0)
			{
				offset = 1;
			}
			else
			{
				// On a collision, the index moves back by offset and wraps; for example, index 5
				// has offset 1026, and 5-1026+1031 = 10.
				offset = TABLE_SIZE - index;
			}

			while (true)
			{
				if (code_value[index] == - 1)
				{
					return index;
				}
			
				if (prefix_code[index] == hash_prefix && append_character[index] == hash_character)
					return index;

				index -= offset;
				if (index < 0)
					index += TABLE_SIZE;
			}
		}

		public override void close()
		{
			// write it!
			if (string_code != - 1)
			{
				// BitOutputStream.close then shifts any leftover bits into one final byte.
				destStream.write(string_code);
			}
			destStream.close();
			
			// and this is really only a filter stream.
			base.close();
		}
	}
}
