namespace javax.microedition.media
{
    /// <summary>
    /// MMAPI player of some media; close releases what it holds.
    /// </summary>
    public interface Player
    {
        void close();
    }
}
