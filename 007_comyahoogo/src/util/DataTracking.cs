/*
 * Collects usage tracking records (widget switches, page views, function calls and actions) into a
 * bounded text log held in static state. It keeps that log across runs through StorageManager's
 * cache, and hands it out as Ticket user data for sending. startup loads the cached log and
 * counters, and newWidget, newPage, newFunction and newAction feed newMetric, which appends
 * compact entries to the current block. getRequest moves saved text into an in-flight send buffer,
 * and ticketReturned clears that buffer only on success, so failed sends are retried together with
 * newer data. All tracking state is static and guarded by s_SyncObject, and separate per-thread
 * tables total Rms access counts and durations.
 */
using com.yahoo.go.app;
using com.yahoo.go.net;
using com.yahoo.go.browser.client;
using javaNet.lang;
using javaNet.util;
namespace com.yahoo.go.util {
    /// <summary>
    /// Implements ITicketListener only so that the single static instance s_Listener can receive
    /// ticketReturned for tickets built in getRequest; every other member is static.
    /// </summary>
    public class DataTracking : ITicketListener {

        internal const int MBOOSTER_MAX_INSTANCES = 1;

        /// <summary>
        /// Prefix that getInternalId puts before a numeric id, so internal widget 2 becomes "I2".
        /// </summary>
        private const char INTERNAL_IDENTIFIER = 'I';

        //*********************************************************************
        // INTERNAL WIDGET DEFINITIONS
        //***
        public const int INTERNAL_WIDGET_FRAMEWORK = 1;
        public const int INTERNAL_WIDGET_STARTUP = 2;
        public const int INTERNAL_WIDGET_SHUTDOWN = 3;
        public const int INTERNAL_WIDGET_FTU = 4;
        public const int INTERNAL_WIDGET_CARROUSAL = 5;
        public const int INTERNAL_WIDGET_YAHOO = 6;
        public const int INTERNAL_WIDGET_ADDRESSBOOK = 7;
        public const int INTERNAL_WIDGET_MESSENGER = 8;
        public const int INTERNAL_WIDGET_MAIL = 9;
        public const int INTERNAL_WIDGET_FLICKR = 10;
        public const int INTERNAL_WIDGET_SEARCH = 11;
        public const int INTERNAL_WIDGET_LOCAL = 12;
        public const int INTERNAL_WIDGET_NEWS = 13;
        public const int INTERNAL_WIDGET_WEATHER = 14;
        /// <summary>
        /// The numbering jumps here. The values only need to be distinct, because getInternalId
        /// just prints them after the prefix: 200 becomes "I200".
        /// </summary>
        public const int INTERNAL_WIDGET_FINANCE = 200;
        public const int INTERNAL_WIDGET_SPORTS = 201;
        public const int INTERNAL_WIDGET_ENTERTAINMENT = 202;

        public const int INTERNAL_WIDGET_WIDGET_GALLERY = 300;


        //*********************************************************************
        // INTERNAL PROPERTY DEFINITIONS
        //***
        public const int INTERNAL_PROP_FRAMEWORK = 1;
        public const int INTERNAL_PROP_STARTUP = 2;
        public const int INTERNAL_PROP_SHUTDOWN = 3;
        public const int INTERNAL_PROP_FTU = 4;
        public const int INTERNAL_PROP_CARROUSAL = 5;
        public const int INTERNAL_PROP_YAHOO = 6;
        public const int INTERNAL_PROP_ADDRESSBOOK = 7;
        public const int INTERNAL_PROP_MESSENGER = 8;
        public const int INTERNAL_PROP_MAIL = 9;
        public const int INTERNAL_PROP_FLICKR = 10;
        public const int INTERNAL_PROP_SEARCH = 11;
        public const int INTERNAL_PROP_LOCAL = 12;
        public const int INTERNAL_PROP_NEWS = 13;
        public const int INTERNAL_PROP_WEATHER = 14;

        /// <summary>
        /// Property ids also become "I" plus the number, for example through newFunction(int, int,
        /// ...). newFunction(INTERNAL_PROP_STORAGE, FUNCTION_STORAGE_ACCESS, null) yields the id
        /// "FI100:1" when I100 is neither the current widget nor the previous property.
        /// </summary>
        public const int INTERNAL_PROP_STORAGE = 100;


