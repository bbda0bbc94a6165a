using System;
using System.IO;
using System.Text;

namespace javaNet.io
{
	/// <summary>
	/// Java's DataInputStream over any InputStream: big-endian values and modified UTF-8 strings.
	/// Reading past the end throws EndOfStreamException (an IOException), as Java's EOFException.
	/// readByte gives the byte unsigned, 0..255.
	/// </summary>
	public class DataInputStream : InputStream
	{
		protected InputStream _in;

		public DataInputStream(InputStream inputStream)
		{
			_in = inputStream;
		}

		public override int read()
		{
			return _in.read();
		}

		public override int read(byte[] b, int off, int len)
		{
			return _in.read(b, off, len);
		}

		public override long skip(long n)
		{
			return _in.skip(n);
		}

		public override int available()
		{
			return _in.available();
		}

		public override void close()
		{
			_in.close();
		}

		public override void mark(int readlimit)
		{
			_in.mark(readlimit);
		}

		public override void reset()
		{
			_in.reset();
		}

		public override bool markSupported()
		{
			return _in.markSupported();
		}

		public void readFully(byte[] b)
		{
			readFully(b, 0, b.Length);
		}

		/// <summary>
		/// Reads until len bytes are in, however short each read is.
		/// </summary>
		public void readFully(byte[] b, int off, int len)
		{
			int n = 0;
			while (n < len)
			{
				int count = _in.read(b, off + n, len - n);
				if (count < 0)
					throw new EndOfStreamException();
				n += count;
			}
		}

		private int readUnsigned()
		{
			int c = _in.read();
			if (c < 0)
				throw new EndOfStreamException();
			return c;
		}

		public bool readBoolean()
		{
			return readUnsigned() != 0;
		}

		public byte readByte()
		{
			return (byte)readUnsigned();
		}

		public short readShort()
		{
			int hi = readUnsigned();
			return (short)((hi << 8) | readUnsigned());
		}

		public int readInt()
		{
			int v = 0;
			for (int i = 0; i < 4; i++)
				v = (v << 8) | readUnsigned();
			return v;
		}

		public long readLong()
		{
			long v = 0;
			for (int i = 0; i < 8; i++)
				v = (v << 8) | (long)readUnsigned();
			return v;
		}

		/// <summary>
		/// A two-byte length, then that many bytes of modified UTF-8 (NUL as C0 80, characters
		/// outside the BMP as two three-byte surrogates).
		/// </summary>
		public string readUTF()
		{
			int hi = readUnsigned();
			int utflen = (hi << 8) | readUnsigned();
			byte[] bytes = new byte[utflen];
			readFully(bytes);
			StringBuilder sb = new StringBuilder(utflen);
			int i = 0;
			while (i < utflen)
			{
				int c = bytes[i];
				if (c < 0x80)
				{
					sb.Append((char)c);
					i++;
				}
				else if ((c & 0xE0) == 0xC0)
				{
					if (i + 1 >= utflen || (bytes[i + 1] & 0xC0) != 0x80)
						throw new IOException("malformed input around byte " + i);
					sb.Append((char)(((c & 0x1F) << 6) | (bytes[i + 1] & 0x3F)));
					i += 2;
				}
				else if ((c & 0xF0) == 0xE0)
				{
					if (i + 2 >= utflen || (bytes[i + 1] & 0xC0) != 0x80 || (bytes[i + 2] & 0xC0) != 0x80)
						throw new IOException("malformed input around byte " + i);
					sb.Append((char)(((c & 0x0F) << 12) | ((bytes[i + 1] & 0x3F) << 6) | (bytes[i + 2] & 0x3F)));
					i += 3;
				}
				else
					throw new IOException("malformed input around byte " + i);
			}
			return sb.ToString();
		}
	}
}
