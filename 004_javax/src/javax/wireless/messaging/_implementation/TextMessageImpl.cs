using System;
using javaNet.io;
using javaNet.util;

using javax.microedition.pim;

namespace javax.wireless.messaging._implementation
{
    /// <summary>
    /// Holds the address, payload and send time of one SMS; the type given at construction is not
    /// kept.
    /// </summary>
    class TextMessageImpl : TextMessage, Message
    {
        private string _address = null;
        /// <summary>
        /// Stays null until setPayloadText is called, and send hands it to SmsMessage unchanged.
        /// </summary>
        private string _payloadText = null;
        private Date _sentTimestamp = null;
        
        #region == Constructors == 
        
        protected internal TextMessageImpl(string type, string address)
        {
            // A null address is allowed here and stays null until setAddress is called.
            _address = address;
        }
        
        #endregion

        protected internal void _setTimestamp()
        {
            // DateTime.Today carries no time of day, so the timestamp records only the date the
            // message was sent.
            _sentTimestamp = new Date(System.DateTime.Today);
        }

        /// <summary>
        /// A timestamp is automatically added when the message is sent. 
        /// It is updated only if there is no network error.
        /// </summary>
        /// <returns>Returns the timestamp for a message. 
        /// Returns null if there is no timestamp associated with the
        /// message.</returns>
        public Date getTimestamp()
        {
            return _sentTimestamp;
        }

        #region == Message interface members == 
        /// <summary>
        /// Gets the destination/source address of the message.
        /// </summary>
        /// <returns>The destination/source address.</returns>
        public string getAddress()
        {
            return _address;
        }

        /// <summary>
        /// Sets the destination/source address for a message.
        /// </summary>
        /// <param name="addr">The destination/source address for the message.
        /// In the wireless messaging API this method is usually not necessary, 
        /// since the address can be assigned in the MessageConnection.</param>        
        public void setAddress(string addr)
        {
            _address = addr;
        }

        #endregion

        #region == TextMessage interface members == 
        /// <summary>
        /// Returns the text message payload.
        /// </summary>
        /// <returns>A string representing the message.</returns>
        public string getPayloadText()
        {
            return _payloadText;
        }

        public void setPayloadText(string data)
        {
            _payloadText = data;
        }

        #endregion

    }
}