        //*********************************************************************
        // INTERNAL FUNCTION DEFINITIONS
        //***
        public const int FUNCTION_FRAMEWORK_PHONECALL = 1;
        public const int FUNCTION_FRAMEWORK_EXTERNAL_URL = 2;
        /// <summary>
        /// Function numbers repeat across properties (search link and framework phone call are both
        /// 1). They only mean something together with the property, since newMetric writes them as
        /// "property:function".
        /// </summary>
        public const int FUNCTION_SEARCH_OPEN_LINK = 1;
        public const int FUNCTION_SEARCH_OPEN_EXTERNAL = 2;
        public const int FUNCTION_SEARCH_OPEN_SEARCH = 3;
        public const int FUNCTION_SEARCH_REFRESH = 4;
        public const int FUNCTION_MESSENGER_SIGNIN = 1;
        public const int FUNCTION_MESSENGER_SIGNOUT = 2;
        public const int FUNCTION_MESSENGER_MESSAGE_SEND = 3;
        public const int FUNCTION_MESSENGER_MESSAGE_RECEIVED = 4;
        public const int FUNCTION_MESSENGER_STATUSTEXT_CHANGED = 5;
        public const int FUNCTION_ADDRESSBOOK_SYNC_START = 1;
        public const int FUNCTION_ADDRESSBOOK_SYNC_COMPLETED = 2;
        public const int FUNCTION_ADDRESSBOOK_NATIVESYNC_ENABLED = 3;
        public const int FUNCTION_ADDRESSBOOK_NATIVESYNC_DISABLED = 4;
        public const int FUNCTION_STORAGE_ACCESS = 1;
        public const int FUNCTION_STORAGE_STORE_MASTERBLOCK = 2;
        public const int FUNCTION_MAIL_SAVE = 1;
        public const int FUNCTION_MAIL_SAVE_ATTACHMENT = 2;
        public const int FUNCTION_MAIL_REFRESH = 3;
        public const int FUNCTION_MAIL_OPENURL = 4;
        public const int FUNCTION_NEWS_REFRESH = 1;
        public const int FUNCTION_UPDATE_YES   = 1;
        public const int FUNCTION_UPDATE_NO    = 2;
        public const int FUNCTION_UPDATE_LATER = 3;

        /// <summary>
        /// First character of every metric id written by newMetric.
        /// </summary>
        private const char TYPE_PAGE = 'P';
        private const char TYPE_FUNCTION = 'F';
        private const char TYPE_ACTION = 'A';
        /// <summary>
        /// Limit, in characters, on the combined length of the saved, send and current texts. The
        /// check in newMetric runs before appending, so the total can pass 2048 by one entry before
        /// later metrics are dropped and counted in s_Discards.
        /// </summary>
        private const int MAX_TRACKING_SIZE = 2048;
        /// <summary>
        /// 30 × 60 × 1000 = 1,800,000 ms. getRequest adds a stats line once more than this has
        /// passed since the last acknowledged stats send.
        /// </summary>
        private const int SEND_STAT_INTERVAL = 30 * 60 * 1000;

        /// <summary>
        /// The "last" values are the YHttp byte counters at the last acknowledged stats send; the
        /// "temp" values are the counters captured for the request in flight. ticketReturned copies
        /// temp into last only on success, so each reported delta covers bytes since the last
        /// acknowledged report.
        /// </summary>
        private static long s_lastInByteCount = 0;
        private static long s_tempInByteCount = 0;
        private static long s_lastOutByteCount = 0;
        private static long s_tempOutByteCount = 0;

        private static long s_LastSendStatTime;
        /// <summary>
        /// Time of the last written entry. Time deltas in entries and in the header are measured
        /// from it.
        /// </summary>
        private static long s_LastTime;
        private static object s_SyncObject = new object();
        /// <summary>
        /// Single listener instance passed to Ticket.getTicket, so that ticketReturned can update
        /// the static state.
        /// </summary>
        private static DataTracking s_Listener = new DataTracking();
        /// <summary>
        /// True from getRequest until ticketReturned, so at most one tracking request is
        /// outstanding.
        /// </summary>
        private static bool s_InSendRequest = false;
        private static bool s_InSendStatusRequest = false;
        /// <summary>
        /// Cached encoded form of the current widget plus its context. newWidget resets it to null,
        /// and newMetric rebuilds it when it starts the next block.
        /// </summary>
        private static string s_CurrSendWidgetId;
        private static string s_CurrWidgetId;
        private static string[] s_CurrWidgetContext;
        /// <summary>
        /// These three fields support the shorthand in newMetric. Entries whose id and content
        /// repeat the previous entry are skipped, and a property that repeats within a block is
        /// written as '*'.
        /// </summary>
        private static string s_LastProperty;
        private static string s_LastId;
        private static string s_LastContent;
        /// <summary>
        /// True at the start of each block, so that the first entry of a block spells out its
        /// property and never uses '*'.
        /// </summary>
        private static bool s_WriteAll = true;
        private static int s_Discards;
        /// <summary>
        /// s_CurrSequenceNumber counts every entry written. s_SavedSequenceNumber is that count
        /// when the saved text was last handed off. s_SendSequenceNumber is the count the in-flight
        /// text starts at, and it is -1 while nothing is in flight.
        /// </summary>
        private static long s_SendSequenceNumber;
        private static long s_SavedSequenceNumber;
        private static long s_CurrSequenceNumber;
        /// <summary>
        /// Three stages of text: the current block is being built, the saved text holds finished
        /// blocks one per line, and the send text is awaiting acknowledgement. A null saved text
        /// means tracking is not running.
        /// </summary>
        private static string s_SendTrackingInfo;
        private static string s_SavedTrackingInfo;
        private static StringBuffer s_CurrTrackingInfo;


