using System;
using System.IO;

namespace javaNet.io
{
	/// <summary>
	/// Adapts a .NET Stream to InputStream and turns any failure into IOException carrying only
	/// the message. mark/reset work on seekable streams.
	/// </summary>
	public class InputStreamWrapper : InputStream
	{
		protected Stream _stream = null;
		private long _mark = 0;

		public InputStreamWrapper(Stream stream)
		{
			_stream = stream;
			if (_stream == null)
			{
				throw new NullReferenceException();
			}
		}

		public InputStreamWrapper(InputStreamWrapper stream)
		{
			_stream = stream.NetStream;
		}

		public override int read()
		{
			try
			{
				return _stream.ReadByte();
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		/// <summary>
		/// One Read of the stream: it may return fewer bytes than asked for; -1 at the end.
		/// </summary>
		public override int read(byte[] b, int off, int len)
		{
			if (len == 0)
				return 0;
			int n;
			try
			{
				n = _stream.Read(b, off, len);
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
			return n == 0 ? -1 : n;
		}

		public override long skip(long n)
		{
			if (n <= 0)
				return 0;
			try
			{
				if (_stream.CanSeek)
				{
					long left = _stream.Length - _stream.Position;
					if (n > left)
						n = left;
					_stream.Position += n;
					return n;
				}
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
			return base.skip(n);
		}

		public override int available()
		{
			try
			{
				return _stream.CanSeek ? (int)(_stream.Length - _stream.Position) : 0;
			}
			catch (Exception ex)
			{
				throw new IOException(ex.Message);
			}
		}

		/// <summary>
		/// Clears the stream after closing so later closes do nothing.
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

		public override bool markSupported()
		{
			return _stream != null && _stream.CanSeek;
		}

		public override void mark(int readlimit)
		{
			if (markSupported())
				_mark = _stream.Position;
		}

		/// <summary>
		/// Goes back to the last mark, or to the start when mark was never called.
		/// </summary>
		public override void reset()
		{
			if (!markSupported())
				throw new IOException("mark/reset not supported");
			_stream.Position = _mark;
		}

		public Stream NetStream
		{
			get { return _stream; }
		}
	}
}
