/*
 * Builds the WBXML request bodies for the search service jobs and parses their WBXML replies into
 * the shared search state of SearchManager2. addServiceRequest and processServiceResponse dispatch
 * on the job id and read the same job parameters by position, so each job's parameter array must
 * keep one layout for both calls. The parsers write results, titles, advertisement counts, the
 * cached frontpage and preferences under m_currentSearchSyncObject, check for cancellation before
 * storing, and report back through returnTicket. freeResources drops parts of that state by flag
 * bits. The remaining methods read the safe-search settings from storage and panel configuration,
 * and answer per-category display questions from the category configuration data.
 */
using System;
using javaNet.io;
using javaNet.util;

using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.util;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;

namespace com.yahoo.go.app
{
public sealed partial class SearchManager2 : protocol.AbstractManager
{
    // The job ids of this piece, on the METHOD_* jobs of SearchManager2.cs.
    private const int SEARCH_OVERVIEW = METHOD_PERFORM_CLUSTERED_SEARCH;
    private const int SEARCH_CATEGORY = METHOD_PERFORM_CATEGORIZED_SEARCH;
    private const int SEARCH_GET_CONTENT_V2 = METHOD_GET_CONTENT_SEARCH;
    /// <summary>
    /// Handled by the same builder and parser as SEARCH_GET_CONTENT_V2 in both dispatch switches
    /// below.
    /// </summary>
    private const int SEARCH_GET_CONTENT_DELETE_V2 = METHOD_GET_CONTENT_FRONTPAGE;
    private const int SEARCH_STORE_BY_REFERENCE = METHOD_SET_CONTENT;
    private const int SEARCH_FRONTPAGE_V2 = METHOD_GET_FRONTPAGE;
    private const int SEARCH_GET_PREFERENCES = METHOD_GET_PREFERENCES;
    private const int SEARCH_SET_PREFERENCES = METHOD_SET_PREFERENCES;
    // Its view types and free flags, on TYPE_* and SEARCH_FREE_* (bit by bit, in the order
    // freeResources tests them).
    private const int VIEW_ITEMS_BIG = TYPE_LIST;
    /// <summary>
    /// VIEW_ITEMS_BIG selects the 9-item page size in categorized searches, and VIEW_ITEMS_CLUS2
    /// makes a categorized search answer with an overview ticket instead of its own job.
    /// </summary>
    private const int VIEW_ITEMS_CLUS2 = TYPE_GRID;
    private const int FLAG_CLUSTER_RESULTS = SEARCH_FREE_CACHE_1;
    private const int FLAG_INACTVE_PAGED_DATA = SEARCH_FREE_CACHE_2;
    private const int FLAG_CURRENT_PAGED_DATA = SEARCH_FREE_CACHED_CONTENT;
    private const int FLAG_NON_FAVORITE_CATEGORY = SEARCH_FREE_CACHED_CONTENT_NO_CACHE;
    private const int FLAG_INClUDE_RECENT_CATEGORIES = SEARCH_FREE_ALL;
    // The no-cache bit of a cached page's flags (parseFrontpageOrGetContentOrGetPreferences).
    private const int CF_LEFT_FAVORITES = 1;
    // Query ids are plain numbers here, as startQuery writes them.
    private const String TAG_LABEL_ID = "";

/* Interface ============================================================== */

    public override byte[] addServiceRequest(Ticket job) 
    {
        // Parameters are read by fixed position, and processServiceResponse casts the same slots
        // to the same types, so a job has to be built with exactly this layout for both the
        // request and its reply.
        Object[] p = job.jobParams;
        switch (job.jobID) 
        {
        case SEARCH_OVERVIEW:
            return __addServiceRequestClusteredSearch(job);
        case SEARCH_CATEGORY:
            return __addServiceRequestCategorizedSearch(job, (String)p[0],
                (String)p[1], (Vector)p[2], (String)p[3],
                (javaNet.lang.Long)p[4], (javaNet.lang.Boolean)p[5]);
        // Both content job ids share one builder, which reads the five-slot parameter layout
        // itself instead of taking it from this switch.
        case SEARCH_GET_CONTENT_V2:
        case SEARCH_GET_CONTENT_DELETE_V2:
            return __addServiceRequestGetContent(job);
        case SEARCH_STORE_BY_REFERENCE:
            return __addServiceRequestSetContent(job, (String)p[0],
                (String)p[1], (Vector)p[2]);
        case SEARCH_FRONTPAGE_V2:
            return __addServiceRequestGetFrontpage(job);
        case SEARCH_GET_PREFERENCES:
            return __addServiceRequestGetPreferences(job);
        case SEARCH_SET_PREFERENCES:
            return __addServiceRequestSetPreferences(job, (String)p[0],
                (Vector)p[1]);
        }
        // An unknown job id yields no request body.
        return null;
    }

    //---------------------------------------------------------------------

    public override void processServiceResponse(Ticket job,
        String version, InputStream response)
    {
        // A missing ticket has nowhere to report to, so the reply is dropped without any status.
        if (job == null)
                return;

        // A null stream means no reply arrived, so the job is returned with a network error and
        // nothing is parsed.
        if (response == null)
        {
            /* Mobility failed... */
            returnTicket(job, AppStatusCode.NETWORK_COMMUNICATION_ERROR, null);
            return;
        }

        Object[] p = job.jobParams;
        // One parser per reply reads the stream as UTF-8, and each handler below pulls events from
        // it until END_DOCUMENT.
        WbxmlParser serviceParser = new WbxmlParser();
        serviceParser.setInput(response, "UTF-8");

        // Job ids without a case here get no returnTicket call at all.
        switch (job.jobID) 
        {
        case SEARCH_OVERVIEW:
            __processServiceRequestClusteredSearch(job, serviceParser);
            break;
        case SEARCH_CATEGORY:
            __processServiceRequestCategorizedSearch(job, serviceParser,
                (String)p[0], (String)p[1], (Vector)p[2], (String)p[3],
                (javaNet.lang.Long)p[4], (javaNet.lang.Boolean)p[5]);
            break;
        case SEARCH_GET_CONTENT_V2:
        case SEARCH_GET_CONTENT_DELETE_V2:
            __processServiceRequestGetContent(job, serviceParser);
            break;
        case SEARCH_STORE_BY_REFERENCE:
            __processServiceRequestSetContent(job, serviceParser,
                (String)p[0], (String)p[1], (Vector)p[2]);
            break;
        case SEARCH_FRONTPAGE_V2:
            __processServiceResponseGetFrontpage(job, serviceParser);
            break;
        case SEARCH_GET_PREFERENCES:
            __processServiceResponseGetPreferences(job, serviceParser);
            break;
        case SEARCH_SET_PREFERENCES:
            __processServiceResponseSetPreferences(job, serviceParser);
            break;
        }
   }

/* Search ==================================================== */

