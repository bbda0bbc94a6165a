/*
 * Writes values big-endian to the wrapped OutputStream, strings as a two-byte length then modified
 * UTF-8; the plain stream members pass straight through to it.
 */
using System;
using System.IO;

namespace javaNet.io
{
	/// <summary>
	/// Java's DataOutputStream over any OutputStream: big-endian values and modified UTF-8
	/// strings, the format DataInputStream reads.
	/// </summary>
	public class DataOutputStream : OutputStream
	{
		protected OutputStream _out;

		public DataOutputStream(OutputStream outputStream)
		{
			_out = outputStream;
		}

		public override void write(int b)
		{
			_out.write(b);
		}

		public override void write(byte[] b, int off, int len)
		{
			_out.write(b, off, len);
		}

		public override void flush()
		{
			_out.flush();
		}

		public override void close()
		{
			_out.close();
		}

		public void writeBoolean(bool v)
		{
			_out.write(v ? 1 : 0);
		}

		public void writeByte(int v)
		{
			_out.write(v);
		}

		public void writeShort(int v)
		{
			// High byte first; write(int) keeps the low 8 bits, so 0x1234 goes out as 12 34.
			_out.write(v >> 8);
			_out.write(v);
		}

		public void writeInt(int v)
		{
			_out.write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}

		public void writeLong(long v)
		{
			byte[] b = new byte[8];
			for (int i = 0; i < 8; i++)
				b[i] = (byte)(v >> (56 - 8 * i));
			_out.write(b, 0, 8);
		}

		/// <summary>
		/// Writes a two-byte length and the text in modified UTF-8; more than 65535 bytes throws.
		/// </summary>
		public void writeUTF(string str)
		{
			// Each char takes at most three bytes, plus two reserved for the length, so n never
			// passes the end.
			byte[] buf = new byte[str.Length * 3 + 2];
			int n = 2;
			foreach (char ch in str)
			{
				// NUL falls to the two-byte branch as C0 80, so no zero byte is written; each
				// surrogate half gets its own three bytes.
				if (ch >= 0x0001 && ch <= 0x007F)
					buf[n++] = (byte)ch;
				else if (ch <= 0x07FF)
				{
					buf[n++] = (byte)(0xC0 | ((ch >> 6) & 0x1F));
					buf[n++] = (byte)(0x80 | (ch & 0x3F));
				}
				else
				{
					buf[n++] = (byte)(0xE0 | ((ch >> 12) & 0x0F));
					buf[n++] = (byte)(0x80 | ((ch >> 6) & 0x3F));
					buf[n++] = (byte)(0x80 | (ch & 0x3F));
				}
			}
			int utflen = n - 2;
			if (utflen > 65535)
				throw new IOException("encoded string too long: " + utflen + " bytes");
			// The length fills the two reserved bytes, so one write sends length and text
			// together.
			buf[0] = (byte)(utflen >> 8);
			buf[1] = (byte)utflen;
			_out.write(buf, 0, n);
		}
	}
}
