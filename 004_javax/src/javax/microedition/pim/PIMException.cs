using System;

namespace javax.microedition.pim
{
    /// <summary>
    /// This class extends <code>Exception</code> where it is not possible to define 
    /// more specific cause to the problem with internal errors not defined by actual 
    /// PIM API exceptions. This is also the case where function 
    /// <code>PIM.supportedSerialFormat()</code> is not able to fulfill the defined
    /// responsibility.
    /// </summary>
    /// <remarks>
    /// <seealso cref="PIM"/>
    /// <seealso cref="PIM.supportedSerialFormats(int)"/>
    /// <p>Other possible combinations of <code>PIMException</code> types and reason codes
    /// are listed on <code> PIM </code> class.</p>
    /// </remarks>
    public class PIMException : Exception
    {
        /// <summary>
        /// The operation is not supported
        /// </summary>
        public const int FEATURE_NOT_SUPPORTED = 0;

        /// <summary>
        /// A general error has occurred that doesn't fall into one of the other reason
        /// categories <p>This also the case where function
        /// <code>PIM.supportedSerialFormat()</code>  is not able to fulfill the defined 
        /// responsibility</p>
        /// </summary>
        /// <seealso cref="PIM.supportedSerialFormats(int)"/>
        public const int GENERAL_ERROR = 1;

        /// <summary>
        /// The operation is not allowed on a closed list
        /// </summary>
        public const int LIST_CLOSED = 2;

        /// <summary>
        /// The list cannot be opened
        /// </summary>
        public const int LIST_NOT_ACCESSIBLE = 3;

        /// <summary>
        /// An attempt has been made to set too many categories for the data item
        /// </summary>
        public const int MAX_CATEGORIES_EXCEEDED = 4;

        /// <summary>
        /// The PIM package version is unsupported in the implementation
        /// </summary>
        public const int UNSUPPORTED_VERSION = 5;

        /// <summary>
        /// Committing changes to the data item was unsuccessful
        /// </summary>
        public const int UPDATE_ERROR = 6;

        /// <summary>
        /// Holds one of the reason constants above; callers tell failures apart by this code, since
        /// all reasons share this one exception type.
        /// </summary>
        private int exception_reason;

        /// <summary>
        /// Constructs a new PIMException.
        /// </summary>
        public PIMException()
        {
            // Without an explicit reason, the exception reports FEATURE_NOT_SUPPORTED, not
            // GENERAL_ERROR.
            exception_reason = FEATURE_NOT_SUPPORTED;
        }

        /// <summary>
        /// Constructs a new PIMException
        /// </summary>
        /// <param name="detailMessage">Text message describing the cause of the exception without exceptions reason code describing the type.</param>
        public PIMException(string detailMessage)
        {
            // The message-only form also defaults the reason to FEATURE_NOT_SUPPORTED.
            exception_reason = FEATURE_NOT_SUPPORTED;
        }

        /// <summary>
        /// Constructs a new PIMException
        /// </summary>
        /// <param name="detailMessage">Text message describing the cause of the exception without exceptions reason code describing the type.</param>
        /// <param name="reason">This argument must contain exceptions reason code describing the type of the exception being constructed</param>
        public PIMException(string detailMessage, int reason)
        {
            // The reason is stored as given, with no check that it lies between
            // FEATURE_NOT_SUPPORTED (0) and UPDATE_ERROR (6).
            exception_reason = reason;
        }

        /// <summary>
        /// Returns reason code.
        /// </summary>
        /// <returns>Reason code describing the type of the exception.</returns>
        public int getReason()
        {
            return exception_reason;
        }

        /// <summary>
        /// A text message describing cause of the exception.
        /// </summary>
        /// <returns>A text message.</returns>
        public string getMessage()
        {
            return "";
        }

        public void printStackTrace()
        {
        }
    }
}