    private void __processServiceRequestClusteredSearch(Ticket job,
        WbxmlParser serviceParser)
    {
        // parseStatus stays 0 unless the search was cancelled, and setResults records whether the
        // full result list was stored, which the finally block relies on.
        int parseStatus = 0;
        bool addedFirstCategory = false;
        Vector localClusteredSearchResults = new Vector(2, 2);
        Vector localClusterReference = null;
        bool setResults = false;

try { // Caller's responsibility to count parse calls.

        // The count goes up here and back down in finally, so it is restored even when parsing
        // throws.
        m_parsingSERP++;

        // Cancellation is checked before each parser event, so a cancelled job stops reading and
        // falls through to the cancelled status below.
        while (!job.isCanceled()) 
        {
            int t = serviceParser.next();
            if (t == WSXMLTag.END_DOCUMENT)
                break;
            if (t != WSXMLTag.START_TAG)
                continue;

            switch (serviceParser.getName())
            {
            // NOTE: Cache group...
            case SearchTag.cache:
                // The cache element itself is not skipped, so the loop goes on into its children
                // as if they were top-level tags.
                continue;

            // NOTE: Clustering reference...
            case SearchTag.reference:
                // A later reference element replaces an earlier one, and only the last is stored
                // with the results.
                localClusterReference = parseReference(serviceParser);
                continue;

            // NOTE: title...
            case SearchTag.title:
                String nt = serviceParser.nextText();
                lock (m_currentSearchSyncObject) {
                    m_currentTitle = nt;
                }
                continue;

            // NOTE: List of content tags...
            case SearchTag.list:
                // Lists that are null, or read after cancellation, are dropped without becoming a
                // category.
                Object[] list = parseList(serviceParser);
                if (job.isCanceled() || list == null)
                    continue;

                // A list whose size slot is missing or zero is not shown as a category.
                javaNet.lang.Long size = (javaNet.lang.Long)list[SL.size];
                if (size == null || size.longValue() == 0)
                    continue;

                /* Adding cluster category (new view). */
                localClusteredSearchResults.addElement(list);

                /* Update advertisement index counter. */
                if (getCategoryIsAdvertisement((String)list[SL.category]))
                {
                    // Advertisement lists stay in the results but only advance the advertisement
                    // index by their item count: an advert list with 3 items adds 3. They never
                    // trigger the early display below.
                    Object[] items = (Object[])list[SL.results];
                    if (items == null)
                        continue;
    
                    lock (m_currentSearchSyncObject) {
                        m_currentAdvertisementIdx += items.Length;
                    }
                    continue;
                }

                /* Switch to normal view with first non-advert category. */
                if (addedFirstCategory == false)
                {
                    // The first non-advert list stores the results gathered so far and returns the
                    // ticket at once, so the view can switch before the rest of the reply is
                    // parsed. Later lists are only stored at the end.
                    lock (m_currentSearchSyncObject) {
                        addedFirstCategory = true;
                        storeSearchResults(
                            localClusteredSearchResults, localClusterReference);
                    }
                    returnTicket(job, AppStatusCode.NO_ERROR, null);
                }            
                continue;
            }

            serviceParser.skipCurrentTag();
        }
        // Releases the spare capacity the growing vector reserved before the list is kept.
        localClusteredSearchResults.trimToSize();

        lock (m_currentSearchSyncObject) {
            // Checked again under the lock. A cancel, or a search state cleared during parsing,
            // sets m_clusteredSearchResults to null and reports OBJECT_CANCELED instead of
            // storing.
            if (job.isCanceled() || m_currentSearchParams == null) /* #10190 */
            {
                m_clusteredSearchResults = null;
                parseStatus = AppStatusCode.OBJECT_CANCELED;
            }
            else
            {
                storeSearchResults(
                    localClusteredSearchResults, localClusterReference);
                setResults =  true;
            }
        }
} finally {
        // This also runs when parsing throws, so m_clusteredSearchResults is cleared unless the
        // final store under the lock completed.
        if (setResults == false) {
            m_clusteredSearchResults = null;
        }
        m_parsingSERP--;
}

        // The original ticket may already have been returned for the first category, so the final
        // status goes back on a shallow copy with TF_NO_ERRORMSG cleared.
        Ticket copy = job.getShallowCopy();
        copy.flags &= ~ Ticket.TF_NO_ERRORMSG;                 /* #10230 */
        returnTicket(copy, parseStatus, null);
    }

