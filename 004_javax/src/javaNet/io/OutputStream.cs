using System;

namespace javaNet.io
{
	/// <summary>
	/// Java's abstract byte output stream. write(int) writes the low 8 bits; the array overloads
	/// default to loops over write(int).
	/// </summary>
	public abstract class OutputStream
	{
		public abstract void write(int b);

		public virtual void write(byte[] b)
		{
			write(b, 0, b.Length);
		}

		public virtual void write(byte[] b, int off, int len)
		{
			for (int i = 0; i < len; i++)
				write(b[off + i]);
		}

		public virtual void flush()
		{
		}

		public virtual void close()
		{
		}
	}
}
