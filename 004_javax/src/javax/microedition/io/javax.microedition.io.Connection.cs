/*
 * Root connection interface, extended by the other io interfaces here; it requires only close.
 */
namespace javax.microedition.io
{
    public interface Connection
    {
        void close();
    }
}
