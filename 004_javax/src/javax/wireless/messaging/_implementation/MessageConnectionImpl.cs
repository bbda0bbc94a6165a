/*
 * Sends text messages as SMS through Pocket Outlook. newMessage builds a TextMessageImpl, and send
 * turns it into an SmsMessage from its address and payload, then stamps the time. Segment
 * counting, receiving and listeners throw NotEmplementedException.
 */
using javaNet.io;
using javaNet.lang;
using javax.microedition.io;
using JavaXNet10;
using ConvertUtils = JavaXNet10.ConvertUtils;

namespace javax.wireless.messaging._implementation
{
    class MessageConnectionImpl : MessageConnection
    {
        protected internal MessageConnectionImpl()
        {
        }

        public override Message newMessage(string type)
        {
            // Both overloads return a TextMessageImpl whatever type is asked for, and this one
            // leaves the address null.
            return new TextMessageImpl(type, null);
        }

        public override Message newMessage(string type, string address)
        {
            return new TextMessageImpl(type, address);
        }

        public override int numberOfSegments(Message msg)
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override Message receive()
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override void send(Message msg)
        {
            TextMessageImpl txtMessage = msg as TextMessageImpl;
            // Any message that is not a TextMessageImpl, null included, is rejected with
            // IllegalArgumentException.
            if (txtMessage == null)
            {
                throw new IllegalArgumentException();
            }

            Microsoft.WindowsMobile.PocketOutlook.SmsMessage smsMessage = new Microsoft.WindowsMobile.PocketOutlook.SmsMessage(txtMessage.getAddress(), txtMessage.getPayloadText());
            // The timestamp is set only after Send returns, so an exception from Send leaves it
            // unset.
            smsMessage.Send();

            //setting timestamp
            txtMessage._setTimestamp();
        }

        public override void setMessageListener(MessageListener l)
        {
            throw new ConvertUtils.NotEmplementedException();
        }

        public override void close()
        {
            //WM has no support for closing SMS connection, so leaving method empty
        }
    }
}
