/*
 * Declares the messaging connection contract: factory methods that create a message of a given
 * type, optionally already addressed, plus segment counting, receiving, sending, listener
 * registration and close. BINARY_MESSAGE and TEXT_MESSAGE hold the two type strings.
 */
using javax.microedition.io;

namespace javax.wireless.messaging
{
    public abstract class MessageConnection : Connection
    {
        // javax.microedition.io.Connection stuff - not relevant in implementation
       
        public abstract Message newMessage(string type);
       
        public abstract Message newMessage(string type, string address);
       
        public abstract int numberOfSegments(Message msg);
       
        public abstract Message receive();
       
        public abstract void send(Message msg);
       
        public abstract void setMessageListener(MessageListener l);

        public abstract void close();

        public static string BINARY_MESSAGE = "binary";
        public static string TEXT_MESSAGE = "text";
    }
}
