/*
 * Writes text through a StreamWriter over the .NET stream of an OutputStreamWrapper, using an
 * encoding looked up by name. Any other OutputStream makes the constructor throw
 * NotSupportedException. write, flush and close pass straight to the StreamWriter.
 */
namespace javaNet.io
{
    public class OutputStreamWriter
    {
        private System.IO.StreamWriter _sw = null;
        public OutputStreamWriter(OutputStream os, string encoding)
        {
            OutputStreamWrapper osw = os as OutputStreamWrapper;
            if (osw == null)
                throw new System.NotSupportedException("OutputStreamWriter stream not OutputStreamWrapper");

            System.Text.Encoding enc = System.Text.Encoding.GetEncoding(encoding);
            // When the looked-up encoding is Encoding.UTF8, it is swapped for one with an empty
            // preamble, so the StreamWriter writes no byte-order mark at the start.
            if (enc == System.Text.Encoding.UTF8)
                enc = UTF8EncodingWithoutPreamble.Instance;

            _sw = new System.IO.StreamWriter(osw.NetStream, enc);

        }

        public void write(string s)
        {
            _sw.Write(s);
        }

        public void write(char c)
        {
            _sw.Write(c);
        }

        public void flush()
        {
            _sw.Flush();
        }

        public void close()
        {
            _sw.Close();
        }

        private class UTF8EncodingWithoutPreamble : System.Text.UTF8Encoding
        {
            public static UTF8EncodingWithoutPreamble Instance = new UTF8EncodingWithoutPreamble();
            static byte[] _preamble = new byte[0];
            public override byte[] GetPreamble()
            {
                return _preamble;
            }
        }
    }
}