    private void __processServiceRequestCategorizedSearch(Ticket job,
        WbxmlParser serviceParser, String categoryId, String subCategoryId,
        Vector clusterReference, String clusterTerm, javaNet.lang.Long offset,
        javaNet.lang.Boolean requireResults)
    {
        // Every parsed list is collected first, and the filtering below keeps only the requested
        // category and the advertisement lists.
        Vector categorizedSearchResults = new Vector(1, 1);
        Vector eventReference = null;

        while (!job.isCanceled()) 
        {
            int t = serviceParser.next();
            if (t == WSXMLTag.END_DOCUMENT)
                break;
            if (t != WSXMLTag.START_TAG)
                continue;

            switch (serviceParser.getName())
            {
            // NOTE: Cache group...
            case SearchTag.cache:
                continue;

            // NOTE: Result of category search...
            case SearchTag.list:
                Object[] list = parseList(serviceParser);
                if (list == null)
                    continue;

                categorizedSearchResults.addElement(list);
                continue;

            // NOTE: Clustering reference...
            case SearchTag.reference:
                // The last reference in the reply is put into the current search parameters, but
                // only when results are found.
                eventReference = parseReference(serviceParser);
                continue;
            }
            serviceParser.skipCurrentTag();
        }

        // This first cancel check runs without the lock and returns the job itself, which skips
        // both the filtering and the overview redirect below.
        if (job.isCanceled() || m_currentSearchParams == null)         //#10190
        {
            returnTicket(job, AppStatusCode.OBJECT_CANCELED, null);
            return;
        }

        /* Proceed only if result from desired category are available. */
        bool foundResults = false;
        Object[] adv = null;
        Object[] found = null;

        /* First, remove unrequested categories... */
        if (categorizedSearchResults.size() > 0)
        {
            // removeElementAt(i--) steps the index back, so the element that slides into slot i is
            // not skipped. Advertisement lists and lists of the requested category stay; requested
            // lists without results stay too but do not count as found.
            for (int i=0; i<categorizedSearchResults.size(); i++)
            {
                Object[] list = (Object[])categorizedSearchResults.elementAt(i);
                String category = (String)list[SL.category];
                String subCategory = (String)list[SL.subcategory];
                if (category.Equals(m_categoryAdvertisement))
                {
                    // If several advertisement lists arrive, only the last one is kept in adv.
                    adv = list;
                }
                else if (Util.isEqual(categoryId, category) &&
                         Util.isEqual(subCategoryId, subCategory))
                {
                    Object[] r = (Object[])list[SL.results];
                    if (r == null || r.Length == 0)                // #10122 ?
                        continue;
                    // Only the first non-empty list of the requested category and subcategory is
                    // displayed, and later matches only confirm that results exist.
                    if (found == null)
                        found = list;
                    foundResults = true;
                    continue;
                }
                categorizedSearchResults.removeElementAt(i--);
            }
        }
        categorizedSearchResults.trimToSize();

        int resultStatus = 0;
        lock (m_currentSearchSyncObject) {
            // Re-checked under the lock because the search may have been cancelled or cleared
            // while the lists were being filtered.
            if (job.isCanceled() || m_currentSearchParams == null)     //#10190
            {
                resultStatus = AppStatusCode.OBJECT_CANCELED;
            }
            else if (foundResults == false)                            // #10122
            {  /* Set error in RSELEM to display an empty list. */
                // With requireResults set, nothing is cached and NO_ERROR_DISPLAY is reported.
                // Otherwise resultStatus stays 0 and an empty page is cached.
                if (requireResults.booleanValue())
                {
                    resultStatus = AppStatusCode.NO_ERROR_DISPLAY;
                }
                else 
                {
                    // The empty page is cached at the start of the page that holds the 1-based
                    // offset. For example, offset 14 with 9 per page gives offset01 13; 13 % 9 =
                    // 4, so beginNewSet is 13 - 4 + 1 = 10.
                    int bns =  getCategoryViewType(categoryId) ==
                               VIEW_ITEMS_BIG ? 9 : SearchPanel2.GRID_RESULTS_PER_PAGE;
                    long offset01 = offset.longValue() -1;
                    long beginNewSet = offset01 - offset01 % bns + 1;
                    addListToCache(categoryId, subCategoryId, clusterTerm,
                        clusterReference, beginNewSet, new Vector());
                }
            }
            else 
            {  /* Set parsed content results... */
                // When results were found, the first requested list with results is used, even
                // if the advertisement list came first in the reply.
                Object[] list = found;
                // splitList gets the 1-based offset as it was requested, and the reference from
                // this reply replaces the one in the current search parameters.
                splitList(list, clusterTerm, clusterReference, offset.longValue());
                m_currentSearchParams[SPI.referenceBiz] = eventReference;
                resultStatus = AppStatusCode.NO_ERROR;

                // The advertisement is only taken when requested results were found, and its item
                // count is added to the running advertisement index.
                if (adv != null)                                       // Advert.
                {
                    m_advertisement = adv;
                    Object[] items = (Object[])m_advertisement[SL.results];
                    if (items != null)
                        m_currentAdvertisementIdx += items.Length;
                }
            }
        }

        // Grid categories answer with a ticket for STATE_SHOW_OVERVIEW that carries the job's
        // listener, so the listener receives that state instead of the category job. Other view
        // types get their own job back.
        if (getCategoryViewType(categoryId) == VIEW_ITEMS_CLUS2) 
        {
            Ticket t = Ticket.getTicket(SearchPanel2.STATE_SHOW_OVERVIEW);       // Re-use
            t.listener = job.listener;
            returnTicket(t, resultStatus, null);
            return;
        }
        returnTicket(job, resultStatus, null);
    }

    private void __processServiceRequestSetContent(Ticket job,
        WbxmlParser serviceParser, String categoryId, String subCategoryId,
        Vector reference) 
    {
        // Stays 0 unless the reply holds an rsinfo whose first child tag is rsid, and that case
        // reports SAVED_AS_FAVORITES.
        int parseStatus = 0;
        // Unlike the search parsers, this loop does not check for cancellation and reads on to
        // END_DOCUMENT.
        while(true) 
        {
            int t = serviceParser.next();

            if(t == WSXMLTag.END_DOCUMENT) 
                break;
            if(t != WSXMLTag.START_TAG) 
                continue;

            int id = serviceParser.getName();
            switch(id) 
            {
            /* <cache> */
            case SearchTag.cache:
                continue;
            /* <rsinfo>... */
            case SearchTag.rsinfo:
                // Only the event right after rsinfo is checked. When it is not an rsid start tag,
                // the loop moves on into the rest of rsinfo without skipping it.
                t = serviceParser.next();
                if (t != WSXMLTag.START_TAG)
                    continue;
                int g = serviceParser.getName();
                if (g != SearchTag.rsid)
                    continue;
                parseStatus = AppStatusCode.SAVED_AS_FAVORITES;
                continue;
            }
            serviceParser.skipCurrentTag();
        }

        returnTicket(job, parseStatus, null);
    }

