using System;
using System.IO;

namespace javaNet.io
{
	/// <summary>
	/// Java's abstract byte input stream. read() gives 0..255, or -1 at the end; the other members
	/// default to loops over read().
	/// </summary>
	public abstract class InputStream
	{
		public abstract int read();

		public virtual int read(byte[] b)
		{
			return read(b, 0, b.Length);
		}

		/// <summary>
		/// Reads up to len bytes; returns -1 at the end, 0 when len is 0.
		/// </summary>
		public virtual int read(byte[] b, int off, int len)
		{
			if (len == 0)
				return 0;
			int c = read();
			if (c == -1)
				return -1;
			b[off] = (byte)c;
			int i = 1;
			for (; i < len; i++)
			{
				c = read();
				if (c == -1)
					break;
				b[off + i] = (byte)c;
			}
			return i;
		}

		public virtual long skip(long n)
		{
			long i = 0;
			while (i < n && read() != -1)
				i++;
			return i;
		}

		public virtual int available()
		{
			return 0;
		}

		public virtual void close()
		{
		}

		public virtual void mark(int readlimit)
		{
		}

		public virtual void reset()
		{
			throw new IOException("mark/reset not supported");
		}

		public virtual bool markSupported()
		{
			return false;
		}
	}
}
