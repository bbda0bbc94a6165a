namespace com.yahoo.go.j2me.wbxml
{
	using System;
	
	using javaNet.io;
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// Buffered stream that can restrict reading to a nested byte count. m_MaxReadBuffer is the end
	/// of the readable part of the buffer, and m_CurrMaxBytes is how many limited bytes remain
	/// beyond it, or -1 for no limit.
	/// </summary>
	class WbxmlInputStream : javaNet.io.InputStream
	{
		private javaNet.io.InputStream m_InStream = null;
		private char[] m_CharBuffer = null;
		private byte[] m_ReadBuffer = null;
		private int m_ReadPos;
		private int m_ReadInBuffer;
		private int m_MaxReadBuffer;
		private int[] m_MaxBytes = null;
		private int m_MaxBytesIndex;
		private int m_CurrMaxBytes;

		internal WbxmlInputStream(javaNet.io.InputStream stream, int bufferSize)
		{
			m_InStream = stream;
			m_CharBuffer = new char[1024];
			m_ReadBuffer = new byte[bufferSize];
			// -1 means no limit; 0 means the limit is used up.
			m_CurrMaxBytes = -1;
		}
		
		internal virtual void pushMaxBytes(int bytes)
		{
			int[] newMaxBytes;
			
			if (m_MaxBytes == null)
			{
				m_MaxBytes = new int[4];
			}
			else if (m_MaxBytesIndex == m_MaxBytes.Length)
			{
				// resize array!
				newMaxBytes = new int[m_MaxBytes.Length + 4];
				javaNet.lang.System.arraycopy(m_MaxBytes, 0, newMaxBytes, 0, m_MaxBytes.Length);
				m_MaxBytes = newMaxBytes;
			}
			int newMax = m_CurrMaxBytes;
			
			// With an outer limit the new limit is cut to what the outer one allows, and the outer
			// remainder after this region is pushed. Example: 10 bytes left in the outer limit and
			// push 4 gives a new limit of 4 and a saved 6.
			if (newMax >= 0)
			{
				int curr = (m_MaxReadBuffer - m_ReadPos) + newMax;
				newMax = curr - bytes;
				if (newMax < 0)
				{
					bytes = curr;
					newMax = 0;
				}
			}
			m_MaxBytes[m_MaxBytesIndex] = newMax;
			m_MaxBytesIndex++;
			m_CurrMaxBytes = bytes;
			calculateMaxReadBuffer();
		}

		internal virtual void popMaxBytes()
		{
			if (m_MaxBytesIndex > 0)
			{
				// Any unread part of the inner region is skipped so the outer limit resumes right
				// after it.
				skipBytes((m_MaxReadBuffer - m_ReadPos) + m_CurrMaxBytes);
				m_MaxBytesIndex--;
				m_CurrMaxBytes = m_MaxBytes[m_MaxBytesIndex];
				calculateMaxReadBuffer();
			}
		}

		private void  calculateMaxReadBuffer()
		{
			if (m_CurrMaxBytes >= 0)
			{
				int maxInBuffer = m_ReadInBuffer - m_ReadPos;
				
				// When the limit reaches beyond the buffered data, the buffered part is used and
				// the rest stays in m_CurrMaxBytes for the next refill.
				if (maxInBuffer < m_CurrMaxBytes)
				{
					// in case there wasn't enough deta in the buffer to fulfil the limit
					m_CurrMaxBytes -= maxInBuffer;
					m_MaxReadBuffer = m_ReadInBuffer;
				}
				else
				{
					m_MaxReadBuffer = m_ReadPos + m_CurrMaxBytes;
					m_CurrMaxBytes = 0;
				}
			}
			else
			{
				// no limit
				m_MaxReadBuffer = m_ReadInBuffer;
			}
		}
		
		internal virtual byte[] readRemainBytes()
		{
			int cnt = (m_MaxReadBuffer - m_ReadPos) + m_CurrMaxBytes;
			// the buffer grows with the bytes actually read, not with the announced length
			System.IO.MemoryStream collected = new System.IO.MemoryStream(cnt > 0 ? Math.Min(cnt, m_ReadBuffer.Length) : 0);
			int remaining = cnt;
			while (remaining > 0)
			{
				int n = m_MaxReadBuffer - m_ReadPos;
				if (n > 0)
				{
					if (n > remaining)
					{
						n = remaining;
					}
					collected.Write(m_ReadBuffer, m_ReadPos, n);
					m_ReadPos += n;
					remaining -= n;
				}
				else
				{
					readBuffer();
					if (m_MaxReadBuffer <= 0)
					{
						WbxmlParser.throwUnexpectedEndOfFile();
						break;
					}
				}
			}
			return collected.ToArray();
		}

		private void  readBuffer()
		{
			int read;
			
			// An exhausted limit reports end of data via -1 without reading the underlying stream.
			if (m_CurrMaxBytes == 0)
			{
				m_MaxReadBuffer = - 1;
				return ;
			}
			m_ReadPos = 0;
			do 
			{
				// Reads are repeated until the stream returns a nonzero count; a -1 result makes
				// m_ReadInBuffer negative, which read() then reports as end of data.
				read = m_InStream.read(m_ReadBuffer, m_ReadPos, m_ReadBuffer.Length);
			}
			while (read == 0);
			m_ReadInBuffer = read;
			calculateMaxReadBuffer();
		}

		public override int read()
		{
			// With a limit active, reads stop at the limit even though more bytes may already be
			// in the buffer.
			if (m_ReadPos >= m_MaxReadBuffer)
			{
				readBuffer();
				if (m_MaxReadBuffer < 0)
				{
					return - 1;
				}
			}
			int i = m_ReadBuffer[m_ReadPos] & 0xFF;
			m_ReadPos++;
			return i;
		}
		
		public int read(byte[] b)
		{
			return read(b, 0, b.Length);
		}
		
		public override int read(byte[] bytes, int index, int length)
		{
			if (length > 0)
			{
				int inBuffer = m_MaxReadBuffer - m_ReadPos;
				
				if (inBuffer <= 0)
				{
					readBuffer();
					if (m_MaxReadBuffer < 0)
					{
						return - 1;
					}
					inBuffer = m_MaxReadBuffer - m_ReadPos;
				}
				// At most the bytes currently buffered are returned, so callers may get fewer than
				// requested.
				if (inBuffer < length)
				{
					// in case there wasn't enough deta in the buffer to fulfil the limit
					length = inBuffer;
				}

				javaNet.lang.System.arraycopy(m_ReadBuffer, m_ReadPos, bytes, index, length);
				m_ReadPos += length;
				
				return length;
			}
			return 0;
		}

		internal virtual void readBytes(byte[] bytes, int index, int length)
		{
			if (length > 0)
			{
				int n;
				do 
				{
					n = m_MaxReadBuffer - m_ReadPos;
					if (length <= n)
					{
						javaNet.lang.System.arraycopy(m_ReadBuffer, m_ReadPos, bytes, index, length);
						m_ReadPos += length;
						return ;
					}
					if (n > 0)
					{
						javaNet.lang.System.arraycopy(m_ReadBuffer, m_ReadPos, bytes, index, n);
						index += n;
						length -= n;
					}
					readBuffer();
				}
				while (m_MaxReadBuffer > 0);
				// Reached when data or the limit ends before length bytes were copied.
				WbxmlParser.throwUnexpectedEndOfFile();
			}
		}

		public override void close()
		{
		}

		public override bool markSupported()
		{
			return false;
		}

		public override long skip(long n)
		{
			long numberBytesSkipped = 0;
			
			if (n > 0)
			{
				do 
				{
					int inBuffer = m_MaxReadBuffer - m_ReadPos;
					if (n <= inBuffer)
					{
						m_ReadPos = (int) (m_ReadPos + n);
						numberBytesSkipped += n;
						
						return numberBytesSkipped;
					}
					if (inBuffer > 0)
					{
						n -= inBuffer;
						numberBytesSkipped += inBuffer;
					}
					readBuffer();
				}
				while (m_MaxReadBuffer > 0);
			}
			return numberBytesSkipped;
		}

		public override int available()
		{
			int inBuffer = m_MaxReadBuffer - m_ReadPos;

			if (inBuffer > 0)
			{
				return inBuffer;
			}
			// the stream can still be filled, but there are no more bytes in the currentl buffer
			return 0;
		}

		internal virtual void skipBytes(int bytes)
		{
			if (bytes > 0)
			{
				int n;
				do 
				{
					n = m_MaxReadBuffer - m_ReadPos;
					if (bytes <= n)
					{
						m_ReadPos += bytes;
						return ;
					}
					if (n > 0)
					{
						bytes -= n;
					}
					readBuffer();
				}
				while (m_MaxReadBuffer > 0);
				WbxmlParser.throwUnexpectedEndOfFile();
			}
		}

		internal virtual int readInt8()
		{
			int ch = read();
			
			if (ch < 0)
			{
				WbxmlParser.throwUnexpectedEndOfFile();
			}
			
			return ch;
		}
		
		internal virtual int readInt()
		{
			int x = 0;
			int ch;
			do 
			{
				ch = read();
				if (ch < 0)
				{
					WbxmlParser.throwUnexpectedEndOfFile();
				}
				// Multi-byte integer, 7 bits per byte, high bit means more follow. Bytes 0x81 0x20
				// give (1<<7)|0x20 = 160.
				x = (x << 7) | (ch & 0x7f);
			}
			while ((ch & 0x80) != 0);
			
			return x;
		}

		private byte[] extendBuffer(byte[] strBuffer, int newLength, int currLength)
		{
			byte[] newBuffer = new byte[newLength];
			javaNet.lang.System.arraycopy(strBuffer, 0, newBuffer, 0, currLength);
			return newBuffer;
		}

		internal virtual System.String readInlineString(WbxmlParser parser)
		{
			// There is just one buffer that could hold the bytes. 
			// The buffer is always the one where the bytes exist unsplit / unextended.
			byte[] inBuffer = null;
			int inBufferIndex = 0;
			// bytes in the complex buffer
			int bytesRead = 0;

			int inBufferLength;
			
			while (true)
			{
				if (m_ReadPos >= m_MaxReadBuffer)
				{
					// fill buffer
					readBuffer();
					if (m_MaxReadBuffer < 0)
					{
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
				// we need buffer growth, try to read as much as possbile from the buffer
				// first check if we cross a buffer boundary
				int internalInIndex = m_ReadPos;
				inBufferLength = m_MaxReadBuffer - m_ReadPos;
				while (m_ReadPos < m_MaxReadBuffer)
				{
					int in_Renamed = m_ReadBuffer[m_ReadPos] & 0xFF;
					m_ReadPos++;
					// Bytes of 32 and below are counted as whitespace; the flag is only cleared
					// here and never set.
					if (in_Renamed > 32)
					{
						// for performance we set a flag if there is not whitespace, so we do not have to do a string compare later an trim the space after if whitespace!
						parser.m_IsWhitespace = false;
					}
					else if (in_Renamed == 0)
					{
						inBufferLength = m_ReadPos - internalInIndex - 1;

						// we are done with everything
						if (inBuffer == null)
						{
							//it means we already got it!!!
							inBuffer = m_ReadBuffer;
							inBufferIndex = internalInIndex;
							bytesRead = inBufferLength;
						}
						else
						{
							// first make sure the extending buffer is long enough to hold all needed bytes
							if ((inBufferLength + bytesRead) > inBuffer.Length)
							{
								inBuffer = extendBuffer(inBuffer, inBufferLength + bytesRead, bytesRead);
							}
							javaNet.lang.System.arraycopy(m_ReadBuffer, internalInIndex, inBuffer, bytesRead, inBufferLength);
							bytesRead += inBufferLength;
						}
						return parser.createString(inBuffer, inBufferIndex, bytesRead);
					}
				}
				if (inBufferLength > 0)
				{
					// the stuff in the buffer now has to be appended to the current buffer
					if (inBuffer == null)
					{
						// Spare room lets later buffer pieces be added without copying each time.
						inBuffer = new byte[inBufferLength * 2 + 256]; // we give some room to grow for performance!
					}
					else if (inBufferLength + bytesRead > inBuffer.Length)
					{
						// just to extend our array
						inBuffer = extendBuffer(inBuffer, (inBufferLength + bytesRead) * 2 + 256, bytesRead);
					}
					javaNet.lang.System.arraycopy(m_ReadBuffer, internalInIndex, inBuffer, bytesRead, inBufferLength);
					bytesRead += inBufferLength;
				}
			}
		}
		
		/// <summary>Taken from kXML, and adapted (tuned) for performance / heap space</summary>
		internal virtual System.String createUTF8String(byte[] buffer, int index, int length)
		{
			System.String retVal;
			if (length > 0)
			{
				char[] c;
				int i = 0;
				int len = index + length;
				
				// The shared char buffer is reused for short strings to avoid allocations; the
				// String constructor copies from it.
				if (length < m_CharBuffer.Length)
				{
					c = m_CharBuffer;
				}
				else
				{
					c = new char[length];
				}
				while (index < len)
				{
					int ch = buffer[index] & 0xFF;
					if (ch < 128)
					{
						index++;
					}
					else if ((ch & 0xe0) == 0xc0)
					{
						if (index + 1 < len)
						{
							int ch1 = buffer[index + 1] & 0xFF;
							if ((ch1 & 0xc0) != 0x80)
							{
								// After an error, a decoding step that does not throw yields '?'
								// (0x3f) and skips the whole expected sequence length.
								WbxmlParser.exception("Encoding error");
								ch = 0x3f;
							}
							else
							{
								ch &= 0x1f;
								ch <<= 6;
								ch += ch1 & 0x3f;
							}
						}
						else
						{
							WbxmlParser.exception("Encoding error");
							ch = 0x3f;
						}
						index += 2;
					}
					else
					{
						if (index + 2 < len)
						{
							int ch1 = buffer[index + 1] & 0xFF;
							int ch2 = buffer[index + 2] & 0xFF;
							if ((ch1 & 0xc0) != 0x80 || (ch2 & 0xc0) != 0x80)
							{
								WbxmlParser.exception("Encoding error");
								ch = 0x3f;
							}
							else
							{
								ch &= 0x0f;
								ch <<= 6;
								ch += ch1 & 0x3f;
								ch <<= 6;
								ch += ch2 & 0x3f;
							}
						}
						else
						{
							WbxmlParser.exception("Encoding error");
							ch = 0x3f;
						}
						index += 3;
					}
					
					c[i] = (char) ch;
					i++;
				}
				retVal = (System.String) new javaNet.lang.String(c, 0, i);
			}
			else
			{
				retVal = "";
			}
			return retVal;
		}
	}
}
