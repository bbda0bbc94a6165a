using System;
using javaNet.io;

namespace javax.microedition.media
{
    /// <summary>
    /// MMAPI factory of players. A player is made unrealized: it holds its media (a stream or a
    /// locator) until it is closed, and there is no device here to play it on.
    /// </summary>
    public class Manager
    {
        public static Player createPlayer(InputStream stream, string type)
        {
            if (stream == null)
                throw new javaNet.lang.IllegalArgumentException("stream is null");
            return new MediaPlayer(stream, null);
        }

        public static Player createPlayer(string locator)
        {
            if (locator == null)
                throw new javaNet.lang.IllegalArgumentException("locator is null");
            return new MediaPlayer(null, locator);
        }

        private class MediaPlayer : Player
        {
            private InputStream _stream;
            private string _locator;

            public MediaPlayer(InputStream stream, string locator)
            {
                _stream = stream;
                _locator = locator;
            }

            /// <summary>
            /// Closes the media stream; closing again does nothing.
            /// </summary>
            public void close()
            {
                if (_stream != null)
                    _stream.close();
                _stream = null;
                _locator = null;
            }
        }
    }
}
