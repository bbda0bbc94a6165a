using System;

namespace javax.microedition.pim
{
    /// <summary>
    /// Thrown when data field specified is not supported by the data item.
    /// </summary>
    public class UnsupportedFieldException : Exception
    {
        /// <summary>
        /// No further information about the reason for this exception being thrown. 
        /// </summary>
        public UnsupportedFieldException()
        {
        }

        /// <summary>
        /// The message is passed to the base Exception, so it shows up in Message.
        /// </summary>
        public UnsupportedFieldException(string detailMessage) : base(detailMessage)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detail message and field.
        /// </summary>
        /// <param name="detailMessage">non-<code>null</code> message describing 
        /// the reason of the exception.</param>
        /// <param name="field">Data field that caused this exception to be thrown.</param>
        public UnsupportedFieldException(string detailMessage, int field)
        {
        }

        /// <summary>
        /// Return the field from which this exception was thrown.
        /// </summary>
        /// <returns>Data field that caused this exception to be thrown.</returns>
        public int getField()
        {
            return 0;
        }
    }
}
