/*
 * Writes binary primitives and length-prefixed strings to an underlying stream through a
 * BinaryWriter, which encodes multi-byte values little-endian.
 */
using System;
using System.IO;

namespace javaNet.io
{
	public class DataOutputStreamWrapper:OutputStreamWrapper
	{
		private BinaryWriter _writer;
		public DataOutputStreamWrapper(Stream stream):base(stream)
		{
			_writer = new BinaryWriter(stream);
		}
		public DataOutputStreamWrapper(OutputStream stream):base(stream as OutputStreamWrapper)
		{
			OutputStreamWrapper wrapper = stream as OutputStreamWrapper;
			if(wrapper == null)
			{
				throw new NotSupportedException("DataOutputStream stream not OutputStreamWrapper");
			}
			_writer = new BinaryWriter(wrapper.NetStream);
		}

		public void writeInt(int v)
		{
			_writer.Write(v);
		}
		public void writeLong(long v)
		{
			_writer.Write(v);
		}

		/// <summary>
		/// Only the low 16 bits of v are written, as two bytes.
		/// </summary>
		public void writeShort(int v)
		{
			_writer.Write((short)v);
		}

		public void writeDouble(double v)
		{
			_writer.Write(v);
		}
		public void writeBoolean(bool v)
		{
			_writer.Write(v);
		}
		public void writeByte(int b)
		{
			_writer.Write((byte)b);
		}

		public void writeUTF(string s)
		{
			_writer.Write(s);
		}

		/// <summary>
		/// Closing the writer flushes it and closes the stream beneath it; clearing the field makes
		/// a repeat call a no-op.
		/// </summary>
		public override void close()
		{
			if (_writer != null)
			{
				_writer.Close();
				_writer = null;
			}
		}
	}
}
