using javaNet.io;

namespace com.yahoo.go.util
{
	/// <summary> This class provides write access to a stream. All output are
	/// <base>-bit-encoded items.
	/// 
	/// If the data is a sequence of byte with size n, the data can not be split on 
	/// byte borders. Thus, the stream has to be closed to be sure that all databits
	/// have been reached te underlying stream
	/// 
	/// </summary>
	class BitOutputStream
	{
		internal OutputStream destStream;
		internal int data;
		internal int bitsAvailable;
		internal int base_Renamed;
		internal int mask;
		
		internal BitOutputStream(OutputStream os, int base_)
		{
			destStream = os;
			base_Renamed = base_;
			mask = ~((2 << (base_Renamed - 1)) - 1);
		}

		internal virtual void write(int el)
		{
			bitsAvailable += base_Renamed;
			data <<= base_Renamed;
			data &= mask; // ...not really necessary
			
			data |= el;
			
			while (bitsAvailable >= 8)
			{
				// Takes the oldest 8 pending bits, most significant first. The bits above them
				// remain in data.
				int out_Renamed = (data >> (bitsAvailable - 8));
				destStream.write(out_Renamed);
				bitsAvailable -= 8;
			}
		}
		
		/// <summary> Flush the remaining bits into the stream and close it.</summary>
		internal virtual void close()
		{
			if (bitsAvailable > 0)
			{
                // Left-aligns the leftover bits in the last byte and pads with zeros. For example,
                // 2 bits left become the top 2 bits. Without close these bits never reach the
                // stream.
                int out_Renamed = (data << (8 - bitsAvailable));
				destStream.write(out_Renamed);
			}

			destStream.close();
		}
	}
}