        //*********************************************************************
        // STARTUP ACTIONS
        //***
        public static void startup()
        {
            // A non-null saved text means startup already ran, so a repeated call does nothing
            // until shutdown resets it to null.
            if (s_SavedTrackingInfo == null)
            {
                lock (s_SyncObject)
                {
                    long currTime = javaNet.lang.System.currentTimeMillis();
                    try
                    {
                        // The array layout must match what shutdown stores: text, saved sequence,
                        // current sequence, last time, discard count.
                        object[] cacheData = (object[])StorageManager.getCacheObject("DT_DATA");
                        if (cacheData == null)
                        {
                            // Throwing on a missing entry sends it to the same catch as an
                            // unreadable entry, so both cases start from empty state.
                            throw new System.NullReferenceException();
                        }
                        s_SavedTrackingInfo = (string)cacheData[0];
                        s_SavedSequenceNumber = ((Long)cacheData[1]).longValue();
                        s_CurrSequenceNumber = ((Long)cacheData[2]).longValue();
                        s_LastTime = ((Long)cacheData[3]).longValue();
                        s_Discards = (int)((Long)cacheData[4]).longValue();
                        // If the clock is now behind the stored time, clamping keeps the first
                        // time delta from being negative.
                        if (currTime < s_LastTime)
                        {
                            s_LastTime = currTime;
                        }
                    }
                    catch (System.Exception)
                    {
                        s_SavedTrackingInfo = "";
                        s_SendSequenceNumber = 0;
                        s_CurrSequenceNumber = 0;
                        s_LastTime = currTime;
                        s_Discards = 0;
                    }

                    // Nothing is in flight after startup. Any unacknowledged text from the
                    // previous run was already merged into the saved text by shutdown.
                    s_SendSequenceNumber = -1;
                    s_SendTrackingInfo = null;

                    s_LastSendStatTime = javaNet.lang.System.currentTimeMillis();
                    // Monitor locks are re-entrant for the same thread, so the locks taken inside
                    // newWidget and newMetric do not block here. With no prior block, this writes
                    // "T;I2;P:0&" plus the delta: the page's property equals the current widget,
                    // so only ':' is kept.
                    DataTracking.newWidget(DataTracking.getInternalWidgetId(
                            DataTracking.INTERNAL_WIDGET_STARTUP));
                    DataTracking.newPage(DataTracking.getInternalProperty(
                            DataTracking.INTERNAL_PROP_STARTUP), 0, null);
                }
            }
        }


        //*********************************************************************
        // SHUTDOWN ACTIONS
        //***
        public static void shutdown()
        {
            // Runs only while tracking is active, and leaves it stopped.
            if (s_SavedTrackingInfo != null)
            {
                lock (s_SyncObject)
                {
                    DataTracking.newWidget(DataTracking.getInternalWidgetId(
                            DataTracking.INTERNAL_WIDGET_SHUTDOWN));
                    DataTracking.newPage(DataTracking.getInternalProperty(
                            DataTracking.INTERNAL_PROP_SHUTDOWN), 0, null);
                    // Folds the shutdown block into the saved text before anything is stored.
                    DataTracking.addCurrTrackingInfo();
                    // Unacknowledged send text goes in front of the saved text and keeps its own
                    // starting sequence number, so the next run sends it again with everything
                    // newer.
                    if (s_SendTrackingInfo != null)
                    {
                        s_SavedSequenceNumber = s_SendSequenceNumber;
                        s_SavedTrackingInfo =
                                s_SendTrackingInfo + '\n' + s_SavedTrackingInfo;
                        s_SendTrackingInfo = null;
                    }
                    StorageManager.storeCacheObject_NE("DT_DATA", new object[] {
                            s_SavedTrackingInfo, new Long(s_SavedSequenceNumber),
                            new Long(s_CurrSequenceNumber), new Long(s_LastTime),
                            new Long((long)s_Discards) },
                            1);
                    // Back to null: newMetric ignores all metrics and startup can load again.
                    s_SavedTrackingInfo = null;
                }
            }
        }


