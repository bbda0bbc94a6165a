namespace javax.microedition.io
{
    /// <summary>
    /// A connection that can be both read and written as streams.
    /// </summary>
    public interface StreamConnection : InputConnection, OutputConnection
    {
    }
}