    private void __processServiceRequestGetContent(Ticket job,
        WbxmlParser serviceParser) 
    {
        // Same five-slot layout as __addServiceRequestGetContent: category, subcategory, cluster
        // reference, rsids, and the previous list data or null.
        Object[] p = job.jobParams;
        String categoryId = (String)p[0];
        String subCategoryId = (String)p[1];
        Vector clusterReference = (Vector)p[2];
        Vector rsids = (Vector)p[3];
        Object[] listDataOld = (Object[])p[4];

        /* Parsing results... */
        Object[] plist = parseFrontpageOrGetContentOrGetPreferences(job, serviceParser, listDataOld);
        // In the shared parser's result, slot 0 is the parsed vector and slot 1 is handed on to
        // storeParsedContent as is. Slot 2 is a status Integer or null, and slot 3 is the text
        // used for the malformed-request exception.
        Vector devMsgs = (Vector)plist[0];
        Object[] execptionObject = (Object[])plist[1];

        /* Ensure that we have results... */
        if (plist[2] != null) {
            int statusValue = ((javaNet.lang.Integer)plist[2]).intValue();
            // NO_RESULTS with earlier list data reuses that data's developer messages, so those
            // are stored again. Without earlier data, the job ends by throwing with
            // AppStatusCode.NO_ERROR.
            if (statusValue == StatusCode.NO_RESULTS) {
                if (listDataOld != null) {
                    // nochange tag response
                    devMsgs = (Vector) listDataOld[SL.r_developer_message];
                } else {
                    throw new CommunicationException(
                        null, AppStatusCode.NO_ERROR, statusValue, 0);
                }
            }
            else if (statusValue == StatusCode.MALFORMED_REQUEST) {
                throw new CommunicationException((String)plist[3],
                    AppStatusCode.NETWORK_COMMUNICATION_ERROR, statusValue, 0);
            }
        }

        /* Store content in memory... */
        int parseStatus = 0;
        lock (m_currentSearchSyncObject) {
            if (job.isCanceled()) /* #10190 */
            {
                parseStatus = AppStatusCode.OBJECT_CANCELED;
            }
            else
            {
                // The location is resolved the same way the request builder did it: from the
                // current search parameters, else from LocalManager when it is enabled, else null.
                Object[] weatherUnitLocation = null;
                if (m_currentSearchParams != null) {
                    weatherUnitLocation =
                        (Object[])m_currentSearchParams[SPI.weatherUnitLocation];
                }
                else if (LocalManager.isEnabled()) {
                    weatherUnitLocation = LocalManager.getSearchLocation();
                }
                storeParsedContent(categoryId, subCategoryId, clusterReference,
                    rsids, weatherUnitLocation, devMsgs, execptionObject);
            }
        }
        returnTicket(job, parseStatus, null);
    }

    private void __processServiceResponseGetFrontpage(Ticket job,
        WbxmlParser serviceParser)
    {
        /* Attention: Check order of params in request! */
        Object[] query = parseFrontpageOrGetContentOrGetPreferences(job, serviceParser, null);
        Vector devMsgs = (Vector)query[0];

        int parseStatus = 0;
        lock (m_currentSearchSyncObject) {
            if (job.isCanceled()) /* #10190 */
            {
                parseStatus = AppStatusCode.OBJECT_CANCELED;
            }
            else
            {
                // The frontpage is kept in memory with the time it was fetched and whether the
                // user was signed in. It is then persisted as a three-slot array in that order,
                // where the signed-in slot is TRUE or null and never FALSE.
                m_cachedFrontpage = devMsgs;
                m_cachedFrontpageTimeStamp = javaNet.lang.System.currentTimeMillis();
                m_cachedFrontpageSignedIn = RallaLin.loggedIn();

                Object[] frontpageRMSData = new Object[3];
                frontpageRMSData[0] = m_cachedFrontpage;
                frontpageRMSData[1] = new javaNet.lang.Long(m_cachedFrontpageTimeStamp);
                frontpageRMSData[2] = m_cachedFrontpageSignedIn ? javaNet.lang.Boolean.TRUE : null;

                StorageManager.storeDataObject_NE(
                    RMS_KEY_CACHED_FRONTPAGE, frontpageRMSData, 0);
            }
        }
        returnTicket(job, parseStatus, null);
    }

    private void __processServiceResponseGetPreferences(Ticket job,
        WbxmlParser serviceParser)
    {
        /* Attention: Check order of params in request! */
        Object[] query = parseFrontpageOrGetContentOrGetPreferences(job, serviceParser, null);
        Vector devMsgs = (Vector)query[0];

        /* Store result in memory... */
        int parseStatus = 0;
        lock (m_currentSearchSyncObject) {
            if (job.isCanceled()) /* #10190 */
            {
                parseStatus = AppStatusCode.OBJECT_CANCELED;
            }
            else
            {
                // The cache key comes from referenceToString over the same job vector the request
                // read preftype and view from.
                var values = (Vector)job.jobParams[0];
                String _type = referenceToString(values);
                m_cachedPreferences = devMsgs;
                m_cachedPreferencesType = _type;
            }
        }
        returnTicket(job, parseStatus, null);
    }

