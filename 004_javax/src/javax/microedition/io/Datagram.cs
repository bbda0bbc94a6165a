/*
 * Holds a packet buffer with its offset, length and address. The constructor sizes the buffer and
 * sets the length to its full size. setData adopts a caller's buffer, and reset clears only the
 * offset and length.
 */
namespace javax.microedition.io
{
    public class Datagram
    {
        private byte[] _mData;
        private int _mOffset;
        private int _mLength;
        private string _mAddress;

        public Datagram(int size)
        {
            _mData = new byte[size];
            _mLength = size;
        }

        public string getAddress()
        {
            return _mAddress;
        }

        public byte[] getData()
        {
            return _mData;
        }

        public int getLength()
        {
            return _mLength;
        }

        public int getOffset()
        {
            return _mOffset;
        }

        public void setAddress(string addr)
        {
            _mAddress = addr;
        }

        public void setAddress(Datagram reference)
        {
            _mAddress = reference.getAddress();
        }

        public void setLength(int len)
        {
            _mLength = len;
        }

        /// <summary>
        /// Keeps the caller's array itself rather than a copy, so later writes to that array show
        /// through getData.
        /// </summary>
        public void setData(byte[] buffer, int offset, int len)
        {
            _mData = new byte[len];
            _mData = buffer;
            _mOffset = offset;
            _mLength = len;
        }

        /// <summary>
        /// Leaves the buffer and the address unchanged.
        /// </summary>
        public void reset()
        {
            _mOffset = 0;
            _mLength = 0;
        }
    }
}