        //*********************************************************************
        // WIDGET AND PAGE TRACKING CALLS AND SUPPORT FUNCTIONS
        //***
        private static void addCurrTrackingInfo()
        {
            // Appends the current block as the last line of the saved text. A saved "T;I2;P:0&0"
            // and a current "T;I9;FI9:1&5" become "T;I2;P:0&0\nT;I9;FI9:1&5". Every shown caller
            // already holds s_SyncObject.
            if (s_CurrTrackingInfo != null)
            {
                // No leading newline is added when the saved text is empty.
                if (s_SavedTrackingInfo != null && s_SavedTrackingInfo.Length > 0)
                {
                    s_CurrTrackingInfo.insert(0, '\n');
                    s_CurrTrackingInfo.insert(0, (javaNet.lang.String)s_SavedTrackingInfo);
                }
                s_SavedTrackingInfo = s_CurrTrackingInfo.ToString();
                s_CurrTrackingInfo = null;
                // The next block must write its property names in full, because '*' refers back
                // only within one block.
                s_WriteAll = true;
            }
        }

        private static string getInternalId(int internalId)
        {
            // 4 is only the starting capacity, so longer ids still fit: 300 gives "I300".
            StringBuffer sb = new StringBuffer(4);
            sb.append(INTERNAL_IDENTIFIER);
            sb.append(internalId);
            return sb.ToString();
        }

        public static string getInternalWidgetId(int internalWidgetId)
        {
            return getInternalId(internalWidgetId);
        }

        public static string getInternalProperty(int internalPropertyId)
        {
            return getInternalId(internalPropertyId);
        }

        public static void newWidget(string widget, string[] context)
        {
            if (widget != null)
            {
                // A repeated call with the same widget and equal context does nothing, so it does
                // not split the block. Any change closes the current block, and the next metric
                // opens a new "T;widget;" block.
                if (!widget.Equals(s_CurrWidgetId) ||
                        !equalsContent(context, s_CurrWidgetContext))
                {
                    lock (s_SyncObject)
                    {
                        addCurrTrackingInfo();
                        s_CurrWidgetId = widget;
                        // The array reference is stored as is, so later changes to the caller's
                        // array are seen by later comparisons and by the next header.
                        s_CurrWidgetContext = context;
                        s_CurrSendWidgetId = null;
                    }
                }
            }
        }

        public static void newWidget(string widget)
        {
            newWidget(widget, null);
        }

