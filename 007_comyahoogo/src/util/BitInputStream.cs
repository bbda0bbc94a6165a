using javaNet.io;

namespace com.yahoo.go.util
{
	/// <summary> This class provides read access to a stream, viewing the data as
	/// sequence of <base>-encoded</base> items, not like the common byte
	/// sequence.
	/// 
	/// For instance, it can read items of 3 bits from a byte stream. If fewer
	/// bits than one item are remaining at the end, EOF is returned.
	/// </summary>
	class BitInputStream
	{
		internal InputStream sourceStream;
		internal int data;
		internal int bitsAvailable;
		internal int base_Renamed;
		internal int mask;
		
		internal BitInputStream(InputStream is_Renamed, int base_)
		{
			sourceStream = is_Renamed;
			base_Renamed = base_;
			// Equals (1 << base) - 1 and keeps the low base bits. For base 10 the mask is 1023.
			mask = (2 << (base_Renamed - 1)) - 1;
		}
		
		/// <summary> read 'base' bits from the stream. If the stream is too short, -1 is
		/// returned.
		/// 
		/// </summary>
		/// <returns> the item or -1 if there are not enough bits remaining.
		/// </returns>
		internal virtual int read()
		{
			int in_Renamed;
			// Whole bytes are pulled in until one item fits. A partial item at the end of the
			// stream gives -1.
			while (bitsAvailable < base_Renamed)
			{
				data <<= 8;
				in_Renamed = sourceStream.read();
				if (in_Renamed == - 1)
				{
					return - 1;
				}
			
				data |= in_Renamed;
				bitsAvailable += 8;
			}

			// Bits already returned stay in data above this item. The shift drops the bits not yet
			// used, and the mask strips the older ones.
			int ret = data >> (bitsAvailable - base_Renamed);
			bitsAvailable -= base_Renamed;


			return (ret & mask);
		}
	}
}
