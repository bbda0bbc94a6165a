/*
 * Tests the javaNet.io streams in Java's big-endian Data format and modified UTF-8. The tests also
 * check readFully over a source that returns one byte per read, mark, reset and skip on
 * ByteArrayInputStream, and the 65535-byte limit of writeUTF.
 */
using System;
using System.IO;
using Xunit;
using javaNet.io;

namespace JavaXNet10.Tests
{
	public class StreamTests
	{
		/// <summary>
		/// Gives at most one byte a read, as a network stream may.
		/// </summary>
		class TrickleStream : InputStream
		{
			InputStream _in;
			public TrickleStream(InputStream i) { _in = i; }
			public override int read() { return _in.read(); }
			/// <summary>
			/// Every read of a nonzero length asks the inner stream for just one byte.
			/// </summary>
			public override int read(byte[] b, int off, int len) { return _in.read(b, off, len == 0 ? 0 : 1); }
		}

		[Fact]
		public void DataStreamsRoundTripInJavaFormat()
		{
			ByteArrayOutputStream bytes = new ByteArrayOutputStream();
			DataOutputStream o = new DataOutputStream(bytes);
			// The int is written as 1,2,3,4 and the short -2 as FF FE. After int 4, short 2, long
			// 8, boolean 1 and byte 1, the UTF length prefix starts at offset 16.
			o.writeInt(0x01020304);
			o.writeShort(-2);
			o.writeLong(-1L);
			o.writeBoolean(true);
			// 200 goes out as one byte, and readByte returns it as the unsigned C# byte 200.
			o.writeByte(200);
			o.writeUTF("a\0\u00e9\u20ac\U0001F600");
			byte[] data = bytes.toByteArray();
			Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF, 0xFE }, new ArraySegment<byte>(data, 0, 6));
			// NUL is C0 80 and the emoji two three-byte surrogates: 1+2+2+3+6 = 14 bytes.
			Assert.Equal(new byte[] { 0, 14, (byte)'a', 0xC0, 0x80 }, new ArraySegment<byte>(data, 16, 5));

			DataInputStream i = new DataInputStream(new ByteArrayInputStream(data));
			Assert.Equal(0x01020304, i.readInt());
			Assert.Equal((short)-2, i.readShort());
			Assert.Equal(-1L, i.readLong());
			Assert.True(i.readBoolean());
			Assert.Equal((byte)200, i.readByte());
			Assert.Equal("a\0\u00e9\u20ac\U0001F600", i.readUTF());
			// With every value consumed, read returns -1 and readInt throws EndOfStreamException.
			Assert.Equal(-1, i.read());
			Assert.Throws<EndOfStreamException>(() => i.readInt());
		}

		[Fact]
		public void ReadFullyWaitsForShortReadsAndFailsAtTheEnd()
		{
			DataInputStream i = new DataInputStream(new TrickleStream(new ByteArrayInputStream(new byte[] { 1, 2, 3 })));
			byte[] b = new byte[2];
			// readFully repeats one-byte reads until two bytes are in. The second call finds only
			// byte 3 before the end and throws.
			i.readFully(b);
			Assert.Equal(new byte[] { 1, 2 }, b);
			Assert.Throws<EndOfStreamException>(() => i.readFully(b));
		}

		[Fact]
		public void ByteArrayInputStreamCountsWhatIsLeftAndResetsToTheMark()
		{
			ByteArrayInputStream s = new ByteArrayInputStream(new byte[] { 1, 2, 3, 4 });
			s.read();
			Assert.Equal(3, s.available());
			// The mark is at position 1. The read takes 2, 3 and 4, then the next read gives -1.
			// reset returns to the mark, so read gives 2, skip passes 3, and read gives 4.
			s.mark(10);
			byte[] b = new byte[8];
			Assert.Equal(3, s.read(b, 0, 8));
			Assert.Equal(-1, s.read(b, 0, 8));
			s.reset();
			Assert.Equal(2, s.read());
			Assert.Equal(1, s.skip(1));
			Assert.Equal(4, s.read());
		}

		[Fact]
		public void WriteUTFRejectsTextOver65535Bytes()
		{
			DataOutputStream o = new DataOutputStream(new ByteArrayOutputStream());
			// The euro sign takes three bytes, so 21846 of them take 65538 bytes. 21845 would take
			// exactly 65535 and fit.
			Assert.Throws<IOException>(() => o.writeUTF(new string('\u20ac', 21846)));
		}
	}
}
