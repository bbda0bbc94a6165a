/*
 * Collects written bytes in a growable in-memory buffer that can be copied out, measured or
 * emptied for reuse.
 */
using System.IO;

namespace javaNet.io
{
	public class ByteArrayOutputStream: OutputStreamWrapper
	{
		public ByteArrayOutputStream():base(new MemoryStream())
		{
		}

		public ByteArrayOutputStream(int nSize):base(new MemoryStream(nSize))
		{
		}

		public byte[] toByteArray()
		{
			return ((MemoryStream) _stream).ToArray();
		}

		public int size()
		{
			return (int) ((MemoryStream) _stream).Length;
		}

		public override void close()
		{
			_stream.Close();
		}

		/// <summary>
		/// Rewinds and truncates the buffer, so later writes start from empty and size returns 0.
		/// </summary>
		public void reset()
		{
			((MemoryStream) _stream).Position = 0;
			((MemoryStream) _stream).SetLength(0);
		}
	}
}
