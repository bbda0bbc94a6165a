/*
 * Callback invoked with the MessageConnection that has an incoming message.
 */
namespace javax.wireless.messaging
{
    public interface MessageListener
    {
        void notifyIncomingMessage(MessageConnection conn);
    }
}