    private void __processServiceResponseSetPreferences(Ticket job,
        WbxmlParser serviceParser)
    {
        // Reply handling matches __processServiceRequestSetContent: an rsid directly inside rsinfo
        // yields SAVED_AS_FAVORITES, and anything else leaves 0.
        int parseStatus = 0;
        while(true) 
        {
            int t = serviceParser.next();

            if(t == WSXMLTag.END_DOCUMENT) 
                break;
            if(t != WSXMLTag.START_TAG) 
                continue;

            int id = serviceParser.getName();
            switch(id) 
            {
            /* <cache> */
            case SearchTag.cache:
                continue;
            /* <rsinfo>... */
            case SearchTag.rsinfo:
                t = serviceParser.next();
                if (t != WSXMLTag.START_TAG)
                    continue;
                int g = serviceParser.getName();
                if (g != SearchTag.rsid)
                    continue;
                parseStatus = AppStatusCode.SAVED_AS_FAVORITES;
                continue;
            }
            serviceParser.skipCurrentTag();
        }

        /* Invalidate memory of frontpage categories... */
        if (parseStatus == 0) {
            // Only a reply without that rsid invalidates the cached frontpage.
            removeCachedFrontpage();
        }

        returnTicket(job, parseStatus, null);
    }

/* Retain calls... ======================================================== */