        public static string getCurrWidget()
        {
            return s_CurrWidgetId;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public static string[] getCurrWidgetContext()
        {
            return s_CurrWidgetContext;
        }

        private static bool equalsContent(string[] content1, string[] content2)
        {
            // The same reference, including both null, counts as equal. After that, a single null
            // array does not.
            if (content1 == content2)
            {
                return true;
            }
            if (content1 == null || content2 == null)
            {
                return false;
            }
            if (content1.Length != content2.Length)
            {
                return false;
            }
            for (int i = content1.Length, j = 0; j < i; j++)
            {
                string s1 = content1[j];
                string s2 = content2[j];
                // Entries match when both are null or hold the same text. In C#, string != already
                // compares text, so the Equals check agrees with it.
                if (s1 != s2)
                {
                    if (s1 == null || s2 == null)
                    {
                        return false;
                    }
                    if (!s1.Equals(s2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static void newMetric(char type, string property,
                                      string typeId, string[] content)
        {
            // Every read and write of the tracking state here happens under the lock.
            lock (s_SyncObject)
            {
                if (s_SavedTrackingInfo == null)
                {
                    // While tracking is stopped, metrics are dropped without being counted as
                    // discards.
                    return;
                }
                // Lengths are in characters, summed over the saved, send and current stages.
                int size = s_SavedTrackingInfo.Length;
                if (s_SendTrackingInfo != null)
                {
                    size += s_SendTrackingInfo.Length;
                }
                if (s_CurrTrackingInfo != null)
                {
                    size += s_CurrTrackingInfo.Length;
                }
                if (size > MAX_TRACKING_SIZE)
                {
                    ++s_Discards;
                    return;
                }

                bool addNew = (s_CurrTrackingInfo == null);
                string id = null;
                // The id is the type letter, then the property, then the id. A property equal to
                // the current widget is left out but its ':' stays, a repeat within a block
                // becomes '*', and a null property adds nothing. In widget "I11", newFunction(11,
                // 4) gives "F:4", and newFunction(9, 1) then newFunction(9, 3) give "FI9:1" and
                // "F*:3".
                StringBuffer sb = new StringBuffer(16);
                sb.append(type);
                if (property != null)
                {
                    if (!property.Equals(s_CurrWidgetId))
                    {
                        if (property.Equals(s_LastProperty) && !s_WriteAll)
                        {
                            sb.append('*');
                        }
                        else
                        {
                            sb.append(property);
                        }
                        // Updated only for properties other than the current widget, so '*' always
                        // stands for an explicitly named property.
                        s_LastProperty = property;
                    }
                    sb.append(':');
                }
                sb.append(typeId);
                id = sb.ToString();
                sb = null;

                // An entry is appended only when a new block is being started, when the id differs
                // from the last one, or when the content appeared, vanished or changed since the
                // previous metric. s_LastId and s_LastContent are updated even when nothing is
                // written.
                if (!addNew && !id.Equals(s_LastId))
                {
                    addNew = true;
                }
                s_LastId = id;
                id = null;

                string content2 = null;
                if (content != null && content.Length > 0)
                {
                    // Content is compared in encoded form, so two inputs that encode alike count
                    // as the same.
                    content2 = encodeContent(content);
                    if (s_LastContent == null)
                    {
                        addNew = true;
                        s_LastContent = content2;
                    }
                    else
                    {
                        if (s_LastContent.Equals(content2))
                        {
                            s_LastContent = content2;
                        }
                        else
                        {
                            addNew = true;
                            s_LastContent = content2;
                        }
                    }
                }
                else
                {
                    if (s_LastContent != null)
                    {
                        addNew = true;
                    }
                    s_LastContent = content2;
                }

                // An entry that repeats the previous id and content inside the same block is
                // skipped. It uses no sequence number and leaves s_LastTime alone, so the next
                // delta still counts from the last written entry.
                if (!addNew)
                {
                    return;
                }

                if (s_CurrTrackingInfo == null)
                {
                    if (s_CurrSendWidgetId == null)
                    {
                        // The header holds the encoded widget and, when there is context, '&' and
                        // the encoded context. Widget "I8" with context {"inbox"} gives
                        // "T;I8&inbox;".
                        s_CurrSendWidgetId = encodeNameString(s_CurrWidgetId);
                        if (s_CurrWidgetContext != null && s_CurrWidgetContext.Length > 0)
                        {
                            s_CurrSendWidgetId += '&';
                            s_CurrSendWidgetId += encodeContent(s_CurrWidgetContext);
                        }
                    }
                    s_CurrTrackingInfo = new StringBuffer(120);
                    s_CurrTrackingInfo.append("T;");
                    if (s_CurrWidgetId != null)
                    {
                        s_CurrTrackingInfo.append(s_CurrSendWidgetId);
                    }
                    s_CurrTrackingInfo.append(';');
                }
                else
                {
                    // Later entries in the same block are separated by commas.
                    s_CurrTrackingInfo.append(',');
                }
                ++s_CurrSequenceNumber;

                long currTime = javaNet.lang.System.currentTimeMillis();
                // The delta is in 10 ms units: 2,345 ms since the previous written entry gives
                // 234.
                long timeDelta = (currTime - s_LastTime) / 10;
                s_LastTime = currTime;

                // Each entry is "id&delta", followed by "&content" when present, for example
                // "P:0&234&inbox".
                s_CurrTrackingInfo.append(s_LastId);
                s_CurrTrackingInfo.append('&');
                s_CurrTrackingInfo.append(timeDelta);
                if (content2 != null)
                {
                    s_CurrTrackingInfo.append('&');
                    s_CurrTrackingInfo.append(content2);
                }
                s_WriteAll = false;
            }
        }


        //*********************************************************************
        // PAGE TRACKING
        //***
        public static void newPage(string propertyId, int pageId, string[] content)
        {
            // The page number is written in decimal, so page 0 becomes "0".
            newPage(propertyId, (string)javaNet.lang.String.valueOf(pageId), content);
        }

        public static void newPage(string propertyId, string pageId, string[] content)
        {
            newMetric(TYPE_PAGE, propertyId, pageId, content);
        }


        //*********************************************************************
        // FUNCTION TRACKING
        //***
        public static void newFunction(int propertyId, int functionId, string[] content)
        {
            // The int overload always prefixes the property with 'I', so it can only name internal
            // properties.
            newFunction(getInternalId(propertyId),
                        (string)javaNet.lang.String.valueOf(functionId), content);
        }

        public static void newFunction(string propertyId, string functionId,
                                       string[] content)
        {
            newMetric(TYPE_FUNCTION, propertyId, functionId, content);
        }


        //*********************************************************************
        // GENERAL ACTION TRACKING
        //***
        public static void newAction(int actionId, string[] content)
        {
            // With no property, the id is just the letter and the number: action 7 gives "A7".
            newMetric(TYPE_ACTION, null, (string)javaNet.lang.String.valueOf(actionId), content);
        }


        //*********************************************************************
        // ERROR HANDLING
        //***
        public static string getTrackingInfo()
        {
            // Builds a readable line about the last metric, with the shorthand expanded. Any
            // discard replaces the whole result with "DT: DISCARD".
            string msg = "DT: ";
            if (s_Discards > 0)
            {
                return (msg + "DISCARD");
            }

            if (s_CurrSendWidgetId != null)
            {
                msg += (s_CurrSendWidgetId + " - ");
            }
            else
            {
                msg += (s_CurrWidgetId + " - ");
            }
            // A ':' in the second position means the property was omitted as the current widget,
            // so the widget is put back: "P:0" in widget "I2" gives "DT: I2 - PI2:0". A '*' is
            // replaced by s_LastProperty, so "F*:3" becomes "FI9:3". Any other id, such as "A7",
            // is copied unchanged.
            if (s_LastId != null && s_LastId.Length > 1)
            {
                char c = s_LastId[1];
                if (c == ':')
                {
                    msg += s_LastId.Substring(0, 1) +
                            s_CurrWidgetId + s_LastId.Substring(1);
                }
                else if (c == '*')
                {
                    msg += s_LastId.Substring(0, 1) +
                            s_LastProperty + s_LastId.Substring(2);
                }
                else
                {
                    msg += s_LastId;
                }
            }
            if (s_LastContent != null)
            {
                msg += " - " + s_LastContent;
            }
            return msg;
        }


        //*********************************************************************
        // CONTENT ENCODING
        //***
        private static string encodeContent(string[] content)
        {
            // Both callers pass a non-empty array. Elements are encoded one by one and joined with
            // ':', so {"inbox", "42"} gives "inbox:42". A ':' inside an element is escaped, so the
            // separators stay unambiguous.
            if (content.Length > 1)
            {
                StringBuffer sb = new StringBuffer(content.Length * 16);
                for (int i = 0; i < content.Length; ++i)
                {
                    if (i > 0)
                    {
                        sb.append(':');
                    }
                    sb.append(encodeContentString(content[i]));
                }
                return sb.ToString();
            }
            else
            {
                return encodeContentString(content[0].ToString());
            }
        }


        //*********************************************************************
        // URLENCODE ENCODING ON SPECIAL CHARACTERS
        // NOTE: Caller ensures text is not null.
        //***
        private static string encodeNameString(string text)
        {
            // Escapes control characters and & : , ; =, the separators of the block format, as '%'
            // followed by what BrowserPanel.appendHexNum writes for the code. The copy is made
            // only at the first escaped character; otherwise the original string is returned, and
            // characters outside this set, including non-ASCII, are kept as they are.
            StringBuffer content = null;
            for (int i = text.Length, j = 0; j < i; ++j)
            {
                char c = text[j];
                if (c < 32 || c == '&' || c == ':' || c == ',' || c == ';' || c == '=')
                {
                    if (content == null)
                    {
                        content = new StringBuffer(i + 16);
                        content.append(text.Substring(0, j));
                    }
                    content.append('%');
                    BrowserPanel.appendHexNum(content, c);
                }
                else if (content != null)
                {
                    content.append(c);
                }
            }
            if (content != null)
            {
                return content.ToString();
            }
            return text;
        }

        private static string encodeContentString(string text)
        {
            // NOTE: Underscore is allowed as well since we use it commonly in
            //       the java code as a string based separator.
            // NOTE: The string may be a list of key:value pairs separated by
            //       semicolons and sets separated by commas.  We need to allow
            //       for at most one equal sign in a set for server parsing.
            // NOTE: Must cover %,&,;,+ for proper url-encoding server side decoding.
            if (text != null)
            {
                StringBuffer content = null;
                // Stays true until the first '=' is kept. In "a=b=c" the first '=' is copied and
                // the second is escaped.
                bool hasEqual = true;
                for (int i = text.Length, j = 0; j < i; ++j)
                {
                    char c = text[j];
                    // Characters above 127 are passed through unescaped; only ASCII outside
                    // letters, digits, '_' and the first '=' is escaped.
                    if (c <= 127)
                    {
                        if ((c >= 'a' && c <= 'z') ||
                                (c >= 'A' && c <= 'Z') ||
                                (c >= '0' && c <= '9') ||
                                (c == '_'))
                        {
                            if (content != null)
                            {
                                content.append(c);
                            }
                        }
                        else if (c == '=' && hasEqual)
                        {
                            hasEqual = false;
                            if (content != null)
                            {
                                content.append(c);
                            }
                        }
                        else
                        {
                            if (content == null)
                            {
                                content = new StringBuffer(i + 16);
                                // On the first escape, the unchanged prefix is copied in so the
                                // earlier characters are not lost.
                                content.append(text.Substring(0, j));
                            }
                            content.append('%');
                            BrowserPanel.appendHexNum(content, c);
                        }
                    }
                    else if (content != null)
                    {
                        content.append(c);
                    }
                }
                if (content != null)
                {
                    return content.ToString();
                }
                return text;
            }
            // A null element encodes as the empty string.
            return "";
        }


	/**
	 * Retrieves a ticket containing dynamic Data Tracking information as user data.
	 * @return a ticket with DT information as user data.
	 */
	public static Ticket getRequest(bool forceIncludeStats) {

		StringBuffer sb;
		lock(s_SyncObject) {
			// Returns null while a request is outstanding, or when all three stages are empty, so
			// callers must handle a null ticket.
			if (s_InSendRequest)
			{
				return null;
			}
			if (s_SendTrackingInfo == null &&
					(s_SavedTrackingInfo == null || s_SavedTrackingInfo.Length == 0) &&
                     s_CurrTrackingInfo == null)
			{
				return null;
			}

			// Set before the payload is built, so any other call returns null until ticketReturned
			// runs.
			s_InSendRequest = true;
			addCurrTrackingInfo();
			// With nothing in flight, the saved text becomes the send text along with its starting
			// number. After a failed send, the new saved text is appended to the old send text and
			// the old number is kept, so the retry carries both.
			if (s_SendTrackingInfo == null) {
				s_SendTrackingInfo = s_SavedTrackingInfo;
				s_SendSequenceNumber = s_SavedSequenceNumber;
			}
			else if (s_SavedTrackingInfo != null && s_SavedTrackingInfo.Length > 0) {
				s_SendTrackingInfo += '\n' + s_SavedTrackingInfo;
			}

			// Cleared to the empty string, not null, so tracking stays active. The next saved
			// stage starts at the current count.
			s_SavedTrackingInfo = "";
			s_SavedSequenceNumber = s_CurrSequenceNumber;

			long curTime = javaNet.lang.System.currentTimeMillis();
			long timeDelta = (curTime - s_LastTime) / 10;

			// Header line "H;sequence;delta", plus ";discards" when any were dropped, then the
			// tracking lines. Sequence 40, 1,500 ms since the last entry and 3 discards give
			// "H;40;150;3".
			sb = new StringBuffer();
			sb.append("H;");
			sb.append(s_SendSequenceNumber);
			sb.append(';');
			sb.append(timeDelta);
			if (s_Discards > 0)
			{
				sb.append(';');
				sb.append(s_Discards);
			}
			sb.append('\n');
			sb.append(s_SendTrackingInfo);

			// The stats line is "S;" followed by cache hit percent, access count, storage used and
			// available in KB, total memory × 100 / free memory, total memory in KB, KB in and out
			// since the last acknowledged report, an empty field, failures and requests.
			if (forceIncludeStats || curTime - s_LastSendStatTime > SEND_STAT_INTERVAL)
			{
				// Send device stats
				s_InSendStatusRequest = true;
				sb.append("\nS;");
				sb.append((int)(StorageManager.getCacheHitRatio() * 100));
				sb.append(';');
				sb.append(StorageManager.getCacheAccessCount());
				sb.append(';');
				sb.append(StorageManager.getStorageUsed() / 1024);
				sb.append(';');
				sb.append(StorageManager.getStorageAvailable() / 1024);
				sb.append(';');

				Runtime rt = Runtime.getRuntime();
				// Total 4,000,000 and free 1,000,000 give 400.
				long total = rt.totalMemory() * 100;
				long free = rt.freeMemory();
				sb.append((int)(total / free));
				sb.append(';');
				sb.append(rt.totalMemory() / 1024);
				sb.append(';');

                // The counters are only captured here. ticketReturned commits them on success, so
                // a failed send reports the same span again in a later stats line.
                s_tempInByteCount = YHttp.s_inByteCounter;
                sb.append((s_tempInByteCount - s_lastInByteCount) / 1024);
				sb.append(';');

                s_tempOutByteCount = YHttp.s_outByteCounter;
                sb.append((s_tempOutByteCount - s_lastOutByteCount) / 1024);
				sb.append(';');
				sb.append(';');

				sb.append(com.yahoo.go.net.YHttp.s_failureCount);
				sb.append(';');
				sb.append(com.yahoo.go.net.YHttp.s_requestCount);
				sb.append(';');
			}
		}

		// The ticket is built after the lock is released. ticketReturned on s_Listener decides
		// what happens to the send text.
		Ticket t = Ticket.getTicket(0, 0, s_Listener);
		t.userdata = Util.getUTF8Bytes(sb.ToString());
		return t;
	}

	/// <summary>
	/// The in-flight flag is cleared on every return. Only error code 0 drops the send text and,
	/// for a stats send, resets the timer, the YHttp and cache counters and the byte baselines. On
	/// failure, the text stays and is merged with newer data by the next getRequest.
	/// </summary>
	public virtual void ticketReturned(Ticket ticket, int errorCode, string errorMessage) {
            lock (s_SyncObject)
            {
                s_InSendRequest = false;
                if (errorCode == 0)
                {
                    if (s_InSendStatusRequest)
                    {
                        s_InSendStatusRequest = false;
                        s_LastSendStatTime = javaNet.lang.System.currentTimeMillis();
                        com.yahoo.go.net.YHttp.resetRequestCounters();
                        com.yahoo.go.util.StorageManager.resetCacheStats();
                        s_lastInByteCount = s_tempInByteCount;
                        s_lastOutByteCount = s_tempOutByteCount;
                    }
                    s_SendTrackingInfo = null;
                    s_SendSequenceNumber = -1;
                }
            }
	}

        /// <summary>
        /// Each table maps a thread name to {count, total duration}, for get, store and delete
        /// respectively.
        /// </summary>
        private static Hashtable getStats = new Hashtable();
        private static Hashtable storeStats = new Hashtable();
        private static Hashtable deleteStats = new Hashtable();

        /// <summary>
        /// Replaces all three tables, dropping data for every thread. reset drops only the calling
        /// thread's entries.
        /// </summary>
        public static void fullResetRmsStats()
        {
            lock (s_SyncObject)
            {
                getStats = new Hashtable();
                storeStats = new Hashtable();
                deleteStats = new Hashtable();
            }
        }

        /// <summary>
        /// The first record gives {1, duration}, and later ones add to it: durations 5 then 7 give
        /// {2, 12}. Entries are keyed by thread name, so threads with the same name share one
        /// entry.
        /// </summary>
        private static void storeRmsData(Hashtable stats, long duration)
        {
            lock (s_SyncObject)
            {
                object[] stat = (object[]) stats.get(SupportClass.ThreadClass.Current().Name);
                if (stat == null)
                {
                    stat = new object[] { new Long(1L), new Long(duration) };
                    stats.put(SupportClass.ThreadClass.Current().Name, stat);
                }
                else
                {
                    stat[0] = new Long(((Long) stat[0]).longValue() + 1);
                    stat[1] = new Long(((Long) stat[1]).longValue() + duration);
                }
            }
        }

        public static void recordRmsGetAccess(long duration)
        {
            storeRmsData(getStats, duration);
        }

        public static void recordRmsStoreAccess(long duration)
        {
            storeRmsData(storeStats, duration);
        }

        public static void recordRmsDeleteAccess(long duration)
        {
            storeRmsData(deleteStats, duration);
        }

        /// <summary>
        /// Always yields six comma-separated fields for the calling thread, in the order store
        /// count, store total, get count, get total, delete count, delete total. Missing groups
        /// leave their fields empty, so a thread with no records gets ",,,,,".
        /// </summary>
        public static string getRmsStats()
        {
            StringBuffer buf = new StringBuffer();

            object[] stat;

            lock (s_SyncObject)
            {
                stat = (object[]) storeStats.get(SupportClass.ThreadClass.Current().Name);
                if (stat != null)
                {
                    buf.append(stat[0]).append(",");
                    buf.append(stat[1]).append(",");
                }
                else
                {
                    buf.append(",,");
                }

                stat = (object[]) getStats.get(SupportClass.ThreadClass.Current().Name);
                if (stat != null)
                {
                    buf.append(stat[0]).append(",");
                    buf.append(stat[1]).append(",");
                }
                else
                {
                    buf.append(",,");
                }

                stat = (object[]) deleteStats.get(SupportClass.ThreadClass.Current().Name);
                if (stat != null)
                {
                    buf.append(stat[0]).append(",");
                    buf.append(stat[1]);
                }
                else
                {
                    buf.append(",");
                }
            }
            return (buf.ToString());
        }

        /// <summary>
        /// Removes only the calling thread's entries from the three tables.
        /// </summary>
        public static void reset()
        {
            lock (s_SyncObject)
            {
                getStats.remove(SupportClass.ThreadClass.Current().Name);
                storeStats.remove(SupportClass.ThreadClass.Current().Name);
                deleteStats.remove(SupportClass.ThreadClass.Current().Name);
            }
        }
    }
}
