/// <summary>
/// Interface for starting a parallel thread
/// </summary>
public interface IThreadRunnable
{
    /// <summary>
    /// Entry point executed on the new thread.
    /// </summary>
    void run();
}