    private byte[] __addServiceRequestClusteredSearch(Ticket job)
    {
        // Every request builder follows one pattern: serialize into a buffer starting at 1024
        // bytes, write the query between startDocument and endDocument, and flush so the buffered
        // bytes reach the stream before toByteArray.
        ByteArrayOutputStream os =
                   new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet =
                   new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        buildQueryForOverview(fastInfoSet);

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestCategorizedSearch(Ticket job,
        String categoryId, String subCategoryId, Vector clusterReference,
        String clusterTerm, javaNet.lang.Long offset, javaNet.lang.Boolean requireResults)
    {
        // Page size is 9 for VIEW_ITEMS_BIG and the grid constant otherwise, the same choice the
        // reply parser makes when it computes beginNewSet.
        int resultsPerPage =  getCategoryViewType(categoryId) ==
                              VIEW_ITEMS_BIG ? 9 : SearchPanel2.GRID_RESULTS_PER_PAGE;
        /* Try to fill odd page using a smaller count... */
        int rpp = resultsPerPage;                                      // rpp .. resultsPerPage
        long offset01 = offset.longValue() -1;
        // An offset inside a page requests only the rest of that page. For example, offset 14 with
        // 9 per page gives offset01 13 and 13 % 9 = 4, so rpp is 9 - 4 = 5, covering 14 to 18, and
        // the next request starts at 19, a page boundary. Offset 10 leaves remainder 0 and asks
        // for a full 9.
        if (offset01 % resultsPerPage != 0) {
            rpp = resultsPerPage - (int)(offset01 % resultsPerPage);
        }
        ByteArrayOutputStream os =
                   new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet =
                   new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        buildQueryForCategory(fastInfoSet, categoryId, subCategoryId,
            clusterReference, clusterTerm, offset.longValue(), rpp);

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestGetContent(Ticket job)
    {
        Object[] p = job.jobParams;
        String categoryId = (String)p[0];
        String subCategoryId = (String)p[1];
        Vector clusterReference = (Vector)p[2];
        Vector rsids = (Vector)p[3];
        Object[] listDataOld = (Object[])p[4];

        /* Set count... */
        String catViewType = null;
        // The previous list's view type is sent along when earlier list data exists; otherwise
        // null is passed.
        if (listDataOld != null) {
            catViewType = (String)listDataOld[SL.view_type];
        }

        /* Set weather location... */
        Object[] weatherUnitLocation = null;
        bool biasedResults = false;
        // Results are biased only when the current search parameters hold Boolean TRUE at
        // performBizmLoc. Without a current search there is no biasing, though the location may
        // still come from LocalManager.
        if (m_currentSearchParams != null) {
            weatherUnitLocation = (Object[])m_currentSearchParams[SPI.weatherUnitLocation];
            biasedResults = javaNet.lang.Boolean.TRUE.Equals(m_currentSearchParams[SPI.performBizmLoc]);
        }
        else if (LocalManager.isEnabled()) {
            weatherUnitLocation = LocalManager.getSearchLocation();
        }

        ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet = new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        buildQueryForGetContent(fastInfoSet, categoryId, subCategoryId,
            clusterReference, weatherUnitLocation, biasedResults, rsids, catViewType);

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestSetContent(Ticket job,
        String categoryId, String subCategoryId, Vector reference)
    {
        ByteArrayOutputStream os =
                   new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet =
                   new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        buildQueryForSetContent(fastInfoSet, categoryId, subCategoryId, reference);

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestGetFrontpage(Ticket job)
    {
        // buildBaseQuery opens the request element and the endTag further down closes it, so no
        // other parameters are sent with a frontpage request.
        ByteArrayOutputStream os =
                   new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet =
                   new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        /* Attention: Check order of params in response! */
        buildBaseQuery(fastInfoSet, SearchTag.getrslist, null, null, false);

        /* Finish single request. */
        fastInfoSet.endTag();

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestGetPreferences(Ticket job)
    {
        ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet = new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        /* Attention: Check order of params in response! */
        var values = (Vector)job.jobParams[0];
        // preftype is always written, and view only when it is non-empty; both are looked up by
        // key in the vector from job parameter slot 0.
        String _type = getValueForKey("preftype", values);
        String _view = getValueForKey("view", values);

        fastInfoSet.startTag(WSXMLTag.LANG_OBJ_POLYSERVER);
            fastInfoSet.attribute(WSXMLTag.ATTR_ID,
                TAG_LABEL_ID +(id++));
            fastInfoSet.attribute(WSXMLTag.ATTR_TIMESTAMP, timestamp);
            fastInfoSet.attribute(WSXMLTag.ATTR_VERSION, "getpreferences");

            fastInfoSet.stringTag(SearchTag.rsprefs_preftype, _type);
            if (!Util.isEmpty(_view)) {
                fastInfoSet.stringTag(SearchTag.rsprefs_view, _view);
            }
        fastInfoSet.endTag();

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

    private byte[] __addServiceRequestSetPreferences(Ticket job,
        String type, Vector values)
    {
        ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
        WbxmlSerializer fastInfoSet = new WbxmlSerializer();
        fastInfoSet.setOutput(os, "UTF-8");
        fastInfoSet.startDocument("UTF-8", null);

        /* Attention: Check order of params in response! */
        fastInfoSet.startTag(WSXMLTag.LANG_OBJ_POLYSERVER);
            fastInfoSet.attribute(WSXMLTag.ATTR_ID,
                TAG_LABEL_ID +(id++));
            fastInfoSet.attribute(WSXMLTag.ATTR_TIMESTAMP, timestamp);
            fastInfoSet.attribute(WSXMLTag.ATTR_VERSION,
                2048);

            fastInfoSet.startTag(SearchTag.rs);
            fastInfoSet.startTag(SearchTag.rsprefs_setprefs);
              fastInfoSet.attribute(WSXMLTag.ATTR_VERSION,
                    "setpreferences");
              fastInfoSet.stringTag(SearchTag.rsprefs_preftype, type);
              // Each element of values is a String pair: slot 0 becomes the name attribute with a
              // prefs. prefix and slot 1 becomes the element text, so a pair of units and metric
              // writes name prefs.units with text metric.
              Enumeration prefs = values.elements();
              while (prefs.hasMoreElements())
              {
                String[] pref = (String[])prefs.nextElement();
                fastInfoSet.startTag(SearchTag.rsprefs_preference);
                fastInfoSet.attribute(WSXMLTag.ATTR_NAME,
                    "prefs."+pref[0]);
                fastInfoSet.text(pref[1]);
                fastInfoSet.endTag();
              }
            fastInfoSet.endTag();                       // prefs
            fastInfoSet.endTag();                       // rs
        fastInfoSet.endTag();                           // lo

        fastInfoSet.endDocument();
        fastInfoSet.flush();
        return os.toByteArray();
    }

/* Access to content cache ================================================ */

public override void freeResources(int flags) 
{
    // These two are dropped on every call, whatever flags are given. The flag bits can be
    // combined; each set bit runs its own block in turn, so overlapping work just repeats.
    m_configData = null;
    m_chachedCategoryName = null;

    /* Free content results from clustered search result page (MC). */
    if ((flags & FLAG_CLUSTER_RESULTS) != 0)
    {
        // The cluster flag clears all result parts, empties the categorized query cache and the
        // content parts, and drops the cached frontpage and preferences, but leaves
        // m_currentSearchParams in place.
        lock (m_currentSearchSyncObject) {
            m_clusteredSearchResults = null;
            m_didYouMean = null;
            m_alsoTry = null;
            m_locations = null;
            m_advertisement = null;
            m_currentPageData = null;

            if (m_categorizedSearchResults != null) {
                m_categorizedSearchResults.clear();
            }
            if (m_cachedContentParts != null) {
                m_cachedContentParts.setSize(0);
            }

            m_cachedFrontpage = null;
            m_cachedFrontpageTimeStamp = -1;
            m_cachedPreferences = null;
            m_cachedPreferencesType = null;
        }
    }

    /* Free all cached content except from current state. */
    if ((flags & FLAG_INACTVE_PAGED_DATA) != 0)
    {
        // Unlike the cluster flag, this keeps the result lists and the advertisement. Only older
        // categorized entries, the page data, the content parts and the frontpage and preferences
        // caches go.
        lock (m_currentSearchSyncObject) {
            if (m_categorizedSearchResults != null) {
                m_categorizedSearchResults.reduce(1);     // Keep current query
            }
            m_currentPageData = null;
            if (m_cachedContentParts != null) {
                m_cachedContentParts.setSize(0);
            }
            m_cachedPreferences = null;
            m_cachedPreferencesType = null;

            m_cachedFrontpage = null;
            m_cachedFrontpageTimeStamp = -1;
        }
    }

    /* Free current visible category result (MC). */
    if ((flags & FLAG_CURRENT_PAGED_DATA) != 0)
    {
        // increaseResetCounter uses this flag, and only the visible page data and the content
        // parts are dropped.
        lock (m_currentSearchSyncObject) {
            m_currentPageData = null;
            if (m_cachedContentParts != null) {
                m_cachedContentParts.setSize(0);
            }
        }
    }

    /* Free current non favorite categories. (MC/DC) */
    if ((flags & FLAG_NON_FAVORITE_CATEGORY) != 0)
    {
        lock (m_currentSearchSyncObject) {
            if (m_cachedContentParts != null) {
                // Walks from the end, so removing an entry does not shift entries not yet checked.
                // Entries whose flag Integer has the CF_LEFT_FAVORITES bit set are removed.
                int n = m_cachedContentParts.size();
                while (n-- > 0) {
                    Object[] entry = (Object[])m_cachedContentParts.elementAt(n);
                    int value = ((javaNet.lang.Integer)entry[ESEL.r_flags]).intValue();
                    if ((value & CF_LEFT_FAVORITES) != 0) {
                        m_cachedContentParts.removeElementAt(n);
                    }
                }
            }
        }
    }

    /* Free all cached recent categories, too. (DC)  */
    if ((flags & FLAG_INClUDE_RECENT_CATEGORIES) != 0)
    {
        // The full reset also clears m_currentSearchParams and the tracking id. After that, the
        // clustered and categorized parsers report any pending search as cancelled.
        lock (m_currentSearchSyncObject) {

            if (m_categorizedSearchResults != null) {
                m_categorizedSearchResults.reduce(1);     // Keep current query
            }
            m_currentPageData = null;
            if (m_cachedContentParts != null) {
                m_cachedContentParts.setSize(0);
            }

            /* Delete current state. */
            m_currentSearchParams = null;
            m_clusteredSearchResults = null;
            m_didYouMean = null;
            m_alsoTry = null;
            m_locations = null;

            m_advertisement = null;
            m_currentSearchTrackingID = null;
            m_cachedPreferences = null;
            m_cachedPreferencesType = null;

            m_cachedFrontpage = null;
            m_cachedFrontpageTimeStamp = -1;
        }
    }
}

/* Search settings ======================================================== */

    public static bool safeSearchSettingDisabled()
    {
        // Each settings accessor calls initStaticSettings first, so the static values are loaded
        // lazily on first use.
        initStaticSettings();
        return sm_safeSearchSettingDisabled;
    }

    public static bool getSafeSearchSetting() 
    {
        initStaticSettings();
        // When the setting is disabled, safe search is reported as on regardless of the stored
        // choice.
        return sm_safeSearchSettingDisabled || sm_performSafeSearch;
    }

    public static void setSafeSearchSetting(bool value) {
        initStaticSettings();
        // Changes are ignored while the setting is disabled. Otherwise the choice is stored as a
        // Boolean under the safe-search key.
        if (!sm_safeSearchSettingDisabled) {
            sm_performSafeSearch = value;
            StorageManager.storeProtectedObject_NE(
                StorageManager.RMS_KEY_SAFE_SEARCH_REQ,
                (sm_performSafeSearch ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE));
        }
    }

    private static void initStaticSettings() {
        // The body runs only once, because the flag is set before anything is loaded.
        if (!sm_staticSettingsInitialized) 
        {
            sm_staticSettingsInitialized = true;

            /* Check gui configuration for safe search setting... */
            sm_safeSearchSettingDisabled = true;

            // The setting counts as disabled unless the search panel data is exactly one entry of
            // 14 slots whose slot 1 is a non-null Boolean. Disabled is then the inverse of that
            // Boolean.
            Object[] queryData = null;
            var data = new Vector();

            RallaLin.s_rallalin.appCfgMgr.getPanelData(AppConfigManager.PANEL_SEARCH, data);
            if (data.size() == 1) {
                queryData = (Object[])data.elementAt(0);
            }
            if (queryData != null && queryData.Length == 14) {
                javaNet.lang.Boolean safeSearch = (javaNet.lang.Boolean)queryData[1];
                if (safeSearch != null) {
                    sm_safeSearchSettingDisabled = !safeSearch.booleanValue();
                }
            }

            /* Retrieve stored value from RMS (<=MC) ... */
            object safeSearchValue =
                        StorageManager.getProtectedObject_NE(
                            StorageManager.RMS_KEY_SAFE_SEARCH_REQ);
            // A missing or non-Boolean stored value defaults safe search to on, and a disabled
            // setting forces it on whatever was stored.
            if (safeSearchValue is javaNet.lang.Boolean) {
                sm_performSafeSearch = ((javaNet.lang.Boolean)safeSearchValue).booleanValue();
            } else {  // safe search setting not set... default to forced
                sm_performSafeSearch = true;
            }

            if (sm_safeSearchSettingDisabled)
                sm_performSafeSearch = true;

            /* Retrieve reset counter from RMS (<=MC) ... */
            Object src = StorageManager.getDataObject_NE(RMS_KEY_RESET_COUNTER);
            // The reset counter likewise falls back to 0 when nothing usable is stored.
            if (src is javaNet.lang.Integer) {
                sm_resetCounter = ((javaNet.lang.Integer)src).intValue();
            } else {
                sm_resetCounter = 0;
            }
        }
    }

    public void increaseResetCounter() 
    {
        // The counter wraps to 0 once it passes 0xffffff, so 16777215 becomes 16777216 and is
        // reset to 0. The new value is stored with FLAG_IMMED and the current page data is
        // dropped.
        sm_resetCounter++;
        if (sm_resetCounter > 0xffffff)
            sm_resetCounter = 0;

        StorageManager.storeDataObject_NE(
                            RMS_KEY_RESET_COUNTER,
                            new javaNet.lang.Integer(sm_resetCounter), StorageManager.FLAG_IMMED);
        freeResources(FLAG_CURRENT_PAGED_DATA);
    }

/* Access to Guide gui configuration ====================================== */

    public int getCategoryItemStyleID(String category)
    {
        // Checks run in order: link category, read-only, watchlist, then the style in slot 1 of
        // the configuration. Styles of 100 or more lose 100, so 103 gives 3. Without configuration
        // or a style, the link style is returned.
        if (m_categoryLink != null && m_categoryLink.Equals(category)) {
            return AbstractResultPanel2.GRID_ITEM_IPHONE_LINK;
        } else if (getCategoryIsReadOnly(category)) {
            return AbstractResultPanel2.GRID_ITEM_IPHONE_INFO;
        } else if (getCategoryIsWatchlist(category)) {
            return AbstractResultPanel2.GRID_ITEM_IPHONE_LINK;
        }
        Object[] data = getCategoryConfig(category, false);
        if (data != null) {
            javaNet.lang.Integer s = (javaNet.lang.Integer)data[1];
            if (s != null) {
                int style = s.intValue();
                if (style >= 100)  {
                    return style - 100;
                } else {
                    return style;
                }
            }
        }
        return AbstractResultPanel2.GRID_ITEM_IPHONE_LINK;
    }

    public int getCategoryIconWidth(String category)
    {
        // The width comes from the size string in slot 19 when it yields something other than -1.
        // Otherwise a style of 100 or more selects the mini-thumb width, and anything else,
        // including a null category, gets the normal icon width.
        if (category != null) {
            Object[] data = getCategoryConfig(category, true); 
            if (data != null) {
                String size = (String)data[19];
                if (size != null) {
                    int[] wh = getImageSizeFromString(size,
                        -1, -1);
                    if (wh[ImageSizeComponent.WIDTH] != -1) {
                        return wh[ImageSizeComponent.WIDTH];
                    }
                }
                javaNet.lang.Integer s = (javaNet.lang.Integer)data[1];
                if (s != null && 100 <= s.intValue()) {
                    return ResolutionSkinData.Icon_Width_MiniThumb;
                }
            }
        }
        return ResolutionSkinData.Icon_Width;
    }

    public int getCategoryIconHeight(String category)
    {
        // Same fallback order as getCategoryIconWidth, using the height component and the height
        // constants.
        if (category != null) {
            Object[] data = getCategoryConfig(category, true); 
            if (data != null) {
                String size = (String)data[19];
                if (size != null) {
                    int[] wh = getImageSizeFromString(size,
                        -1, -1);
                    if (wh[ImageSizeComponent.HEIGHT] != -1) {
                        return wh[ImageSizeComponent.HEIGHT];
                    }
                }
                javaNet.lang.Integer s = (javaNet.lang.Integer)data[1];
                if (s != null && 100 <= s.intValue()) {
                    return ResolutionSkinData.Icon_Height_MiniThumb;
                }
            }
        }
        return ResolutionSkinData.Icon_Height;
    }

    public String getCategoryConfigStringByType(String category, long total,
                                                int type) 
    {
        String text = null;
        Object[] data = getCategoryConfig(category, true);
        if (data != null) {
            // type indexes the configuration array directly. The text found is built with the
            // formatted total as the first argument and the current search term as the second, and
            // null comes back when there is no text.
            text = (String)data[type];
        }
        if (text != null) {
            return Util.buildString(text, new Object[]
                { formatResultCount(total), getCurrentSearchTerm()});
        }
        return null;
    }

    public AbstractManager.ImageItem1 getCategoryItemIcon(String category)
    {
        // The did-you-mean icon comes from slot 5 of the loaded configuration, and only when that
        // array has 14 slots. Other categories use the favicon slot of their category
        // configuration.
        if (Util.isEqual(category, m_categoryDidYouMean)) {
            loadConfig();
            if (m_configData == null) {
                return null;
            }
            if (m_configData.Length != 14) { // did u mean
                return null;
            }
            return (AbstractManager.ImageItem1)m_configData[5];
        } else {
            return getCategoryItemIconByType(category, ESEL.r_favicon);
        }
    }

    public AbstractManager.ImageItem1 getCategoryItemIconByType(String category,
                                                                 int type)
    {
        Object[] category_block = getCategoryConfig(category, true);
        if (category_block != null) {
            return (AbstractManager.ImageItem1)category_block[type];
        }
        return null;
    }

    public int getCategoryViewType(String category)
    {
        Object[] data = getCategoryConfig(category, true);
        if (data != null) {
            javaNet.lang.Integer viewType = (javaNet.lang.Integer)data[ESEL.r_view_type];
            if (viewType != null) {
                return viewType.intValue();
            }
        }
        // Categories without a configuration or view type default to VIEW_ITEMS_BIG, which also
        // selects the 9-item page size in categorized searches.
        return VIEW_ITEMS_BIG;
    }

    public bool getCategoryUseSimpleItem(String category)
    {
        /* Some categories should display simple items by default. */
        if (category.Equals(m_categoryDidYouMean)) {
            // Did-you-mean and try-also categories use simple items without consulting the
            // configuration.
            return true;
        } else if (category.Equals(m_categoryTryAlso)) {
            return true;
        }

        return getCategoryBooleanByType(category, ESEL.r_simple_item);
    }

    public bool getCategoryBooleanByType(String category, int type)
    {
        Object[] data = getCategoryConfig(category, true);
        if (data != null) {
            javaNet.lang.Boolean flag = (javaNet.lang.Boolean)data[type];
            if (flag != null) {
                return flag.booleanValue();
            }
        }
        // A missing configuration and a null flag both read as false.
        return false;
    }

    public bool getCategoryIsSpecial(String category)
    {
        return Util.isEqual(category, m_categorySpecial);
    }

    public bool getCategoryIsReadOnly(String category)
    {
        return Util.isEqual(category, m_categoryReadOnly);
    }

    public bool getCategoryIsNavigation(String category)
    {
        return Util.isEqual(category, m_categoryNavigation);
    }

    public bool getCategoryIsWatchlist(String category)
    {
        return Util.isEqual(category, m_categoryWatchlist);
    }

    /// <summary>
    /// The clustered parser uses this to keep advertisement lists out of the early display and to
    /// count their items.
    /// </summary>
    public bool getCategoryIsAdvertisement(String category)
    {
        return Util.isEqual(category, m_categoryAdvertisement);
    }

    public int getCategoryActionOpenItem(String category)
    {
        // Order matters: the link category comes first, then navigation, then read-only and
        // watchlist, which both return 0. Other categories use the configured action, except that
        // action 3 falls back to ACTION_OPEN_ITEM when isExternalViewSupported rejects the
        // configured external view. A missing configuration also gives ACTION_OPEN_ITEM.
        if (m_categoryLink != null && m_categoryLink.Equals(category)) {
            return ACTION_OPEN_LINK;
        } else if (getCategoryIsNavigation(category)) {
            return ACTION_OPEN_SEARCH;
        } else if (getCategoryIsReadOnly(category)) {
            return 0;
        } else if (getCategoryIsWatchlist(category)) {
            return 0;
        } else {
            Object[] data = getCategoryConfig(category, true);
            if (data != null) {
                javaNet.lang.Integer view = (javaNet.lang.Integer)data[ESEL.r_action_open_item];
                if (view != null) {
                    if (3 == view.intValue() &&
                        !isExternalViewSupported((String)data[ESEL.r_external_view])) {
                        return ACTION_OPEN_ITEM;
                    } else {
                        return view.intValue();
                    }
                }
            }
        }
        return ACTION_OPEN_ITEM;
    }
} 
} 
