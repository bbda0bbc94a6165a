/*
 * Keeps ads for a fixed list of panels, chooses which ad each panel shows, counts ad events, and
 * exchanges WBXML messages with the ad service. getRequiredServiceRequests decides which of three
 * jobs are due and creates a ticket for each: a batch fetch, an event report, and a URL
 * submission. addServiceRequest turns a ticket's jobID into a request payload, and
 * processServiceResponse sends the reply to the parser for that job. ticketReturned then clears
 * the job's pending marker so it can be scheduled again. The panel, landing-page, tracking and
 * submission tables are shared, guarded by lock(this), and persisted through StorageManager. The
 * last animation binary is kept in static fields.
 */
using System;
using javaNet.io;

using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;

using WbxmlSerializer = com.yahoo.go.j2me.wbxml.WbxmlSerializer;
using WbxmlParser = com.yahoo.go.j2me.wbxml.WbxmlParser;

using Integer = javaNet.lang.Integer;
using Boolean = javaNet.lang.Boolean;
using Long = javaNet.lang.Long;
using JavaSystem = javaNet.lang.System;

using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
    public partial class AdManager : AbstractManager, ITicketListener
    {
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        private static AdManager s_instance;
        /// <summary>
        /// Creates the single instance on first use, under a lock on the type, so concurrent first
        /// calls still produce only one instance.
        /// </summary>
        public static AdManager getInstance()
        {
            lock (typeof(AdManager))
            {
                if (s_instance == null) s_instance = new AdManager();
                return s_instance;
            }
        }

        /// <summary>
        /// Job ids. The same value is written to ticket.jobID and is then used to dispatch in
        /// addServiceRequest, processServiceResponse, getApiForServiceRequest and ticketReturned.
        /// </summary>
        private const int METHOD_GET_AD_BATCH_IF_NEEDED = 0;
        private const int METHOD_REPORT_AD_DATA = 1;
        private const int METHOD_SUBMIT_URLS = 2;
        private const int METHOD_GET_ANIM_AD = 3;

        /// <summary>
        /// Sent as the search text of every panel entry in a batch request.
        /// </summary>
        public const string AD_LOCATION_TOP = "WP";

        /// <summary>
        /// Length of each per-transaction count array, so trackAdEvent accepts only event codes
        /// from AD_EVENT_CODEPAGE_BASE to AD_EVENT_CODEPAGE_BASE + 5.
        /// </summary>
        public const int AD_EVENT_TYPES_NUM = 6;

        /// <summary>
        /// Storage keys for the persisted tables. Each table is rewritten in full with
        /// STORAGE_OPTION_OVERWRITE whenever it changes.
        /// </summary>
        protected internal const string RMS_AD_TRACKING = "ad.tracking";
        protected internal const string RMS_AD_DATA = "ad.data";
        protected internal const string RMS_AD_LANDING_PAGES = "ad.landingpages";
        protected internal const string RMS_AD_SUBMISSION_URLS = "ad.submissionurls";
        protected internal const string RMS_LAST_ANIMATED_AD_BINARY = "ad.animbinary";

        /// <summary>
        /// Slots of an ad record, an object[INDEX_AD_NUM] filled by processAdBatchResponse.
        /// INDEX_AD_PANEL_ID holds the panel's position in AD_PANEL_IDS as an Integer, not the
        /// panel id string, and INDEX_AD_EXPIRES holds a Long in milliseconds or null.
        /// </summary>
        public const int INDEX_AD_ID = 0;
        public const int INDEX_AD_IMPRESSION_STR = 1;
        public const int INDEX_AD_ALT_TEXT = 2;
        public const int INDEX_AD_IMAGE_URL = 3;
        public const int INDEX_AD_IMAGE_BINARY = 4;
        public const int INDEX_AD_IMAGE_XDIM = 5;
        public const int INDEX_AD_IMAGE_YDIM = 6;
        public const int INDEX_AD_EXPIRES = 7;
        public const int INDEX_AD_LANDING_PAGE_ID = 8;
        public const int INDEX_AD_DIRECT_URL = 9;
        public const int INDEX_AD_PANEL_ID = 10;
        public const int INDEX_AD_IMPRESSIONS = 11;
        public const int INDEX_AD_NUM = 12;

        /// <summary>
        /// Slots of a panel record. NEXT_FETCH_TIME is a Long in milliseconds, ROTATE_PERIOD is an
        /// Integer in seconds, and ROTATION_INDEX is an Integer position in the ad array.
        /// </summary>
        public const int INDEX_PANEL_AD_DATA_PANEL_ID = 0;
        public const int INDEX_PANEL_AD_DATA_AD_ARRAY = 1;
        public const int INDEX_PANEL_AD_DATA_NEXT_FETCH_TIME = 2;
        public const int INDEX_PANEL_AD_DATA_ROTATE_PERIOD = 3;
        public const int INDEX_PANEL_AD_DATA_ROTATION_INDEX = 4;
        public const int INDEX_PANEL_AD_DATA_NUM = 5;

        /// <summary>
        /// Slots of a landing-page record, stored in m_landingPages under its Integer landing page
        /// id.
        /// </summary>
        public const int INDEX_LANDING_PAGE_ID = 0;
        public const int INDEX_LANDING_PAGE_CONTENT = 1;
        public const int INDEX_LANDING_PAGE_ANIM_ALT_TEXT = 2;
        public const int INDEX_LANDING_PAGE_ANIM_URL = 3;
        public const int INDEX_LANDING_PAGE_NUM = 4;

        /// <summary>
        /// Slots of one queued URL submission, created by queueUrlForSubmission and consumed by
        /// buildSubmitUrlsPayload.
        /// </summary>
        public const int INDEX_SUBMIT_INFO_LANDING_PAGE_ID = 0;
        public const int INDEX_SUBMIT_INFO_URL = 1;
        public const int INDEX_SUBMIT_INFO_AD_ID = 2;
        public const int INDEX_SUBMIT_INFO_NUM = 3;

        /// <summary>
        /// Slots of the cached animation pair that processAnimAdBinaryReponse stores and
        /// getAdAnimBinary reads back.
        /// </summary>
        public const int INDEX_ANIM_AD_LPID = 0;
        public const int INDEX_ANIM_AD_BINARY = 1;
        public const int INDEX_ANIM_AD_NUM = 2;

        private const int DEBUG_FLAG_ADS = 524288;
        /// <summary>
        /// AD_EVENT_DISPLAYED equals AD_EVENT_CODEPAGE_BASE, so display counts always land at index
        /// 0 of a transaction's count array.
        /// </summary>
        private const int AD_EVENT_DISPLAYED = 3592;
        private const int AD_EVENT_CODEPAGE_BASE = 3592;
        // the ad events (CodepageDisplayAds.AV_DISPLAYADS_EVENT_*) under their callers' names
        public const int EVENT_TYPE_AD_CLICK = CodepageDisplayAds.AV_DISPLAYADS_EVENT_LANDING_PAGE_VIEW;
        public const int TI_ADEVT_CSP_SEMAIL = CodepageDisplayAds.AV_DISPLAYADS_EVENT_EMAIL_CLICK_THROUGH;
        public const int TI_ADEVT_CSP_SMS = CodepageDisplayAds.AV_DISPLAYADS_EVENT_SMS_CLICK_THROUGH;
        private const int ICON_MASK_DEFAULT_AND_FOCUSED = 32776;
        private const int CMD_SMALLAD_TAP = 65558;
        private const int TICKET_FLAG_QUEUED_USER_RUNNABLE = 0;
        /// <summary>
        /// Cleared from every ticket this class creates or queues, using flags &amp;=
        /// ~TICKET_FLAG_SYNCH.
        /// </summary>
        private const int TICKET_FLAG_SYNCH = 1024;
        private const int STORAGE_OPTION_OVERWRITE = 16;
        private const int RESULT_ERROR_NONE = 0;
        private const int RESULT_ERROR_CONNECT = 3;

        /// <summary>
        /// Event codes compared against the results of WbxmlParser.next and nextHandleErrors.
        /// </summary>
        private const int PARSER_END_DOCUMENT = 1;
        private const int PARSER_START_TAG = 2;
        private const int PARSER_END_TAG = 3;
        private const int PARSER_TEXT = 4;
        private const int PARSER_BINARY = 64;

        private const int TAG_UTIL_NOTIFICATION = 1;
        private const int ATTR_DATA = 7;

        /// <summary>
        /// WBXML tokens. Some names share a value, for example TAG_AD_ENTRY and TAG_AD,
        /// TAG_AD_ENTRIES and TAG_AD_TRACKING, TAG_AD_URL and TAG_AD_ANIM_ALT_TEXT, and ATTR_TYPE
        /// and ATTR_CODEPAGE. Changing one of them therefore changes what the others write or
        /// match.
        /// </summary>
        private const int TAG_QUERY = 17920;
        private const int ATTR_QUERY_ID = 3585;
        private const int ATTR_TIMESTAMP = 3589;
        private const int ATTR_TYPE = 3584;
        private const int ATTR_CODEPAGE = 3584;
        private const int TAG_UTIL_CODE = 17922;
        private const int TAG_UTIL_REQ = 17923;
        private const int QUERY_TYPE_AD_REQUEST = 3590;
        private const int QUERY_TYPE_UTIL_REQUEST = 3584;
        private const int COMMAND_AD_REPORT = 3591;
        private const int COMMAND_AD_SUBMIT_URL = 3598;

        private const int TAG_AD_INFO = 17927;
        private const int TAG_AD_INFO_DEV_WIDTH = 17928;
        private const int TAG_AD_INFO_DEV_HEIGHT = 17929;
        private const int TAG_AD_INFO_SUP_ANIM = 17950;
        private const int TAG_AD_ENTRIES = 17930;
        private const int TAG_AD_ENTRY = 17934;
        private const int TAG_AD_ENTRY_ID = 17931;
        private const int TAG_AD_PANEL_ID = 17948;
        private const int TAG_AD_SEARCH_TEXT = 17933;

        private const int TAG_AD_TRACKING = 17930;
        private const int TAG_AD_TRACKING_UNIT = 17943;
        private const int TAG_AD_TRACKING_CNTRTYPE_CODECOUNT = 17941;
        private const int TAG_AD_TRACKING_UNIT_CNTRDETAILS = 17942;
        private const int ATTR_AD_COUNT = 3591;

        private const int TAG_AD_RESPONSE = 17945;
        private const int ATTR_AD_RESPONSE_NUMADS = 3591;
        private const int ATTR_AD_RESPONSE_PANEL_ID = 3599;
        private const int ATTR_AD_RESPONSE_ROTATIONTIME = 3593;
        private const int ATTR_AD_RESPONSE_BATCHEXPIRE = 3594;
        private const int TAG_AD = 17934;
        private const int TAG_AD_IMAGE = 17939;
        private const int ATTR_AD_ALT_TEXT = 3595;
        private const int ATTR_AD_IMAGE_TARGET_X = 3598;
        private const int ATTR_AD_IMAGE_TARGET_Y = 3597;
        private const int TAG_AD_LANDING_PAGE = 17950;
        private const int ATTR_AD_LANDING_PAGE_LPID = 3585;
        private const int TAG_AD_ID = 17940;
        private const int TAG_AD_TRANSACTION_ID = 17935;
        private const int TAG_AD_IMPRESSIONS = 17932;
        private const int TAG_AD_LPID = 17949;
        private const int TAG_AD_URL = 17937;
        private const int TAG_AD_TIME = 17946;
        private const int TAG_AD_ANIM_ALT_TEXT = 17937;
        private const int TAG_UTIL_CODE_ACTION_RESULT = 10250;

        /// <summary>
        /// Tokens used only by buildGetAnimBinaryPayload. That request goes to APPTYPE_UTIL, as
        /// chosen in getApiForServiceRequest.
        /// </summary>
        private const int TAG_QUERY_REQUEST = 3840;
        private const int ATTR_VERSION = 773;
        private const int ATTR_ID = 769;
        private const int ATTR_SEVERITY = 768;
        private const int CONTENT_QUERY = 775;
        private const int TAG_AD_ANIM_GET = 3849;
        private const int TAG_AD_ANIM_GET_INFO = 3850;
        private const int ATTR_AD_ANIM_LPID = 769;
        private const int ATTR_AD_ANIM_ALT_TEXT = 780;

        /// <summary>
        /// A panel's index is its position in this array. m_panelAds has one slot per entry, and
        /// panel ids received from the server are mapped back with getAdPanelIndex.
        /// </summary>
        private static readonly string[] AD_PANEL_IDS = {
            "rallalin-frontpage", "rallalin-local",   "rallalin-weather",
            "rallalin-news",      "rallalin-sports",  "rallalin-finance",
            "rallalin-entertainment", "rallalin-mail"};

        /// <summary>
        /// 0xe08 is 3592, the same as AD_EVENT_CODEPAGE_BASE, so buildReportAdDataPayload reads
        /// index 0 of each count array as the code count.
        /// </summary>
        public static readonly int AD_EVENT_TYPE_CODEPAGE_START_INDEX = 0xe08;

        /* instance */

        private int m_requestId = 0;  // unique request Ids for ad requests

        /// <summary>
        /// FIFO of submitInfo entries, persisted after every change. buildSubmitUrlsPayload removes
        /// one entry from the head per request.
        /// </summary>
        private Vector m_pendingSubmissionUrls = null;
        private bool m_reportAdDataPending = false; // managed by getRequires/ticketReturned
        private bool m_urlSubmitPending = false; // managed by getRequires/ticketReturned
        /// <summary>
        /// Built once by getRequiredServiceRequests and returned unchanged by addServiceRequest.
        /// While it is non-null, no new batch is built. ticketReturned clears it.
        /// </summary>
        private byte[] m_pendingBatchAdsPayload = null; // managed by getRequires

        /// <summary>
        /// getAdItem sets this to true; getRequiredServiceRequests returns null while it is false.
        /// </summary>
        private bool m_checkIfSyncNeededOnNextRequest = true;

        /// <summary>
        /// One panel record per AD_PANEL_IDS entry. A slot stays null until a batch response for
        /// that panel arrives, and buildBatchAdsPayloadIfNeeded treats a null slot as due.
        /// </summary>
        private object[] m_panelAds;
        private Hashtable m_landingPages;
        /// <summary>
        /// Maps a transaction id string to a byte[AD_EVENT_TYPES_NUM] of event counts. It can be
        /// null after loading, so readers check for null first.
        /// </summary>
        private Hashtable m_trackingData;
        private bool m_lastGetAdItem = false;
        /// <summary>
        /// A single rotation clock and cached control shared by all panels. getAdItem reuses the
        /// cached control only when it belongs to the panel being asked for.
        /// </summary>
        private Component m_lastAdReturned;
        private long m_nextRotateTime;
        /// <summary>
        /// A weak reference can be dropped at any time, so getAdAnimBinary falls back to the stored
        /// cache copy under RMS_LAST_ANIMATED_AD_BINARY.
        /// </summary>
        private static RallaLinWeakReference m_adAnim = null;
        private static int m_adAnimLPId = -1;

        /// <summary>
        /// Loads each persisted table. Panels, landing pages and submissions are replaced by empty
        /// containers when nothing is stored, but tracking data may stay null.
        /// </summary>
        private AdManager()
            : base("displayads", "1.0.0")
        {
            DebugHelper.log(DEBUG_FLAG_ADS, "initializing admanager");
            bool debugClaid = false;

            if (!debugClaid)
            {
                m_trackingData = (Hashtable)StorageManager.getDataObject_NE(RMS_AD_TRACKING);
            }
            if (!debugClaid)
            {
                m_panelAds = (object[])StorageManager.getDataObject_NE(RMS_AD_DATA);
            }
            // The empty array is sized to AD_PANEL_IDS so that panel indexes line up with the ids.
            if (null == m_panelAds) m_panelAds = new object[AD_PANEL_IDS.Length];

            if (!debugClaid)
            {
                m_landingPages = (Hashtable)StorageManager.getDataObject_NE(RMS_AD_LANDING_PAGES);
            }
            if (null == m_landingPages) m_landingPages = new Hashtable();

            if (!debugClaid)
            {
                m_pendingSubmissionUrls = (Vector)StorageManager.getDataObject_NE(RMS_AD_SUBMISSION_URLS);
            }
            if (null == m_pendingSubmissionUrls) m_pendingSubmissionUrls = new Vector();

        }

        /// <summary>
        /// Counts an event of an ad for the next report: per transaction id (the ad's impression
        /// string) one count per event type, index = event code - AD_EVENT_CODEPAGE_BASE (0 =
        /// displayed). The table is kept in local storage.
        /// </summary>
        public virtual void trackAdEvent(object[] ad, int eventCode)
        {
            string transactionId = ad == null ? null : (string)ad[INDEX_AD_IMPRESSION_STR];
            int index = eventCode - AD_EVENT_CODEPAGE_BASE;
            // Codes outside the range are ignored. For example, 3592 maps to index 0 and 3597 to
            // index 5, while 3598 gives index 6 and is dropped, as is any ad without a transaction
            // id.
            if (transactionId == null || index < 0 || index >= AD_EVENT_TYPES_NUM)
            {
                return;
            }
            lock (this)
            {
                if (null == m_trackingData) m_trackingData = new Hashtable();
                byte[] counts = (byte[])m_trackingData.get(transactionId);
                if (null == counts)
                {
                    counts = new byte[AD_EVENT_TYPES_NUM];
                    m_trackingData.put(transactionId, counts);
                }
                // Each count stops at 127; further events of that type are not counted until the
                // table is reset by a report.
                if (counts[index] < 127) counts[index]++;
                // The whole table is rewritten to storage on every counted event.
                StorageManager.storeDataObject_NE(RMS_AD_TRACKING, m_trackingData, STORAGE_OPTION_OVERWRITE);
            }
        }

        /// <summary>
        /// Returns an IconControl for the panel's current ad, rotating to the next unexpired ad
        /// once the rotation period has passed. Returns null for an unknown panel, when every ad is
        /// expired, when the ad has no image data, or on any exception.
        /// </summary>
        public virtual Component getAdItem(string widgetId)
        {
            lock (this)
            {
                try
                {
                    // Any request for an ad lets the next getRequiredServiceRequests call check
                    // for due fetches, reports and submissions.
                    m_checkIfSyncNeededOnNextRequest = true;
                    object[] adPanelData = getAdDataForPanel(widgetId);

                    if (null == adPanelData) return null;
                    long curTime = JavaSystem.currentTimeMillis();
                    // The first call starts the rotation clock. For example, a period of 30 gives
                    // now + 30000 ms.
                    if (m_nextRotateTime == 0)
                    {
                        m_nextRotateTime = curTime + ((Integer)adPanelData[INDEX_PANEL_AD_DATA_ROTATE_PERIOD]).intValue() * 1000;
                    }
                    // Until the rotation time is reached, the cached control is returned again for
                    // the same panel. This reuse does not count another display.
                    if (null != m_lastAdReturned &&
                        curTime < m_nextRotateTime &&
                        ((Integer)((object[])m_lastAdReturned.m_UserData)[INDEX_AD_PANEL_ID]).intValue() == getAdPanelIndex(widgetId))
                    {
                        return m_lastAdReturned;
                    }
                    int index = ((Integer)adPanelData[INDEX_PANEL_AD_DATA_ROTATION_INDEX]).intValue();
                    object[] chosenAd = null;

                    int totalIterations = 0;
                    object[] adArray = (object[])adPanelData[INDEX_PANEL_AD_DATA_AD_ARRAY];
                    bool tryAgain = false;
                    // Trace with rotation index 1, three ads and the rotation time already passed.
                    // The first pass moves the index to 2 and sets tryAgain; the next pass picks
                    // ads[2]. If that ad is expired, the index moves on to 0, and so on, until all
                    // three have been tried and null is returned. Before the rotation time, the
                    // same index is checked again on each pass, so an expired current ad ends in
                    // null after adArray.Length passes.
                    while (true)
                    {
                        if (!(curTime < m_nextRotateTime) && !tryAgain)
                        { // must rotate
                            index++;
                            if (index >= adArray.Length) index = 0;
                            tryAgain = true;
                            continue;
                        }
                        else
                        {
                            chosenAd = (object[])((object[])adPanelData[INDEX_PANEL_AD_DATA_AD_ARRAY])[index];
                        }
                        tryAgain = false;
                        totalIterations++;
                        if (adExpired(chosenAd, curTime))
                        {
                            if (totalIterations == adArray.Length) return null;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // When the index moved, the clock restarts and the new index is written into
                    // the in-memory panel record. The record is not persisted here.
                    if (adPanelData[INDEX_PANEL_AD_DATA_ROTATION_INDEX] != null && ((Integer)adPanelData[INDEX_PANEL_AD_DATA_ROTATION_INDEX]).intValue() != index)
                    {
                        m_nextRotateTime = curTime + ((Integer)adPanelData[INDEX_PANEL_AD_DATA_ROTATE_PERIOD]).intValue() * 1000;
                        adPanelData[INDEX_PANEL_AD_DATA_ROTATION_INDEX] = new Integer(index);
                    }
                    // The display is counted before the image fields are checked. An ad that then
                    // has no image URL or dimensions is counted but returns null.
                    trackAdEvent(chosenAd, AD_EVENT_DISPLAYED);

                    if (null != chosenAd[INDEX_AD_IMAGE_URL] &&
                        null != chosenAd[INDEX_AD_IMAGE_XDIM] &&
                        null != chosenAd[INDEX_AD_IMAGE_YDIM])
                    {

                        // The alt text is shown when the image is not available. m_UserData
                        // carries the ad record, which the panel check above and the tap command
                        // read back.
                        ImageHolder curImageHolder =  IconManager.getImageHolder(
                            (string)chosenAd[INDEX_AD_IMAGE_URL],
                            ((Integer)chosenAd[INDEX_AD_IMAGE_XDIM]).intValue(), ((Integer)chosenAd[INDEX_AD_IMAGE_YDIM]).intValue());

                        curImageHolder.setNotAvailableTypeAltText((string)chosenAd[INDEX_AD_ALT_TEXT]);
                        IconControl ic = new IconControl(curImageHolder, ICON_MASK_DEFAULT_AND_FOCUSED);
                        ic.m_UserData = chosenAd;

                        ic.setNextChildReceivesDefaultFocus(true);
                        ic.setCommands(new Command[] { PanelController.id2cmd(CMD_SMALLAD_TAP) });
                        m_lastAdReturned = ic;
                        return ic;
                    }

                }
                catch (Exception e)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the element Vector that parseLandingPage built for this landing page id, or null
        /// when the id is not in the table.
        /// </summary>
        public virtual Vector getLandingPageContent(Integer id)
        {
            object[] curLandingPage = (object[])m_landingPages.get(id);
            if (null == curLandingPage) return null;
            return (Vector)curLandingPage[INDEX_LANDING_PAGE_CONTENT];
        }

        /// <summary>
        /// Looks for the binary in three places in order: the in-memory weak reference when its
        /// landing page id matches the ad's, then the stored cache pair, and otherwise queues
        /// METHOD_GET_ANIM_AD with the ad as its parameter and returns null. The queued ticket is
        /// returned by processAnimAdBinaryReponse once the binary arrives.
        /// </summary>
        public virtual byte[] getAdAnimBinary(Ticket ticket, object[] ad)
        {
            lock (this)
            {
                byte[] binary = null;
                if (null != m_adAnim && m_adAnimLPId == ((Integer)ad[INDEX_AD_LANDING_PAGE_ID]).intValue())
                {
                    // back in memory
                    binary = (byte[])m_adAnim.get();
                }
                if (null == binary)
                {
                    // look at last anim ad cached in RMS
                    object[] lastCachedBinary = (object[])StorageManager.getCacheObject_NE(RMS_LAST_ANIMATED_AD_BINARY);
                    if (null != lastCachedBinary &&
                        ((Integer)lastCachedBinary[INDEX_ANIM_AD_LPID]).Equals((Integer)ad[INDEX_AD_LANDING_PAGE_ID]))
                    {
                        binary = (byte[])lastCachedBinary[INDEX_ANIM_AD_BINARY];
                    }
                }
                if (null != binary)
                {
                    return binary;
                }
                else
                {
                    ticket.jobID = METHOD_GET_ANIM_AD;
                    ticket.flags &= ~TICKET_FLAG_SYNCH;
                    addJobToQueue(ticket, this, METHOD_GET_ANIM_AD, ad);
                    return null;
                }
            }
        }

        /// <summary>
        /// Expects a landing page to exist for the ad's landing page id; returns that page's
        /// animation alt text.
        /// </summary>
        public virtual string getAnimLoadingText(object[] ad)
        {
            object[] curLandingPage = (object[])m_landingPages.get(ad[INDEX_AD_LANDING_PAGE_ID]);
            return (string)curLandingPage[INDEX_LANDING_PAGE_ANIM_ALT_TEXT];
        }

        /// <summary>
        /// Queues the URL with the ad's landing page id and ad id, and persists the queue. Any
        /// exception is swallowed, so the call never reports failure.
        /// </summary>
        public virtual void queueUrlForSubmission(string url, object[] adData)
        {
            try
            {
                object[] submitInfo = new object[INDEX_SUBMIT_INFO_NUM];
                submitInfo[INDEX_SUBMIT_INFO_LANDING_PAGE_ID] = adData[INDEX_AD_LANDING_PAGE_ID];
                submitInfo[INDEX_SUBMIT_INFO_URL] = url;
                submitInfo[INDEX_SUBMIT_INFO_AD_ID] = adData[INDEX_AD_ID];

                m_pendingSubmissionUrls.addElement(submitInfo);
                StorageManager.storeDataObject_NE(RMS_AD_SUBMISSION_URLS, m_pendingSubmissionUrls, STORAGE_OPTION_OVERWRITE);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Linear search of AD_PANEL_IDS; returns -1 for an unknown or null widget id.
        /// </summary>
        private int getAdPanelIndex(string widgetId)
        {
            for (int i = 0; i < m_panelAds.Length; i++)
            {
                if (AD_PANEL_IDS[i].Equals(widgetId))
                {
                    return i;
                }
            }
            return -1;
        }

        private object[] getAdDataForPanel(string widgetId)
        {
            int pind = getAdPanelIndex(widgetId);
            if (pind < 0) return null;
            return (object[])m_panelAds[pind];
        }

        /// <summary>
        /// An ad with no expiry never expires. Otherwise it is expired at or after the expiry time
        /// in milliseconds: an expiry of 1000 checked at time 1000 counts as expired.
        /// </summary>
        private bool adExpired(object[] ad, long currentTime)
        {
            if (ad[INDEX_AD_EXPIRES] == null) return false;
            return (((Long)ad[INDEX_AD_EXPIRES]).longValue() <= currentTime);
        }


        /// <summary>
        /// First gathers the landing page ids used by any ad in any panel, then removes every
        /// stored page whose id is not among them. Keys are collected before removal so the table
        /// is not changed while its elements are being enumerated. The table is persisted even if
        /// nothing was removed.
        /// </summary>
        public virtual void deleteUnusedLandingPagesAndStoreAllToRMS() {
            if (null == m_landingPages) return;
            Hashtable inUseLandingPages = new Hashtable();
            int i;
            for (i = 0; i < m_panelAds.Length; i++)
            {
                if (m_panelAds[i] != null)
                {
                    object[] curAdArray = (object[])((object[])m_panelAds[i])[INDEX_PANEL_AD_DATA_AD_ARRAY];
                    foreach (object[] curAd in curAdArray)
                    {
                        inUseLandingPages.put((Integer)curAd[INDEX_AD_LANDING_PAGE_ID], Boolean.TRUE);
                    }
                }
            }
            Vector keysToDelete = new Vector(4);
            Enumeration landingPageEnum = m_landingPages.elements();
            while (landingPageEnum.hasMoreElements())
            {
                object[] cur = (object[])landingPageEnum.nextElement();
                if (null != cur)
                {
                    bool inUse = (null != inUseLandingPages.get(cur[INDEX_LANDING_PAGE_ID]));

                    if (!inUse)
                    {
                        keysToDelete.addElement(cur[INDEX_LANDING_PAGE_ID]);
                    }
                }
            }

            landingPageEnum = keysToDelete.elements();
            while (landingPageEnum.hasMoreElements())
            {
                object cur = landingPageEnum.nextElement();
                m_landingPages.remove(cur);
            }
            StorageManager.storeDataObject_NE(RMS_AD_LANDING_PAGES, m_landingPages, STORAGE_OPTION_OVERWRITE);
        }

        public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
        {
        }

        /// <summary>
        /// The response stream is closed in finally, and parse errors are swallowed; a failed ad batch
        /// still returns its ticket.
        /// </summary>
        public override void processServiceResponse(Ticket job, string version, InputStream response)
        {
            lock (this)
            {
                try
                {
                    // Sends the response to the parser for the ticket's job. Both report and
                    // submit replies go to processGenericResponse.
                    switch (job.jobID)
                    {
                        case METHOD_GET_AD_BATCH_IF_NEEDED:
                            processAdBatchResponse(job, response);
                            break;
                        case METHOD_REPORT_AD_DATA:
                            processGenericResponse(job, response);
                            break;
                        case METHOD_SUBMIT_URLS:
                            processGenericResponse(job, response);
                            break;
                        case METHOD_GET_ANIM_AD:
                            processAnimAdBinaryReponse(job, response);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Only the batch job returns its ticket on failure. This lets ticketReturned
                    // clear m_pendingBatchAdsPayload so that a later call can build a new batch.
                    if (job.jobID == METHOD_GET_AD_BATCH_IF_NEEDED)
                    {
                        returnTicket(job, RESULT_ERROR_CONNECT, null);
                    }
                }
                finally
                {
                    if (null != response) response.close();
                }
            }
        }
        /////////////////////////////////////////////////////////////////////
        ////////////  GENERIC
        /////////////////////////////////////////////////////////////////////

        public virtual bool processGenericResponse(Ticket job, InputStream response)
        {
            // Clears m_reportAdDataPending for every job routed here, including URL submissions.
            // It then reads to the end of the document, passing the data attribute of each
            // notification tag to processNotificationData. A null response returns the ticket with
            // RESULT_ERROR_CONNECT.
            m_reportAdDataPending = false;
            if (job == null) return false;
            if (null == response)
            {
                returnTicket(job, RESULT_ERROR_CONNECT, null);
                return false;
            }

            WbxmlParser parser = new WbxmlParser();
            parser.setInput(response, "UTF-8");
            int eventType;
            int name = -1;
            do
            {
                eventType = parser.next();
                if (eventType == PARSER_START_TAG)
                {
                    name = parser.getName();
                    switch (name)
                    {
                        case TAG_UTIL_NOTIFICATION:
                            processNotificationData(parser.findAttributeValueString(ATTR_DATA));
                            break;
                    }
                }
            } while (eventType != PARSER_END_DOCUMENT);
            response.close();
            returnTicket(job, RESULT_ERROR_NONE, null);
            return true;
        }

        /////////////////////////////////////////////////////////////////////
        ////////////  AD FETCH
        /////////////////////////////////////////////////////////////////////

        public virtual void processAdBatchResponse(Ticket job, InputStream response)
        {
            // Streaming parse. A response tag selects or creates a panel record and resets its ad
            // array, and an ad tag starts a new ad record. Text events fill the ad slot that
            // belongs to the most recently seen tag name, and an ad end tag stores the ad in the
            // next array slot. When the document ends, the ads are persisted, unused landing pages
            // are pruned, and the ticket returns with RESULT_ERROR_NONE.
            object[] curAd = null;
            int curAdIndexInPanel = 0;
            object[] curAdPanel = null;

            WbxmlParser parser = new WbxmlParser();
            parser.setInput(response, "UTF-8");
            int eventType;
            int name = -1;
            do
            {
                eventType = nextHandleErrors(parser);
                if (eventType == PARSER_START_TAG)
                {
                    name = parser.getName();
                    switch (name)
                    {
                        case TAG_AD_RESPONSE:
                        {
                            String adCountStr = parser.findAttributeValueString(ATTR_AD_RESPONSE_NUMADS);
                            // For example, a count of 3 gives a three-slot ad array, and a batch
                            // expiry of 600 sets the next fetch time to now + 600000 ms.
                            int adCount = Integer.parseInt(adCountStr);

                            String panelid = parser.findAttributeValueString(ATTR_AD_RESPONSE_PANEL_ID);
                            curAdPanel = getAdDataForPanel(panelid);
                            if (null == curAdPanel)
                            {
                                curAdPanel = new object[INDEX_PANEL_AD_DATA_NUM];
                                // An unknown panel id gives index -1 here. The resulting exception
                                // reaches processServiceResponse, which returns the batch ticket
                                // with RESULT_ERROR_CONNECT.
                                m_panelAds[getAdPanelIndex(panelid)] = curAdPanel;
                            }
                            // The panel's previous ads are replaced by a fresh array, and rotation
                            // restarts at the first ad.
                            curAdPanel[INDEX_PANEL_AD_DATA_ROTATION_INDEX] = new Integer(0);
                            curAdPanel[INDEX_PANEL_AD_DATA_AD_ARRAY] = new object[adCount];
                            curAdPanel[INDEX_PANEL_AD_DATA_PANEL_ID] = panelid;
                            String rotateTimeStr = parser.findAttributeValueString(ATTR_AD_RESPONSE_ROTATIONTIME);
                            int rotateTime = Integer.parseInt(rotateTimeStr);
                            curAdPanel[INDEX_PANEL_AD_DATA_ROTATE_PERIOD] = new Integer(rotateTime);
                            String batchExpirationStr = parser.findAttributeValueString(ATTR_AD_RESPONSE_BATCHEXPIRE);
                            int batchExpiration = Integer.parseInt(batchExpirationStr);
                            curAdPanel[INDEX_PANEL_AD_DATA_NEXT_FETCH_TIME] = new Long(
                                JavaSystem.currentTimeMillis() + batchExpiration * 1000L);
                            break;
                        }
                        case TAG_AD:
                        {
                            curAd = new object[INDEX_AD_NUM];
                            curAd[INDEX_AD_PANEL_ID] = new Integer(getAdPanelIndex((string)curAdPanel[INDEX_PANEL_AD_DATA_PANEL_ID]));
                            break;
                        }
                        case TAG_AD_LANDING_PAGE:
                        {
                            // parseLandingPage consumes events up to the landing page's end tag,
                            // so this loop continues after the page. The page is stored under its
                            // id, replacing any earlier copy.
                            Integer lpid = (Integer.valueOf(parser.findAttributeValueString(ATTR_AD_LANDING_PAGE_LPID)));
                            object[] landingPage = parseLandingPage(parser);
                            m_landingPages.put(lpid, landingPage);
                            DebugHelper.log(DEBUG_FLAG_ADS, "received landing page id=" + lpid);
                            break;
                        }
                        case TAG_AD_IMAGE:
                        {
                            curAd[INDEX_AD_ALT_TEXT] = parser.findAttributeValueString(ATTR_AD_ALT_TEXT);
                            curAd[INDEX_AD_IMAGE_XDIM] = Integer.valueOf(parser.findAttributeValueString(ATTR_AD_IMAGE_TARGET_X));
                            curAd[INDEX_AD_IMAGE_YDIM] = Integer.valueOf(parser.findAttributeValueString(ATTR_AD_IMAGE_TARGET_Y));
                            break;
                        }
                    }
                }
                else if (eventType == PARSER_TEXT)
                {
                    string content = parser.getText();
                    // name holds the last start or end tag seen, so text is assigned by the tag it
                    // follows.
                    switch (name)
                    {
                        case TAG_AD_ID:
                        {
                            curAd[INDEX_AD_ID] = content;
                            break;
                        }
                        case TAG_AD_TRANSACTION_ID:
                        {
                            curAd[INDEX_AD_IMPRESSION_STR] = content;
                            break;
                        }
                        case TAG_AD_IMPRESSIONS:
                        {
                            curAd[INDEX_AD_IMPRESSIONS] = Integer.valueOf(content);
                            break;
                        }
                        case TAG_AD_LPID:
                        {
                            curAd[INDEX_AD_LANDING_PAGE_ID] = Integer.valueOf(content);
                            break;
                        }
                        case TAG_AD_URL:
                        {
                            curAd[INDEX_AD_DIRECT_URL] = content;
                            break;
                        }
                        case TAG_AD_IMAGE:
                        {
                            curAd[INDEX_AD_IMAGE_URL] = content;
                            break;
                        }
                        case TAG_AD_TIME:
                        {
                            curAd[INDEX_AD_EXPIRES] = new Long(Long.parseLong(content));
                            break;
                        }
                    }
                }
                else if (PARSER_BINARY == eventType)
                {
                    // A binary event becomes the current ad's image bytes.
                    curAd[INDEX_AD_IMAGE_BINARY] = parser.getBytes();
                }
                else if (PARSER_END_TAG == eventType)
                {
                    name = parser.getName();
                    switch (name)
                    {
                        case TAG_AD:
                            ((object[])curAdPanel[INDEX_PANEL_AD_DATA_AD_ARRAY])[curAdIndexInPanel++] = curAd;
                            break;
                        case TAG_AD_RESPONSE:
                            // Resets the slot counter so that the next panel's ads start at index
                            // 0.
                            curAdIndexInPanel = 0;
                            break;
                    }
                }
            } while (eventType != PARSER_END_DOCUMENT);
            StorageManager.storeDataObject_NE(RMS_AD_DATA, m_panelAds, STORAGE_OPTION_OVERWRITE);
            deleteUnusedLandingPagesAndStoreAllToRMS();
            returnTicket(job, RESULT_ERROR_NONE, null);
        }

        /// <summary>
        /// Called right after a landing-page start tag and reads up to that tag's end. An
        /// action-result tag hands the parser to SearchManager2.parseElements, which fills the
        /// content Vector. The anim alt-text tag supplies the alt text, and any text event
        /// overwrites the animation URL, so the last text seen wins.
        /// </summary>
        public virtual object[] parseLandingPage(WbxmlParser parser)
        {
            object[] returnValue = new object[INDEX_LANDING_PAGE_NUM];
            Integer lpid = Integer.valueOf(parser.findAttributeValueString(ATTR_AD_LANDING_PAGE_LPID));
            int name = -1;
            do
            {
                int eventType = nextHandleErrors(parser);
                if (eventType == PARSER_START_TAG)
                {
                    name = parser.getName();
                    if (name == TAG_UTIL_CODE_ACTION_RESULT) {
                        Vector content = new Vector(10, 10);
                        SearchManager2.getInstance(true).parseElements(parser, content);
                        content.trimToSize();
                        returnValue[INDEX_LANDING_PAGE_CONTENT] = content;
                    } else if (name == TAG_AD_ANIM_ALT_TEXT) {
                        returnValue[INDEX_LANDING_PAGE_ANIM_ALT_TEXT] = parser.findAttributeValueString(ATTR_AD_ALT_TEXT);
                    }
                }
                else if (eventType == PARSER_TEXT)
                {
                    returnValue[INDEX_LANDING_PAGE_ANIM_URL] = parser.getText();
                }
                else if (eventType == PARSER_END_TAG)
                {
                    if (parser.getName() == TAG_AD_LANDING_PAGE)
                    {
                        break;
                    }
                }
            } while (true);

            returnValue[INDEX_LANDING_PAGE_ID] = lpid;
            return returnValue;
        }

        ////////////////////////////////////////////////////////////////////////
        ////////////  AD LANDING PAGE ANIMATED AD GETS
        ////////////////////////////////////////////////////////////////////////
        public virtual void processAnimAdBinaryReponse(Ticket job, InputStream response)
        {
            // Waits two seconds while holding the lock, ignoring interruption, before parsing. The
            // landing page id comes from the info tag's attribute and the binary from the last
            // binary event. If no info tag arrives, the id stays -1.
            lock (this) {
            try
            {
                WMUtils.Sleep(2000);
            }
            catch (System.Threading.ThreadInterruptedException ex)
            {
            }
            WbxmlParser parser = new WbxmlParser();
            parser.setInput(response, "UTF-8");
            int eventType;
            int name = -1;
            int returnLpId = -1;
            byte[] binary = null;
            do
            {
                eventType = nextHandleErrors(parser);
                if (eventType == PARSER_START_TAG)
                {
                    name = parser.getName();
                    switch (name)
                    {
                        case TAG_AD_ANIM_GET_INFO:
                        {
                            returnLpId = Integer.parseInt(parser.findAttributeValueString(ATTR_AD_ANIM_LPID));
                            DebugHelper.log(DEBUG_FLAG_ADS, "recieving ad anim binary for lpid "+returnLpId+"...");
                            break;
                        }
                    }
                }
                else if (PARSER_BINARY == eventType)
                {
                    name = parser.getName();
                    binary = parser.getBytes();
                }
            } while (eventType != PARSER_END_DOCUMENT);
            // The binary is kept in memory weakly and also stored as a cache pair, so
            // getAdAnimBinary can find it after the weak reference is cleared.
            m_adAnim = new RallaLinWeakReference(binary);
            m_adAnimLPId = returnLpId;

            object[] cachedAdAnimBinary = new object[2];
            cachedAdAnimBinary[INDEX_ANIM_AD_LPID] = new Integer(returnLpId);
            cachedAdAnimBinary[INDEX_ANIM_AD_BINARY] = binary;

            StorageManager.storeCacheObject_NE(RMS_LAST_ANIMATED_AD_BINARY, cachedAdAnimBinary, 0);

            returnTicket(job, RESULT_ERROR_NONE, null);
        }
        }
        

        /// <summary>
        /// Returns null when no landing page is known for the ad. Otherwise it writes a query with
        /// the landing page id and the page's animation URL, sent in the ATTR_AD_ANIM_ALT_TEXT
        /// attribute. id is incremented for each query written.
        /// </summary>
        private byte[] buildGetAnimBinaryPayload(object[] ad)
        {
            lock (this)
            {
                object[] curLandingPage = (object[])m_landingPages.get(ad[INDEX_AD_LANDING_PAGE_ID]);
                if (null == curLandingPage) return null;

                int targetLpId = ((Integer)ad[INDEX_AD_LANDING_PAGE_ID]).intValue();
                string detail = (string)curLandingPage[INDEX_LANDING_PAGE_ANIM_URL];

                ByteArrayOutputStream bout = null;
                WbxmlSerializer serializer = null;
                bout = new ByteArrayOutputStream(1024);
                serializer = new WbxmlSerializer();
                serializer.setOutput(bout, "UTF-8");
                serializer.startDocument("UTF-8", null);
                serializer.startTag(TAG_QUERY_REQUEST);
                serializer.attribute(ATTR_VERSION, "0");
                serializer.attribute(ATTR_ID, ""+id++);
                serializer.attribute(ATTR_SEVERITY, CONTENT_QUERY);
                {
                    serializer.startTag(TAG_AD_ANIM_GET);
                    serializer.startTag(TAG_AD_ANIM_GET_INFO);
                    serializer.attribute(ATTR_AD_ANIM_LPID, ""+targetLpId);
                    serializer.attribute(ATTR_AD_ANIM_ALT_TEXT, detail);
                    serializer.endTag();
                    serializer.endTag();
                }
                serializer.endTag();
                serializer.endDocument();
                serializer.flush();
                return bout.toByteArray();
            }
        }


        /////////////////////////////////////////////////
        ////////  TICKET HANDLING
        /////////////////////////////////////////////////

        public override byte[] addServiceRequest(Ticket job)
        {
            // The batch job returns the payload stored by getRequiredServiceRequests. The report
            // and submit jobs build their payload now, and the submit job falls through to the
            // animation payload built from job.jobParams when it gets nothing. Any other job gets
            // null.
            lock (this)
            {
                switch (job.jobID)
                {
                case METHOD_GET_AD_BATCH_IF_NEEDED:
                    if (null != m_pendingBatchAdsPayload)
                    {
                        return m_pendingBatchAdsPayload;
                    }
                    break;
                case METHOD_REPORT_AD_DATA:
                        byte[] adDataPayload = buildReportAdDataPayload();
                        if (null != adDataPayload) {
                            return adDataPayload;
                        }
                        break;
                    case METHOD_SUBMIT_URLS:
                        byte[] urlSubmitPayload = buildSubmitUrlsPayload();
                        if (null != urlSubmitPayload) 
                        {
                            return urlSubmitPayload;
                        }
                        // fallthrough otherwise to buildGetAnimBinaryPayload;
                        goto case METHOD_GET_ANIM_AD;
                    case METHOD_GET_ANIM_AD:
                        return buildGetAnimBinaryPayload(job.jobParams);
                }
                return null;
            }
        }


        /// <summary>
        /// Only the animation request goes to APPTYPE_UTIL; every other job uses the base API.
        /// </summary>
        public override string getApiForServiceRequest(Ticket job)
        {
            switch (job.jobID)
            {
                case METHOD_GET_ANIM_AD:
                    return APPTYPE_UTIL;
                default:
                    return base.getApiForServiceRequest(job);
            }
        }

        /////////////////////////////////////////////////////////////////////
        ////////////  QUERY STRING BUILDING
        /////////////////////////////////////////////////////////////////////

        private byte[] buildBatchAdsPayloadIfNeeded()
        {
            // Adds one entry for each panel that has no data or whose next fetch time has passed.
            // The header and device info are written lazily at the first such entry, so null is
            // returned when no panel is due. Each entry gets a new m_requestId.
            lock (this)
            {
                ByteArrayOutputStream bout = null;
                WbxmlSerializer serializer = null;
                for (int i = 0; i < m_panelAds.Length; i++)
                {
                    object[] curPanelAds = (object[])m_panelAds[i];
                    string panelId = AD_PANEL_IDS[i];
                    if (null == curPanelAds || 
                        ((Long)curPanelAds[INDEX_PANEL_AD_DATA_NEXT_FETCH_TIME]).longValue() < JavaSystem.currentTimeMillis())
                    {
                        if (null == bout)
                        {
                            bout = new ByteArrayOutputStream(1024);
                            serializer = new WbxmlSerializer();
                            serializer.setOutput(bout, "UTF-8");
                            serializer.startDocument("UTF-8", null);
                            startQuery(QUERY_TYPE_AD_REQUEST, serializer);
                            serializer.startTag(TAG_AD_INFO);
                            int pw = ResolutionSkinData.Display_Width;
                            int ph = ResolutionSkinData.getDisplayHeight(true);
                            // On devices that support both orientations, both sides are set to the
                            // smaller one: 240x320 is sent as 240x240.
                            if (PhoneConstants.SupportsPortraitAndLandscape)
                            {
                                if (pw > ph)
                                {
                                    pw = ph;
                                }
                                else
                                {
                                    ph = pw;
                                }
                            }
                            serializer.stringTag(TAG_AD_INFO_DEV_WIDTH, Integer.ToString(pw));
                            serializer.stringTag(TAG_AD_INFO_DEV_HEIGHT, Integer.ToString(ph));
                            serializer.stringTag(TAG_AD_INFO_SUP_ANIM, "true");

                            serializer.endTag();
                            serializer.startTag(TAG_AD_ENTRIES);

                        }
                        serializer.startTag(TAG_AD_ENTRY);
                        serializer.stringTag(TAG_AD_ENTRY_ID, Integer.ToString(m_requestId++));
                        serializer.stringTag(TAG_AD_PANEL_ID, panelId);
                        serializer.stringTag(TAG_AD_SEARCH_TEXT, AD_LOCATION_TOP);
                        serializer.endTag();
                    }
                }
                if (null != bout)
                {
                    // Closes the entries tag and then the query tag; the device-info tag was
                    // already closed above.
                    serializer.endTag();
                    serializer.endTag();
                    serializer.endDocument();
                    serializer.flush();
                    return bout.toByteArray();
                }
                return null; // no payload built, because we don't need anything
            }
        }

        private byte[] buildReportAdDataPayload()
        {
            lock (this)
            {
                // The current table is swapped for an empty one and its stored copy is deleted
                // before the payload is written. Events tracked from now on start a new table, and
                // the swapped-out counts exist only in this payload.
                Hashtable curAdTracking = m_trackingData;
                m_trackingData = new Hashtable(); // reset!
                StorageManager.deleteDataObject_NE(RMS_AD_TRACKING);

                ByteArrayOutputStream bout = new ByteArrayOutputStream(1024);
                WbxmlSerializer serializer = new WbxmlSerializer();
                serializer.setOutput(bout, "UTF-8");
                serializer.startDocument("UTF-8", null);
                startQuery(QUERY_TYPE_UTIL_REQUEST, serializer);
                serializer.startTag(TAG_UTIL_CODE);
                startCommand(COMMAND_AD_REPORT, serializer);
                serializer.startTag(TAG_AD_TRACKING);
                {
                    Enumeration keysEnum = curAdTracking.keys();
                    while (keysEnum.hasMoreElements())
                    {
                        string curTransactionId = (string)keysEnum.nextElement();
                        byte[] curValue = (byte[])curAdTracking.get(curTransactionId);
                        serializer.startTag(TAG_AD_TRACKING_UNIT);
                        serializer.stringTag(TAG_AD_TRANSACTION_ID, curTransactionId);
                        serializer.startTag(TAG_AD_TRACKING_CNTRTYPE_CODECOUNT);
                        // Index 0, the display count, is always written as the code count. The
                        // detail loop then writes indexes 1 to 5 only when they are above 0, with
                        // codepage = base + i; for example, i = 2 gives 3594.
                        serializer.attribute(ATTR_AD_COUNT, ""+curValue[AD_EVENT_TYPE_CODEPAGE_START_INDEX-AD_EVENT_CODEPAGE_BASE]);
                        serializer.endTag();
                        for (int i = 1; i < curValue.Length; i++)
                        {
                            int realIndex = AD_EVENT_CODEPAGE_BASE+i;
                            int cur = curValue[i];
                            if (cur > 0)
                            {
                                serializer.startTag(TAG_AD_TRACKING_UNIT_CNTRDETAILS);
                                serializer.attribute(ATTR_CODEPAGE, realIndex);
                                serializer.attribute(ATTR_AD_COUNT, ""+cur);
                                serializer.endTag();
                            }
                        }
                        serializer.endTag();
                    }
                }
                // Closes, in order, the tracking tag, the command tag opened by startCommand, the
                // util code tag, and the query tag opened by startQuery.
                serializer.endTag(); // TAG_AD_TRACKING
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();
                serializer.flush();
                return bout.toByteArray();
            }
        }

        private byte[] buildSubmitUrlsPayload()
        {
            lock (this)
            {
                // Requires a non-empty queue, which getRequiredServiceRequests checks before
                // creating the ticket. Only the head entry is sent, and it is removed and the
                // queue persisted before the request is serialized. Remaining entries wait for
                // later tickets.
                object[] firstEntryToSubmit = (object[])m_pendingSubmissionUrls.elementAt(0);
                m_pendingSubmissionUrls.removeElementAt(0);
                StorageManager.storeDataObject_NE(RMS_AD_SUBMISSION_URLS, m_pendingSubmissionUrls, STORAGE_OPTION_OVERWRITE);

                ByteArrayOutputStream bout = new ByteArrayOutputStream(1024);
                WbxmlSerializer serializer = new WbxmlSerializer();
                serializer.setOutput(bout, "UTF-8");
                serializer.startDocument("UTF-8", null);
                startQuery(QUERY_TYPE_UTIL_REQUEST, serializer);
                serializer.startTag(TAG_UTIL_CODE);
                startCommand(COMMAND_AD_SUBMIT_URL, serializer);
                serializer.stringTag(TAG_AD_URL, firstEntryToSubmit[INDEX_SUBMIT_INFO_URL].ToString());
                serializer.stringTag(TAG_AD_LPID, firstEntryToSubmit[INDEX_SUBMIT_INFO_LANDING_PAGE_ID].ToString());
                serializer.stringTag(TAG_AD_ID, firstEntryToSubmit[INDEX_SUBMIT_INFO_AD_ID].ToString());
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();
                serializer.flush();
                return bout.toByteArray();
            }
        }

        /// <summary>
        /// Opens the query tag with a fresh id, the timestamp and the query type, and leaves it
        /// open for the caller to close.
        /// </summary>
        public override void startQuery(int type, WbxmlSerializer serializer)
        {
            serializer.startTag(TAG_QUERY);
            serializer.attribute(ATTR_QUERY_ID, ""+id++);                
            serializer.attribute(ATTR_TIMESTAMP, timestamp);
            serializer.attribute(ATTR_TYPE, type);
        }

        /// <summary>
        /// Opens the command tag with its type and leaves it open; callers close it after writing
        /// the command's body.
        /// </summary>
        public override void startCommand(int type, WbxmlSerializer serializer)
        {
            serializer.startTag(TAG_UTIL_REQ);
            serializer.attribute(ATTR_TYPE, type);
        }

        /// <summary>
        /// Only the first slot, the batch ticket, is started here as a non-cancelable job. The
        /// incoming ticket is then returned with RESULT_ERROR_NONE.
        /// </summary>
        public override void stateChanged(Ticket ticket, int status)
        {
            Ticket[] toStart = getRequiredServiceRequests(true);
            Ticket fgTicket = toStart[0];
            if (null != toStart[0])
            {
                addNonCancelableJob(this, fgTicket, fgTicket.jobID, null);
            }
            returnTicket(ticket, RESULT_ERROR_NONE, null);
        }

        /// <summary>
        /// Returns three slots in a fixed order, batch, report and submit, each null when not due,
        /// or null overall when no check was requested. A batch ticket is made only when no batch
        /// payload is pending, and the payload is stored now so that addServiceRequest sends these
        /// exact bytes. An IOException while building means no batch ticket. Each pending flag is
        /// set as its ticket is made, so a job is not scheduled twice.
        /// </summary>
        public virtual Ticket[] getRequiredServiceRequests(bool isForegroundThread)
        {
            lock (this)
            {
                if (m_checkIfSyncNeededOnNextRequest)
                {

                    Ticket fgTicket = null;
                    if (null == m_pendingBatchAdsPayload)
                    {
                        byte[] fgQueryToUse = null;

                        try
                        {
                            fgQueryToUse = buildBatchAdsPayloadIfNeeded();
                        }
                        catch (System.IO.IOException ex)
                        {
                        }
                        if (null != fgQueryToUse)
                        {
                            m_pendingBatchAdsPayload = fgQueryToUse;
                            fgTicket = Ticket.getTicket(TICKET_FLAG_QUEUED_USER_RUNNABLE);
                            fgTicket.flags &= ~TICKET_FLAG_SYNCH;
                            fgTicket.manager = this;
                            fgTicket.jobID = (METHOD_GET_AD_BATCH_IF_NEEDED);
                            fgTicket.setTicketListener(this);
                        }
                    }
                    Ticket reportTicket = null;
                    if (!m_reportAdDataPending && null != m_trackingData && !m_trackingData.isEmpty()) {
                        reportTicket = Ticket.getTicket(TICKET_FLAG_QUEUED_USER_RUNNABLE);
                        reportTicket.flags &= ~TICKET_FLAG_SYNCH;
                        reportTicket.manager = this;
                        reportTicket.jobID = (METHOD_REPORT_AD_DATA);
                        reportTicket.setTicketListener(this);
                        m_reportAdDataPending = true;
                    }

                    Ticket urlSubmitTicket = null;
                    if (!m_urlSubmitPending && null != m_pendingSubmissionUrls && !m_pendingSubmissionUrls.isEmpty()) {
                        urlSubmitTicket = Ticket.getTicket(TICKET_FLAG_QUEUED_USER_RUNNABLE);
                        urlSubmitTicket.flags &= ~TICKET_FLAG_SYNCH;
                        urlSubmitTicket.manager = this;
                        urlSubmitTicket.jobID = (METHOD_SUBMIT_URLS);
                        urlSubmitTicket.setTicketListener(this);
                        m_urlSubmitPending = true;
                    }

                    return new Ticket[]{fgTicket, reportTicket, urlSubmitTicket};

                }
                return null;
            }
        }


        ///*
        // * Got from TicketListener interface
        // * The ads communication channel has replied.
        // */
        public virtual void ticketReturned(Ticket ticket, int errorCode, string string_Renamed)
        {
            // Clears the pending marker for the returned job so the next
            // getRequiredServiceRequests call can schedule it again. The error code does not
            // change this.
            lock (this)
            {
                if (ticket.jobID == (METHOD_GET_AD_BATCH_IF_NEEDED))
                {
                    m_pendingBatchAdsPayload = null;
                }
                if (ticket.jobID == (METHOD_REPORT_AD_DATA))
                {
                    m_reportAdDataPending = false;
                }
                if (ticket.jobID == (METHOD_SUBMIT_URLS)) 
                {
                    m_urlSubmitPending = false;
                }
            }
        }
    }
   }
