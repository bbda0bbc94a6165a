/*
 * Reads binary primitives and length-prefixed strings from an underlying stream through a
 * BinaryReader, which decodes multi-byte values little-endian.
 */
using System;
using System.IO;

namespace javaNet.io
{
	public class DataInputStreamWrapper:InputStreamWrapper
	{
		private BinaryReader _reader;
		public DataInputStreamWrapper(Stream stream):base(stream)
		{
			_reader = new BinaryReader(stream);
		}
		/// <summary>
		/// The reader is built over the wrapped object's own .NET stream, so both share one read
		/// position.
		/// </summary>
		public DataInputStreamWrapper(InputStream stream):base(stream as InputStreamWrapper)
		{
			InputStreamWrapper wrapper=stream as InputStreamWrapper;
			if(wrapper == null)
			{
				throw new NotSupportedException("DataInputStream stream not InputStreamWrapper");
			}
			_reader = new BinaryReader(wrapper.NetStream);
		}
		public void readFully(byte[] b)
		{
			// Reads until the whole buffer is filled.
			readFully(b,0,b.Length);
		}

		/// <summary>
		/// Read can return fewer bytes than asked, so the loop keeps requesting: for len 10, a read
		/// of 4 leaves 6 to request at off + 4. A zero count means the stream ended before the
		/// buffer was full.
		/// </summary>
		public void readFully(byte[] b,int off,int len)
		{
			int n = 0;
			while (n < len)
			{
				int count = _reader.Read(b,off + n,len - n);
				if (count <= 0)
				{
					throw new EndOfStreamException();
				}
				n += count;
			}
		}
		public int readInt()
		{
			return _reader.ReadInt32();
		}
		public long readLong()
		{
			return _reader.ReadInt64();
		}
		public short readShort()
		{
			return _reader.ReadInt16();
		}
		public bool readBoolean()
		{
			return _reader.ReadBoolean();
		}
		public double readDouble()
		{
			return _reader.ReadDouble();
		}
		public byte readByte()
		{
			return _reader.ReadByte();
		}
		public string readUTF()
		{
			return _reader.ReadString();
		}
		/// <summary>
		/// Closing the reader also closes the stream it reads from; clearing the field makes a
		/// second close do nothing.
		/// </summary>
		public override void close()
		{
			if (_reader != null)
			{
				_reader.Close();
				_reader = null;
			}
		}
	}
}
