using System.IO;

namespace javaNet.io
{
	/// <summary>
	/// Input stream over a MemoryStream wrapping the given array or slice.
	/// </summary>
	public class ByteArrayInputStream : InputStreamWrapper
	{
		public ByteArrayInputStream(byte[] buf) : base(new MemoryStream(buf))
		{
		}
		
		public ByteArrayInputStream(byte[] buf, int offset, int length) : base(new MemoryStream(buf, offset, length))
		{
		}

		/// <summary>
		/// Returns the bytes left after the current position.
		/// </summary>
		public override int available()
		{
			return (int)(((MemoryStream)_stream).Length - _stream.Position);
		}
	}
}
