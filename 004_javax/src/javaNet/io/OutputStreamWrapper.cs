/*
 * Adapts a .NET Stream to the OutputStream write, flush and close calls, turning every failure
 * into an IOException that carries only the original message.
 */
using System; 
using System.IO;

namespace javaNet.io
{
	public class OutputStreamWrapper : OutputStream
	{
		protected Stream _stream = null;

		public OutputStreamWrapper(Stream stream)
		{
			_stream = stream;
			if (_stream == null)
			{
				throw new NullReferenceException();
			}
		}

		/// <summary>
		/// Shares the other wrapper's stream rather than copying it, so closing either wrapper
		/// closes the same stream.
		/// </summary>
		public OutputStreamWrapper(OutputStreamWrapper stream)
		{
			_stream = stream.NetStream;
		}

		public override void write(int b)
		{
			try
			{
				_stream.WriteByte((byte) b);
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		public override void write(byte[] b, int off, int len)
		{
			try
			{
				_stream.Write(b, off, len);
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		public override void flush()
		{
			try
			{
				_stream.Flush();
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		/// <summary>
		/// After close the field is null, so later writes fail inside their try blocks and surface
		/// as IOException, and NetStream returns null.
		/// </summary>
		public override void close()
		{
			try
			{
				if (_stream != null)
				{
					_stream.Close();
					_stream = null;
				}
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		public Stream NetStream
		{
			get { return _stream; }
		}

		public static explicit operator Stream(OutputStreamWrapper stream)
		{
			return stream._stream;
		}
	}
}
