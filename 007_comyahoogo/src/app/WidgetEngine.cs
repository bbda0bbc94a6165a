/*
 * Runs a widget's pages. It installs widget packages fetched over a WBXML request protocol into
 * local storage, loads a widget's XML page into a WidgetState, runs XForms-style event actions
 * against that state and hands the page to a WidgetRenderer for layout. Public methods queue
 * numbered jobs; processJob, holding this object's lock, dispatches each job to an
 * underscore-prefixed worker together with the YHttp the queue provides. Actions share a ctx array
 * built by createCtx, holding stacks of repeat ids, repeat positions, model names and context
 * nodes plus a variable table; code that pushes a binding onto it pops the binding again with
 * removeBindingFromStck. Loading a new page from inside an action throws a SystemException whose
 * message is CONTEXT_SWITCH, which unwinds the action walk and makes rendering retry on the new
 * page.
 */
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.io;
using javaNet.lang;
using javaNet.util;
using System.Threading;

namespace com.yahoo.go.app
{
    public class WidgetEngine : AbstractManager
    {
        /// <summary>
        /// CTX_* are slot indices into the per-action context array built by createCtx: repeat ids,
        /// repeat positions, the model-name stack, the context-node stack and (private) the
        /// variable table. setUpEvaluationContext, _resolveReference and the binding helpers read
        /// these slots by position.
        /// </summary>
        public const int CTX_REPEATS = 0;
        public const int CTX_REPEATS_POS = 1;
        public const int CTX_MODEL = 2;
        public const int CTX_NODE = 3;
        private const int CTX_VARIABLES = 4;

        /// <summary>
        /// Ticket id returned by _loadNewPage each time it has opened a page source, before the
        /// page is parsed, so listeners hear of page loads started from actions as well as from
        /// queued jobs.
        /// </summary>
        private const int TICKET_LOADING_PAGE = 1002;
        /// <summary>
        /// Ticket id used by showMessage to send a rendered message layout to the renderer, which
        /// finds the layout in jobParams[0].
        /// </summary>
        public const int TICKET_SHOW_MESSAGE = 1003;

        /// <summary>
        /// Indices into the static context array handed to performAction; createCtx seeds the model
        /// stack from slot 0 and the node stack from slot 1.
        /// </summary>
        public const int STATIC_CTX_MODEL = 0;
        public const int STATIC_CTX_NODE = 1;
        public const int STATIC_CTX_REPEATS = 2;

        private string m_Host = "";

        /// <summary>
        /// Job codes queued by the public methods and dispatched by processJob to the matching
        /// private worker; the layout of each job's params array is fixed by the method that
        /// enqueues it.
        /// </summary>
        private const int METHOD_LOAD_PAGE = 1;
        private const int METHOD_RENDER_PAGE = 2;
        private const int METHOD_PERFORM_ACTION = 3;
        private const int METHOD_LIST_PACKAGES = 4;
        private const int METHOD_INSTALL_PACKAGE = 5;
        private const int METHOD_GET_RESOURCE = 6;
        private const int METHOD_SHUTDOWN_WIDGET = 7;
        private const int METHOD_GET_TEASER = 8;
        /// <summary>
        /// First panel id. A widget's panel id is its index in s_WidgetList plus this value, so the
        /// Gallery entry, added first, gets 27 and the next widget gets 28.
        /// </summary>
        public const int PANEL_ID = 27;

        /// <summary>
        /// Event names matched against an action element's event attribute in action(). This class
        /// raises the xforms-* events itself around model construction, submission, links and
        /// output.
        /// </summary>
        public const string DOMActivate = "DOMActivate";
        public const string XFORMS_SUBMIT_ERROR = "xforms-submit-error";
        public const string XFORMS_SUBMIT = "xforms-submit";
        public const string XFORMS_SUBMIT_DONE = "xforms-submit-done";
        public const string XFORMS_MODEL_CONSTRUCT = "xforms-model-construct";
        public const string XFORMS_MODEL_CONSTRUCT_DONE = "xforms-model-construct-done";
        public const string XFORMS_MODEL_DESTRUCT = "xforms-model-destruct";
        public const string XFORMS_LINK_EXCEPTION = "xforms-link-exception";
        public const string XFORMS_LINK_ERROR = "xforms-link-error";
        public const string XFORMS_OUTPUT_ERROR = "xforms-output-error";

        /// <summary>
        /// Storage keys. Each *_PRFX key is joined directly to a widget id, and page and data keys
        /// then add "/" plus a file name, e.g. "WE.Pages" + "w1" + "/index.xml" gives
        /// "WE.Pagesw1/index.xml".
        /// </summary>
        public const string STORAGE_LIST_PACKAGES = "WE.TMP.GET_widgets";
        public const string STORAGE_INSTALLED_WIDGETS = "WE.installedWidgets";
        public const string STORAGE_WIDGETS_META_PRFX = "WE.META";
        public const string STORAGE_WIDGETS_GL_MODEL_PRFX = "WE.MODEL";
        public const string STORAGE_WIDGETS_PAGES_PRFX = "WE.Pages";
        public const string STORAGE_WIDGETS_DATA_PRFX = "WE.Data";

        public const int W_META_AUTHOR = 0;
        public const int W_META_ICON = 1;
        public const int W_META_WEBSITE = 3;
        public const int W_META_DESCRIPTION = 4;
        public const int W_META_NAME = 5;
        public const int W_META_DEFAULT_URL = 6;
        public const int W_META_VERSION = 7;
        public const int W_META_WUID = 8;
        public const int W_META_OBJ_SIZE = 9;

        private string m_WUID;

        /// <summary>
        /// Sentinel that checkWhile stores in slot 2 of the if/while array, so an element without a
        /// while attribute runs once; evIfWhile clears it again for the next element.
        /// </summary>
        private static Expression s_dummyEx = Expression.parse("false()");

        private static string SERIALIZATION_METHOD = "X-Serialization-Method";
        private static string APPLICATION_XML = "application/xml";
        private static string TEXT_PLAIN = "text/plain";
        private static string X_HTTP_METHOD = "X-HTTP-Method";
        private static string HTTP_PREFIX = "http://";
        private static string HTTPS_PREFIX = "https://";
        private static string FILE_PREFIX = "file://";
        private static string LOCAL_PREFIX = "local://";
        /// <summary>
        /// Message of the SystemException thrown after a new page is loaded from inside an action;
        /// actionNE, _performAction, _renderPage and _renderNode recognise the exception by this
        /// message.
        /// </summary>
        public static string CONTEXT_SWITCH = "CTXSWITCH";

        /// <summary>
        /// Proxy prefixes built in InitBlock; retrieveStream appends the URL-encoded target URL
        /// after "url=".
        /// </summary>
        private string m_ProxyHost;
        private string m_ProxyHostSSL;
        private YHttp m_http;
        /// <summary>
        /// Response stream of the last proxy request, kept so that the next retrieveStream call can
        /// close it before opening another.
        /// </summary>
        private InputStream m_inStream;

        private static bool WE_DEBUG_TRACE = true;

        /// <summary>
        /// s_WidgetIds maps a widget id to its Integer panel id, and s_WidgetList holds widget ids
        /// in panel order; the two tables must be changed together, or panel ids and list indices
        /// drift apart.
        /// </summary>
        private static Hashtable s_WidgetIds = new Hashtable();
        private static Vector s_WidgetList = new Vector();

        /// <summary>
        /// Called first in the constructor. Builds the http and https proxy prefixes around
        /// YHttp.getRallaLinHost(); retrieveStream picks the https prefix for https targets.
        /// </summary>
        private void InitBlock()
        {
            m_ProxyHost = "http://" + YHttp.getRallaLinHost() + "/dgw/submit?url=";
            m_ProxyHostSSL = "https://" + YHttp.getRallaLinHost() + "/dgw/submit?url=";
        }

        /// <summary>
        /// Models, instances, binds and page data of the page currently loaded; _getTeaser and
        /// _shutDownWidget replace it with a fresh instance.
        /// </summary>
        private WidgetState m_WidgetSate = new WidgetState();
        private WidgetRenderer m_WidgetRendrer = null;
        /// <summary>
        /// Name reported by getCurrentPage; besides this initial value it is set only in
        /// _shutDownWidget.
        /// </summary>
        private string m_currentPage = "index.xml";
        private Layout m_lastRenderedLayout = null;
        /// <summary>
        /// Body element of the last page processed. _renderPage renders from this field, so a page
        /// loaded during a render changes what the retry renders.
        /// </summary>
        private SimpleXMLNode m_body = null;
        /// <summary>
        /// Metadata parsed from storage for the UID given to the constructor; null when no metadata
        /// is stored or it fails to parse.
        /// </summary>
        private SimpleXMLNode m_WidgetMeta = null;

        /// <summary>
        /// Registers the renderer as ticket listener so job completions reach it, and reads this
        /// widget's stored metadata once. InitBlock runs first so the proxy prefixes exist before
        /// any request is built.
        /// </summary>
        public WidgetEngine(string UID, WidgetRenderer wr)
            : base("widgets", "1.0.0")
        {
            InitBlock();

            m_WidgetRendrer = wr;
            setTicketListener(wr);
            m_WUID = UID;
            m_WidgetMeta = readMetaData(UID);
            m_http = new YHttp();
        }

        public virtual string getWUID()
        {
            return m_WUID;
        }

        /// <summary>
        /// Queues a page load; processJob later calls _loadNewPage with no parameters, no target
        /// model or instance, and widget id -1.
        /// </summary>
        public virtual void loadNewPage(Ticket ticket, string url)
        {
            addJobToQueue(ticket, this, METHOD_LOAD_PAGE, new object[] { url });
        }

        /// <summary>
        /// Rebuilds both static registries from scratch: the built-in Gallery entry first at
        /// PANEL_ID, then each stored installed widget whose metadata can still be read. Widgets
        /// without metadata get no slot, so panel ids stay contiguous. Example: installed ["a","b"]
        /// with metadata only for "b" gives Gallery 27 and "b" 28. An exception ends registration
        /// silently and keeps the entries made so far.
        /// </summary>
        public static void registerAllWidgets(WidgetManager man)
        {
            s_WidgetList.removeAllElements();
            s_WidgetIds.clear();
            try
            {
                int base_ = PANEL_ID;
                int state;

                state = s_WidgetList.size() + base_;
                s_WidgetList.addElement("Gallery");
                s_WidgetIds.put("Gallery", new Integer(state));

                man.registerWidget(new WidgetDescriptor
                    ("Widget Gallery", DataTracking.getInternalWidgetId(300),
                    "Gallery", new object[]{
                        new object[] { Str.t[1245], new Integer(0), PanelController.smCreateUSI("Gallery", 2, 0), null },
                        new object[] { Str.t[22], new Integer(10), PanelController.smCreateUSI("Gallery", 2, 0), null }
                    }, "yicon://carousel/gallery", -1, 0), false);

                // Installed widget ids are stored as an object[] of strings, maintained by
                // addWidgetToInstalledList.
                object[] obj = (object[])StorageManager.getDataObject(STORAGE_INSTALLED_WIDGETS);
                if (obj != null)
                {
                    for (int i = 0; i < obj.Length; i++)
                    {
                        string wuid = (string)obj[i];
                        SimpleXMLNode n = readMetaData(wuid);
                        if (n != null)
                        {
                            // The second argument of getChildValueByName selects the node kind: 1
                            // reads element children and 2 attributes, matching the m_type values
                            // used throughout the class.
                            string icon = n.getChildValueByName("icon", 1);
                            string title = n.getChildValueByName("name", 1);
                            // Computed before the add, so the id equals the list index the widget
                            // is stored at plus PANEL_ID, which getWUIDByPanelID relies on.
                            state = s_WidgetList.size() + base_;
                            s_WidgetList.addElement(wuid);
                            s_WidgetIds.put(wuid, new Integer(state));

                            man.registerWidget(new WidgetDescriptor(
                                title, wuid, wuid,
                                new object[]{
                                    new object[] { Str.t[22], new Integer(10), PanelController.smCreateUSI(wuid, 2, 0), null }
                                }, getWidgetImageURL(icon, wuid), -1, 0), false);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Returns a renderer only for ids registered by registerAllWidgets or
        /// killExistingPanelAddNew; the renderer receives true for the Gallery id and false for any
        /// other.
        /// </summary>
        public static PanelController getWidgetInstance(string wuid)
        {
            if (s_WidgetIds.containsKey(wuid))
            {
                return new WidgetRenderer("Gallery".Equals(wuid), wuid);
            }
            return null;
        }

        /// <summary>
        /// startPage and endPage bracket the enqueue. The teaser job then writes the rendered
        /// layout into params_Renamed[2].
        /// </summary>
        public virtual void getTeaser(Ticket t, object[] params_Renamed)
        {
            startPage(this);
            addJobToQueue(t, this, METHOD_GET_TEASER, params_Renamed);
            endPage();
        }

        /// <summary>
        /// Drops the cached package list so that the next getWidgetList call queues a fresh
        /// request; errors are ignored.
        /// </summary>
        public virtual void removeWidgetList()
        {
            try
            {
                StorageManager.deleteCacheObject(STORAGE_LIST_PACKAGES);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Queued as a non-cancelable job so the state teardown in _shutDownWidget is not dropped.
        /// </summary>
        public virtual void shutDownWidget(Ticket t)
        {
            addNonCancelableJob(this, t, METHOD_SHUTDOWN_WIDGET, null);
        }

        /// <summary>
        /// Raises xforms-model-destruct on the models forAllModels selects with true, then clears
        /// page data; whatever clearGLobalData would remove survives the page change.
        /// </summary>
        private void clearPreviousPage()
        {
            m_WidgetSate.forAllModels(true, XFORMS_MODEL_DESTRUCT, this);
            m_WidgetSate.clearPageData();
        }

        /// <summary>
        /// Destructs both groups of models, clears page and global data and starts a fresh
        /// WidgetState, so the next page load starts from nothing. The ticket is returned only
        /// after the reset.
        /// </summary>
        private void _shutDownWidget(Ticket t)
        {
            m_WidgetSate.forAllModels(true, XFORMS_MODEL_DESTRUCT, this);

            m_WidgetSate.forAllModels(false, XFORMS_MODEL_DESTRUCT, this);

            m_WidgetSate.clearPageData();
            m_WidgetSate.clearGLobalData();
            m_WidgetSate = new WidgetState();
            m_currentPage = "index.xml";
            returnTicket(t, 0, null);
        }

        /// <summary>
        /// Inverse of the panel id assignment; e.g. id 28 gives index 1, the first installed widget
        /// after Gallery. Ids below PANEL_ID or past the end of the list give null.
        /// </summary>
        private static string getWUIDByPanelID(int id)
        {
            int index = id - PANEL_ID;
            if (index >= 0 && index < s_WidgetList.size())
            {
                return (string)s_WidgetList.elementAt(index);
            }
            return null;
        }

        /// <summary>
        /// Expects exactly three slots: [0] an Integer panel id, [1] the page URL and [2] an output
        /// slot. The page is loaded and rendered synchronously on the job thread, and the layout is
        /// handed back by writing it into slot 2 of the caller's array before the ticket returns.
        /// Any other shape throws ArgumentException.
        /// </summary>
        public virtual void _getTeaser(Ticket t, object[] params_Renamed)
        {
            if (params_Renamed != null && params_Renamed.Length == 3 &&
                params_Renamed[0] != null && params_Renamed[1] != null)
            {
                // A fresh state, so the teaser does not see models left over from a previous
                // widget.
                m_WidgetSate = new WidgetState();
                string thisWUID = getWUIDByPanelID(((Integer)params_Renamed[0]).intValue());
                if (thisWUID == null)
                {
                    // An unknown panel id leaves an empty widget id, so stored page keys take the
                    // form "WE.Pages/index.xml".
                    m_WUID = "";
                }
                else
                {
                    m_WUID = thisWUID;
                }
                // Load the new page without rendering
                _loadNewPage(null, (string)params_Renamed[1],
                        null, null, null, (((Integer)params_Renamed[0]).intValue()));

                // Render the layout 
                Layout l = _renderPage(null, m_WidgetRendrer);
                params_Renamed[2] = l;
                returnTicket(t, 0, null);
            }
            else throw new System.ArgumentException();
        }

        /// <summary>
        /// Returns the parsed package list when its bytes are cached. Otherwise it queues a fetch
        /// and returns null, and the caller must ask again after the ticket comes back, when
        /// _requestPackages has filled the cache. Exceptions also give null.
        /// </summary>
        public virtual SimpleXMLNode getWidgetList(Ticket t, string search, string category)
        {
            try
            {
                byte[] b = (byte[])StorageManager.getCacheObject(STORAGE_LIST_PACKAGES);
                if (b != null)
                {
                    // Only slot 240 of the string-table array is filled, with the widget string
                    // table.
                    string[][] langTable = new string[243][];
                    langTable[240] = CodepageWidgets.T_WIDGETS_STR_TABLE;
                    SimpleXMLNode wl = SimpleXMLNode.createDOM(new ByteArrayInputStream(b), langTable);
                    return wl;
                }
                else
                {
                    addNonCancelableJob(this, t, METHOD_LIST_PACKAGES, new object[] { search, category });
                }
            }
            catch (System.Exception ioe)
            {
            }
            return null;
        }

        /// <summary>
        /// Sends an empty query of type 4101 and caches the whole raw response under
        /// STORAGE_LIST_PACKAGES for getWidgetList. The response is fed to the parser and one
        /// nextHandleErrors step runs before caching. The stream is closed in finally, and the
        /// ticket is returned only when no exception escaped; otherwise the exception propagates up
        /// through processJob.
        /// </summary>
        private void _requestPackages(Ticket t, WbxmlSerializer serializer, WbxmlParser parser, string search, string category, YHttp http)
        {
            InputStream src = null;
            try
            {
                ByteArrayOutputStream req = startRequest(serializer);
                startQuery(4101, serializer);
                // The two endTag calls close the query tag opened by startQuery and the outer tag
                // opened by startRequest.
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();

                src = sendRequest(http, req);
                byte[] response = readBytes(src);
                ByteArrayInputStream bais = new ByteArrayInputStream(response);
                if (response != null)
                {
                    parser.setInput(bais, "UTF-8");
                    nextHandleErrors(parser);
                    // Cached with flag 1; these are the bytes getWidgetList parses later.
                    StorageManager.storeCacheObject(STORAGE_LIST_PACKAGES, response, 1);
                }
                else
                {
                    throw new CommunicationException("temporary error occured.", 1, 0);
                }
            }
            finally
            {
                if (src != null)
                {
                    src.close();
                }
            }
            returnTicket(t, 0, null);
        }

        /// <summary>
        /// Appends the id to the stored list unless it is already there, then stores the list
        /// again. Example: ["a"] plus "b" stores ["a","b"]; ["a","b"] plus "a" stores the list
        /// unchanged.
        /// </summary>
        private void addWidgetToInstalledList(string WUID)
        {
            object[] names = (object[])StorageManager.getDataObject(STORAGE_INSTALLED_WIDGETS);
            if (names == null)
            {
                names = new object[] { WUID };
            }
            else
            {
                bool found = false;
                // Walks from the last index down: the post-decrement test makes i run from
                // names.Length-1 to 0.
                for (int i = names.Length; i-- > 0; )
                {
                    if (WUID.Equals(names[i]))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    object[] temp = new object[names.Length + 1];
                    javaNet.lang.System.arraycopy(names, 0, temp, 0, names.Length);
                    names = temp;
                    names[names.Length - 1] = WUID;
                }
            }
            StorageManager.storeDataObject(STORAGE_INSTALLED_WIDGETS, names, 0);
        }

        /// <summary>
        /// Stores the metadata before the job is queued, so readMetaData finds it while the
        /// download is still pending. The id, version and node are passed to _installPackage in
        /// that order. Any failure is swallowed and then no job is queued.
        /// </summary>
        public virtual void installPackage(Ticket t, SimpleXMLNode widgetMeta)
        {
            string wuid = widgetMeta.getChildValueByName("id", 1);
            ByteArrayOutputStream baos = new ByteArrayOutputStream();
            try
            {
                widgetMeta.serializeDocument(baos, null);
                // The key is "WE.META" plus the id; readMetaData and registerAllWidgets read it
                // back.
                StorageManager.storeDataObject(STORAGE_WIDGETS_META_PRFX + wuid, baos.toByteArray(), 0);
                startPage(this);
                addJobToQueue(t, this, METHOD_INSTALL_PACKAGE,
                        new object[] { wuid, widgetMeta.getChildValueByName("version", 1), widgetMeta });
                endPage();
            }
            catch (System.Exception e)
            {
            }
        }

        public virtual SimpleXMLNode getWidgetMetaData(string WUID)
        {
            return m_WidgetMeta;
        }

        /// <summary>
        /// Parses the stored metadata for a widget id; returns null when nothing is stored or when
        /// parsing throws.
        /// </summary>
        private static SimpleXMLNode readMetaData(string WUID)
        {
            try
            {
                byte[] nb = (byte[])StorageManager.getDataObject(STORAGE_WIDGETS_META_PRFX + WUID);
                if (nb == null)
                {
                    return null;
                }
                return SimpleXMLNode.createDOM(new ByteArrayInputStream(nb), null);
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Requests a package by id and version and stores its parts as they stream in. The loop
        /// remembers the code of the last opened tag (event 2), forgets it when a tag closes (event
        /// 3), and on event 64 stores parser.getBytes() according to that code; event 1 ends the
        /// loop. Then it preloads the icon, adds the id to the installed list and re-registers the
        /// panel.
        /// </summary>
        private void _installPackage(Ticket t, WbxmlSerializer serializer, WbxmlParser parser, string WUID,
            string version, SimpleXMLNode meta, YHttp http)
        {
            InputStream src = null;
            try
            {
                ByteArrayOutputStream req = startRequest(serializer);
                startQuery(4102, serializer);
                serializer.startTag(20495);
                serializer.text(WUID);
                serializer.endTag();
                serializer.startTag(20494);
                serializer.text(version);
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();

                src = sendRequest(http, req);
                parser.setInput(src, "UTF-8");
                int level = -1;
                while (true)
                {
                    int eventType = nextHandleErrors(parser);
                    if (eventType == 2)
                    {
                        level = parser.getName();
                    }
                    else if (eventType == 3)
                    {
                        level = -1;
                    }
                    else if (eventType == 64)
                    {
                        switch (level)
                        {
                            case 20488:
                                // Stored under "WE.MODEL" plus the widget id.
                                StorageManager.storeDataObject(STORAGE_WIDGETS_GL_MODEL_PRFX + WUID, parser.getBytes(), 0);
                                break;
                            case 20487:
                                break;
                            case 20489:
                                int count = parser.getAttributeCount();
                                string fileName = null;
                                for (int j = 0; j < count; j++)
                                {
                                    if (parser.getAttributeName(j) == 4097)
                                    {
                                        fileName = parser.getAttributeValueString(j);
                                        break;
                                    }
                                }
                                if (fileName != null)
                                {
                                    StorageManager.storeDataObject(STORAGE_WIDGETS_PAGES_PRFX +
                                            WUID + "/" + fileName, parser.getBytes(), 0);
                                }
                                break;
                        }
                    }
                    else if (eventType == 1)
                    {
                        break;
                    }
                }
            }
            finally
            {
                if (src != null)
                {
                    src.close();
                }
            }

            // Reached only after the stream loop ended normally. An exception while reading leaves
            // the widget out of the installed list and the ticket unreturned.
            Vector icons = new Vector();
            string iconName = meta.getChildValueByName("icon", 1);
            string title = meta.getChildValueByName("name", 1);
            if (iconName != null)
            {
                icons.addElement(getWidgetImageURL(iconName, WUID));
                IconManager.getTicketForIconPreload(55, icons, null);
            }

            addWidgetToInstalledList(WUID);
            killExistingPanelAddNew(WUID, iconName, title);
            returnTicket(t, 0, null);
        }

        /// <summary>
        /// Keeps the existing panel id of a reinstalled widget, or else appends the widget to the
        /// static tables. It then unregisters and registers the descriptor so the panel picks up
        /// the new title and icon; the final true differs from the false passed by
        /// registerAllWidgets.
        /// </summary>
        private void killExistingPanelAddNew(string WUID, string iconname, string name)
        {
            WidgetManager wm = WidgetManager.getInstance();
            Integer prevID = (Integer)s_WidgetIds.get(WUID);
            int state = s_WidgetList.size() + PANEL_ID;
            if (prevID == null)
            {
                s_WidgetList.addElement(WUID);
                s_WidgetIds.put(WUID, new Integer(state));
            }
            else
            {
                state = prevID.intValue();
            }

            wm.unregisterWidget(WUID);
            wm.registerWidget(new WidgetDescriptor
                (name, WUID, WUID,
                new object[] {
                    new object[] { Str.t[22], new Integer(10), PanelController.smCreateUSI(WUID, 2, 0), null } },
                getWidgetImageURL(iconname, WUID), -1, 0), true);
        }

        private static bool startsIgnoreCase(string str, string pref)
        {
            if (pref == null || str == null || pref.Length > str.Length)
            {
                return false;
            }
            for (int i = 0, l = pref.Length; i < l; i++)
            {
                if (char.ToLower(pref[i]) != char.ToLower(str[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private void _loadNewPage(Ticket ticket, string url, object params_Renamed,
            string targetModel, string targetInst, int wID)
        {
            InputStream is_Renamed = null;
            if (url == null)
            {
                throw new System.IO.IOException("request to load null page!");
            }
            if (startsIgnoreCase(url, LOCAL_PREFIX))
            {
                is_Renamed = ResourceReader.getResourceAsStream("/" + url.Substring(8));
            }
            else if (startsIgnoreCase(url, FILE_PREFIX))
            {
                byte[] newPage = (byte[])StorageManager.getDataObject(
                    STORAGE_WIDGETS_PAGES_PRFX + m_WUID + "/" + url.Substring(7));
                is_Renamed = new ByteArrayInputStream(newPage);
            }
            else
            {
                if (startsIgnoreCase(url, HTTP_PREFIX) ||
                    startsIgnoreCase(url, HTTPS_PREFIX))
                {
                    throw new System.Exception("can't load WDL from ext. resource");
                }
                else
                {
                    byte[] newPage = (byte[])StorageManager.getDataObject_NE(
                        STORAGE_WIDGETS_PAGES_PRFX + m_WUID + "/" + url);
                    is_Renamed = new ByteArrayInputStream(newPage);
                }
            }

            // Sent before processNewPage, so a listener hears of the load even when the page then
            // fails to parse.
            Ticket page = Ticket.getTicket(TICKET_LOADING_PAGE);
            returnTicket(page, 0, null);
            processNewPage(is_Renamed, params_Renamed, targetModel, targetInst, wID);
            if (ticket != null)
            {
                returnTicket(ticket, 0, null);
            }
        }

        public virtual void renderPage(Ticket ticket, WidgetRenderer wr)
        {
            addJobToQueue(ticket, this, METHOD_RENDER_PAGE, new object[] { wr });
        }

        public static string getWidgetImageURL(string link, string WUID)
        {
            if (link == null)
            {
                return null;
            }
            if (startsIgnoreCase(link, HTTP_PREFIX) ||
                startsIgnoreCase(link, HTTPS_PREFIX))
            {
                return link;
            }
            bool shouldIncludeSlash = link.StartsWith("/");
            return "widgets://" + WUID + (shouldIncludeSlash ? "" : "/") + link;
        }

        /// <summary>
        /// Renders one node and starts over when rendering throws CONTEXT_SWITCH, meaning an action
        /// loaded a new page, for at most 4 attempts. Any other exception ends the loop and returns
        /// whatever l held, which is null if no attempt succeeded.
        /// </summary>
        public virtual Layout _renderNode(SimpleXMLNode n, WidgetRenderer wr)
        {
            Layout l = null;
            bool retry = true;
            for (int i = 0; retry && i < 4; i++)
            {
                try
                {
                    retry = false;
                    l = wr.render(n);
                }
                catch (System.Exception e)
                {
                    if (CONTEXT_SWITCH.Equals(e.Message))
                    {
                        retry = true;
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Like _renderNode, but renders m_body, which is re-read on each attempt, so the retry
        /// renders a page that an action switched in; up to 10 attempts. The result is kept for
        /// getLastRenderedLayout.
        /// </summary>
        public virtual Layout _renderPage(Ticket ticket, WidgetRenderer wr)
        {
            Layout l = null;
            bool retry = true;
            for (int i = 0; retry && i < 10; i++)
            {
                try
                {
                    retry = false;
                    l = wr.render(m_body);
                }
                catch (System.Exception e)
                {
                    if (CONTEXT_SWITCH.Equals(e.Message))
                    {
                        retry = true;
                    }
                }
            }

            m_lastRenderedLayout = l;
            if (ticket != null)
            {
                returnTicket(ticket, 0, null);
            }
            return l;
        }

        /// <summary>
        /// Closes the previous response stream, then fetches the URL through the proxy, with post
        /// as the request body (null for none). The test for the SSL proxy is case-sensitive,
        /// unlike startsIgnoreCase. m_http is replaced after the call, so headers put into
        /// m_http.requestHeaders beforehand apply to this one request only.
        /// </summary>
        private InputStream retrieveStream(string url, byte[] post)
        {
            if (m_inStream != null)
            {
                try
                {
                    m_inStream.close();
                }
                catch (System.IO.IOException _ex)
                {
                }
                m_inStream = null;
            }

            string connStr = url.StartsWith("https://") ? m_ProxyHostSSL + YHttp.urlEncode(url) : m_ProxyHost + YHttp.urlEncode(url);
            m_inStream = m_http.getInputStream(connStr, post);
            m_http = new YHttp();
            return m_inStream;
        }

        /// <summary>
        /// Copies the stream into a byte array in 1024-byte chunks until read returns -1; the
        /// stream is not closed here.
        /// </summary>
        private byte[] readBytes(InputStream is_Renamed)
        {
            ByteArrayOutputStream os = new ByteArrayOutputStream();
            byte[] buff = new byte[1024];
            int read = 0;

            while ((read = is_Renamed.read(buff)) != -1)
            {
                ((OutputStream)os).write(buff, 0, read);
            }

            return os.toByteArray();
        }

        /// <summary>
        /// The whole response body, decoded as UTF-8.
        /// </summary>
        private string retrieveText(string url, byte[] post)
        {
            InputStream is_Renamed = retrieveStream(url, post);
            byte[] bytes = readBytes(is_Renamed);
            return (string)new String(bytes, (String)"UTF-8");
        }

        private SimpleXMLNode retrieveResource(string url, byte[] post)
        {
            InputStream is_Renamed = retrieveStream(url, post);
            SimpleXMLNode resource = SimpleXMLNode.createDOM(is_Renamed, null);

            return resource;
        }

        private SimpleXMLNode retriveLocalResource(string url)
        {
            byte[] bytes = null;
            if (url.StartsWith("file://"))
            {
                bytes = (byte[])StorageManager.getCacheObject_NE(
                    STORAGE_WIDGETS_DATA_PRFX + m_WUID + "/" + url.Substring(8));
            }
            else
            {
                bytes = (byte[])StorageManager.getCacheObject_NE(
                    STORAGE_WIDGETS_DATA_PRFX + m_WUID + "/" + url);
            }

            if (bytes != null)
            {
                return SimpleXMLNode.createDOM(new ByteArrayInputStream(bytes), null);
            }
            else
            {
                throw new System.IO.IOException();
            }
        }

        private void loadModelResources(string modelId, SimpleXMLNode model, object[] ctx, int wID)
        {
            Hashtable insts = m_WidgetSate.getModelInstances(modelId);
            Enumeration instEnum = insts.elements();
            while (instEnum.hasMoreElements())
            {
                SimpleXMLNode inst = (SimpleXMLNode)instEnum.nextElement();
                if ("instance".Equals(inst.m_name))
                {
                    string resource = inst.getChildValueByName("resource", 2);
                    try
                    {
                        if (resource != null)
                        {
                            SimpleXMLNode data = null;
                            if (startsIgnoreCase(resource, HTTP_PREFIX) ||
                                startsIgnoreCase(resource, HTTPS_PREFIX))
                            {
                                data = retrieveResource(resource, null);
                            }
                            else if (startsIgnoreCase(resource, "internal://"))
                            {
                                // Here data stays null; the resolution is left to WidgetManager,
                                // which receives the widget id.
                                WidgetManager.resolveModelResource(resource, wID);
                            }
                            else
                            {
                                data = retriveLocalResource(resource);
                            }

                            inst.removeAllChildrenWithType(5);
                            inst.addChild(data);
                        }
                    }
                    catch (System.Exception e)
                    {
                        SimpleXMLNode handler = model.getFirstChild();
                        if (handler != null)
                        {
                            actionNE(handler, XFORMS_LINK_EXCEPTION, ctx, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces an instance's data with passed parameters: a node other than type 2 is added as
        /// the instance content; a Vector's nodes are added to a new "data" node created with the
        /// instance as parent; any other value becomes the string value of that "data" node.
        /// Example: the string "42" gives a data node whose value is "42".
        /// </summary>
        private void insertDataIntoInstance(SimpleXMLNode inst, object params_Renamed)
        {
            if (inst != null)
            {
                inst.removeAllChildrenWithType(5);
                if (params_Renamed is SimpleXMLNode && ((SimpleXMLNode)params_Renamed).m_type != 2)
                {
                    inst.addChild((SimpleXMLNode)params_Renamed);
                    return;
                }

                SimpleXMLNode data = new SimpleXMLNode(inst, "data", null, 1);
                if (params_Renamed is Vector)
                {
                    Vector v = (Vector)params_Renamed;
                    for (int i = 0, l = v.size(); i < l; i++)
                    {
                        data.addChild((SimpleXMLNode)v.elementAt(i));
                    }
                }
                else
                {
                    data.setValue(Expression.strValue(params_Renamed));
                }
            }
        }

        /**
         * Inserts the passed data into the target instance.
         * @return true if data is inserted, otherwise false
         */
        private bool tryInsertDataIntoModel(object params_Renamed, string targetModel, string targetInst)
        {
            if (params_Renamed != null)
            {
                SimpleXMLNode inst = null;
                if (targetModel != null || targetInst != null)
                {
                    inst = m_WidgetSate.getLocalInstance(targetModel, targetInst);
                    if (inst != null)
                    {
                        insertDataIntoInstance(inst, params_Renamed);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs each model element of the head in document order: the model is registered, gets
        /// xforms-model-construct, loads its instance resources, may receive the parameters, and
        /// then gets xforms-model-construct-done. After the first model, models without an id are
        /// skipped. Models the state already knows, such as global models kept from an earlier
        /// page, are not constructed again. Parameters that no model took go into a new "env:input"
        /// model, and rebuild errors are ignored.
        /// </summary>
        private void processHead(SimpleXMLNode head, object params_Renamed,
            string targetModel, string targetInst,
            int wID)
        {
            SimpleXMLNode node = head.getFirstChild();
            bool gloablDefined = false;
            bool paramsHandled = false;
            for (; node != null; node = node.m_next)
            {
                if ("model".Equals(node.m_name))
                {
                    // A "global" child of type 2 marks the model as global.
                    SimpleXMLNode target = node.getChildByName("global", 2);
                    string id_ = WidgetState.getElementID(node);
                    if (!gloablDefined || id_ != null)
                    {
                        if (!m_WidgetSate.hasModel(id_, (target != null)))
                        {
                            m_WidgetSate.addModel(id_, node, (target != null));
                            // Construct events run with the new model on top of the model-name
                            // stack, so references without a model name resolve against it.
                            object[] ctx = createCtx(null);
                            ((Vector)ctx[2]).addElement(id_);
                            actionNE(node.getFirstChild(), XFORMS_MODEL_CONSTRUCT, ctx, false, true);
                            loadModelResources(id_, node, ctx, wID);
                            if (params_Renamed != null && !paramsHandled)
                            {
                                // Tried after this model's resources are loaded, so the loaded
                                // data does not overwrite the parameters; once the parameters are
                                // inserted, later models are not tried.
                                paramsHandled |= tryInsertDataIntoModel(params_Renamed, targetModel, targetInst);
                            }
                            actionNE(node.getFirstChild(), XFORMS_MODEL_CONSTRUCT_DONE, ctx, false, true);
                        }
                    }
                    gloablDefined = true;
                }
            }
            if (!gloablDefined)
            {
                m_WidgetSate.createDefaultModelIfRequired();
            }
            //Insert params into freshly created(or already present global) model 
            if (params_Renamed != null && !paramsHandled)
            {
                // The synthetic model gets the id env:input as a type-2 child, and its instance
                // receives the parameters.
                SimpleXMLNode paramsModel = new SimpleXMLNode(null, "model", null, 1);
                new SimpleXMLNode(paramsModel, "id", "env:input", 2);
                SimpleXMLNode inst = new SimpleXMLNode(paramsModel, "instance", null, 1);
                m_WidgetSate.addModel("env:input", paramsModel, false);
                insertDataIntoInstance(inst, params_Renamed);
            }

            try
            {
                m_WidgetSate.rebuild();
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Parses the page and rejects an empty document before clearing the previous page, so a
        /// corrupt page leaves the old one in place. The body is taken from the document's
        /// children, and heads are processed afterwards in order, so the models exist before
        /// rendering.
        /// </summary>
        private void processNewPage(InputStream is_Renamed, object params_Renamed,
            string targetModel, string targetInst,
            int wID)
        {
            SimpleXMLNode xml = SimpleXMLNode.createDOM(is_Renamed, null);
            if (xml == null || xml.getFirstChild() == null)
            {
                throw new System.ArgumentException("Page corrupted");
            }
            clearPreviousPage();
            SimpleXMLNode node = xml.getFirstChild();

            SimpleXMLNode body = xml.getChildByName("body", 1);
            if (body != null)
            {
                m_body = body;
                // m_body keeps the previous page's body when the new page has none.
                m_WidgetSate.checkSwitch(body);
            }

            while (node != null)
            {
                if ("head".Equals(node.m_name))
                {
                    processHead(node, params_Renamed, targetModel, targetInst, wID);
                }
                node = node.m_next;
            }
        }

        public override byte[] addServiceRequest(Ticket job)
        {
            return null;
        }

        public override void processServiceResponse(Ticket job, string version, InputStream response)
        {
        }

        /// <summary>
        /// Runs queued jobs one at a time under this object's lock. m_http is set first so that
        /// startQuery and submissions use the job's connection. params_Renamed has the layout built
        /// by the matching public method, and unknown job codes do nothing.
        /// </summary>
        public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
        {
            lock (this)
            {
                m_http = http;
                if (job == METHOD_LOAD_PAGE)
                {
                    _loadNewPage(ticket, (string)params_Renamed[0], null, null, null, -1);
                }
                else if (job == METHOD_RENDER_PAGE)
                {
                    _renderPage(ticket, (WidgetRenderer)params_Renamed[0]);
                }
                else if (job == METHOD_PERFORM_ACTION)
                {
                    _performAction(ticket, (SimpleXMLNode)params_Renamed[0], (string)params_Renamed[1],
                        (object[])params_Renamed[2]);
                }
                else if (job == METHOD_LIST_PACKAGES)
                {
                    _requestPackages(ticket, serializer, parser, (string)params_Renamed[0],
                        (string)params_Renamed[1], http);
                }
                else if (job == METHOD_INSTALL_PACKAGE)
                {
                    _installPackage(ticket, serializer, parser, (string)params_Renamed[0],
                        (string)params_Renamed[1], (SimpleXMLNode)params_Renamed[2], http);
                }
                else if (job == METHOD_SHUTDOWN_WIDGET)
                {
                    this._shutDownWidget(ticket);
                }
                else if (job == METHOD_GET_TEASER)
                {
                    this._getTeaser(ticket, params_Renamed);
                }
            }
        }

        /// <summary>
        /// Hands out the last layout once; a second call returns null until the next render.
        /// </summary>
        public virtual Layout getLastRenderedLayout()
        {
            Layout l = m_lastRenderedLayout;
            m_lastRenderedLayout = null;
            return l;
        }

        public virtual WidgetState getWState()
        {
            return m_WidgetSate;
        }

        public virtual string getCurrentPage()
        {
            return m_currentPage;
        }

        /// <summary>
        /// Evaluates an XPath string in the given context; _resolveReference chooses the model and
        /// the context node.
        /// </summary>
        public virtual object resolveReference(string model, string xpath, object[] ctx)
        {
            return _resolveReference(model, xpath, null, ctx);
        }

        public virtual object resolveReference(string model, Expression e, object[] ctx)
        {
            return _resolveReference(model, null, e, ctx);
        }

        /// <summary>
        /// Builds the evaluation context {null, variables, function provider}. A provider is
        /// created only when repeats are active; it maps each repeat id to its current position,
        /// e.g. ids ["r"] and positions [2] give {r → 2}. Variables come from slot 4 when the
        /// context array has one.
        /// </summary>
        private object[] setUpEvaluationContext(object[] ctx)
        {
            FunctionProvider eval = null;
            Vector refrepeats = (Vector)ctx[0];
            Vector refrepeatPoss = (Vector)ctx[1];
            if (refrepeats.size() != 0)
            {
                Hashtable repeats = new Hashtable();
                for (int i = 0, l = refrepeats.size(); i < l; i++)
                {
                    repeats.put(refrepeats.elementAt(i), refrepeatPoss.elementAt(i));
                }
                eval = new FunctionProvider();
                eval.m_repeats = repeats;
            }

            Hashtable mapVar = ((ctx.Length) > 4) ? (Hashtable)ctx[4] : null;
            object[] evalCtx = new object[] { null, mapVar, eval };
            return evalCtx;
        }

        /// <summary>
        /// An empty or null model name means the model on top of the stack. A named model other
        /// than the top one is evaluated from the root of its default instance; otherwise the top
        /// of the node stack is the context node. Example: stack top "m1" with model "m2" uses the
        /// root of m2's default instance. Position and size are both passed as 1.
        /// </summary>
        private object _resolveReference(string model, string xpath, Expression e, object[] ctx)
        {
            object[] evalCtx = setUpEvaluationContext(ctx);
            string mod = (model == null || model.Length == 0) ? (string)((Vector)ctx[2]).lastElement() : model;
            bool usesm = model != null && (!model.Equals((string)((Vector)ctx[2]).lastElement()));
            SimpleXMLNode node = usesm ? WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(model)) : (SimpleXMLNode)((Vector)ctx[3]).lastElement();
            if (e != null)
            {
                return m_WidgetSate.evaluateRef(evalCtx, mod, node, 1, 1, e);
            }
            else
            {
                return m_WidgetSate.evaluateRef(evalCtx, mod, node, 1, 1, xpath);
            }
        }

        /// <summary>
        /// A bind attribute takes precedence, and its results are returned as they are. Otherwise
        /// the ref attribute is evaluated and its first node returned. With no ref, "." is used
        /// when the binding is implicit or another model is named; in any other case the result is
        /// null.
        /// </summary>
        public virtual object getSingleNodeBinding(string model, SimpleXMLNode control, object[] ctx, bool implictly)
        {
            string id = control.getChildValueByName("bind", 2);
            if (id != null)
            {
                return m_WidgetSate.getBindResults(id);
            }
            bool other = model != null && (!model.Equals((string)((Vector)ctx[2]).lastElement()));
            string val = control.getChildValueByName("ref", 2);
            if (val == null || val.Length == 0)
            {
                if (implictly || other)
                {
                    val = ".";
                }
                else
                {
                    return null;
                }
            }
            object ret = _resolveReference(model, val, null, ctx);
            return Expression.getFirstNode(ret);
        }

        /// <summary>
        /// Pushes one entry on both the model-name and node stacks, repeating the current top when
        /// no model is named or obj is not a node. This keeps both stacks at the same depth, so
        /// removeBindingFromStck can pop both.
        /// </summary>
        private void putBindingOnStack(string model, object obj, object[] ctx)
        {
            Vector refModelNameStack = (Vector)ctx[2];
            refModelNameStack.addElement(model != null && model.Length != 0 ? model : refModelNameStack.lastElement());
            Vector refModelRootStack = (Vector)ctx[3];
            bool nodeset = obj is SimpleXMLNode;
            refModelRootStack.addElement(nodeset ? obj : refModelRootStack.lastElement());
        }

        /// <summary>
        /// Resolves the control's binding and pushes it; the caller must pop it with
        /// removeBindingFromStck, even when the binding is null.
        /// </summary>
        public virtual object getBindingPutOnStack(SimpleXMLNode control, object[] ctx, bool implicitly)
        {
            string model = control.getChildValueByName("model", 2);
            object obj = getSingleNodeBinding(model, control, ctx, implicitly);
            putBindingOnStack(model, obj, ctx);
            return obj;
        }

        public virtual void removeBindingFromStck(object[] ctx)
        {
            Vector refModelRootStack = (Vector)ctx[3];
            refModelRootStack.removeElementAt(refModelRootStack.size() - 1);
            Vector refModelNameStack = (Vector)ctx[2];
            refModelNameStack.removeElementAt(refModelNameStack.size() - 1);
        }

        /// <summary>
        /// Reads the element's event attribute by qualified name. Returns null when the attribute
        /// is absent, and null does not match a named event in action() unless doAll is set.
        /// </summary>
        private string getEvent(SimpleXMLNode n)
        {
            SimpleXMLNode event_ = n.getChildByQName("event", 2);
            if (event_ != null)
            {
                return event_.m_value;
            }
            return null;
        }

        /// <summary>
        /// Appends the text value of n. A value attribute wins; if it is absent or fails to
        /// evaluate, text children are appended, output children through resolveOutput and other
        /// element children recursively. Example: &lt;label&gt;Hi &lt;output
        /// value="name"/&gt;&lt;/label&gt;, with name evaluating to "Ann", appends "Hi Ann".
        /// </summary>
        public virtual void resolveValue(StringBuffer sb, SimpleXMLNode n, object[] ctx)
        {
            SimpleXMLNode child = n.getFirstChild();
            if (child == null)
            {
                return;
            }
            string model = n.getChildValueByName("model", 2);
            string value = n.getChildValueByName("value", 2);
            try
            {
                if (value != null)
                {
                    sb.append(Expression.strValue(resolveReference(model, value, ctx)));
                    return;
                }
            }
            catch (System.Exception e)
            {
            }
            for (; child != null; child = child.m_next)
            {
                if (child.m_type == 4)
                {
                    sb.append(child.m_value);
                }
                else if (1 == child.m_type)
                {
                    if ("output".Equals(child.m_name))
                    {
                        sb.append(resolveOutput(child, ctx));
                    }
                    else
                    {
                        resolveValue(sb, child, ctx);
                    }
                }
            }
        }

        /// <summary>
        /// The value expression is evaluated before the binding is pushed, so it is relative to the
        /// outer context. The target is bound implicitly ("." when there is no ref); if binding
        /// throws, nothing is set and nothing is pushed. Without a value attribute the element's
        /// text content is used. The pushed binding is popped in finally.
        /// </summary>
        private void processSetValue(SimpleXMLNode n, object[] ctx)
        {
            if (n.getFirstChild() == null)
            {
                return;
            }
            object single = null;
            string str = n.getChildValueByName("value", 2);
            object res = null;
            try
            {
                if (str != null)
                {
                    res = _resolveReference(null, str, null, ctx);
                }
            }
            catch (System.Exception e)
            {
            }
            try
            {
                single = getBindingPutOnStack(n, ctx, true);
            }
            catch (System.Exception e)
            {
                return;
            }
            try
            {
                if (str != null)
                {
                    m_WidgetSate.setValueToSingleNode(single, res);
                }
                else
                {
                    StringBuffer sb = new StringBuffer();
                    resolveValue(sb, n, ctx);
                    m_WidgetSate.setValueToSingleNode(single, sb.ToString());
                }
            }
            finally
            {
                removeBindingFromStck(ctx);
            }
        }

        /// <summary>
        /// Returns the only text node among the siblings starting at child, or null when there is
        /// none or more than one.
        /// </summary>
        private SimpleXMLNode getOnlyOneTEXTNode(SimpleXMLNode child)
        {
            SimpleXMLNode onlyText = null;
            for (; child != null; child = child.m_next)
            {
                if (child.m_type == 4)
                {
                    if (onlyText != null)
                    {
                        return null;
                    }
                    onlyText = child;
                }
            }
            return onlyText;
        }

        /// <summary>
        /// Serialises an instance as name=value pairs. An element with a single non-empty text
        /// child contributes "name=encoded" followed by the separator; other elements recurse into
        /// their children. Example: &lt;d&gt;&lt;q&gt;x&lt;/q&gt;&lt;n&gt;2&lt;/n&gt;&lt;/d&gt;
        /// gives "q=x&amp;n=2&amp;".
        /// </summary>
        private void _getURLParams(StringBuffer sb, SimpleXMLNode inst, char separator)
        {
            if (inst == null)
            {
                return;
            }
            if (inst.m_type == 1)
            {
                SimpleXMLNode child = inst.getFirstChild();
                if (child != null)
                {
                    SimpleXMLNode onlyTextContent = getOnlyOneTEXTNode(child);
                    if (onlyTextContent != null && onlyTextContent.m_value != null &&
                        onlyTextContent.m_value.Length != 0)
                    {
                        sb.append(inst.m_name).append('=').append(YHttp.urlEncode(onlyTextContent.m_value)).append(separator);
                        return;
                    }
                    for (; child != null; child = child.m_next)
                    {
                        _getURLParams(sb, child, separator);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the action and the parameters: "?" is added when the action has none, and "&amp;"
        /// when it has query text not already ending in "&amp;". The trailing separator is then
        /// removed. Example: "h/s" with q=x gives "h/s?q=x", "h/s?a=1" gives "h/s?a=1&amp;q=x", and
        /// "h/s" with no data gives "h/s".
        /// </summary>
        private string getSubmissionURL(string action, SimpleXMLNode inst, char separator)
        {
            StringBuffer sb = new StringBuffer();
            sb.append(action);
            int indexOfQuestion = action.IndexOf('?');
            if (indexOfQuestion == -1)
            {
                sb.append('?');
            }
            else
            {
                int indexLastChar = action.Length - 1;
                if (indexOfQuestion != indexLastChar && ('&') != action[indexLastChar])
                {
                    sb.append('&');
                }
            }
            _getURLParams(sb, inst, separator);
            sb.deleteCharAt(sb.Length - 1);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first entry of a non-empty Vector, or the object itself, when that is a
        /// node; otherwise null.
        /// </summary>
        private SimpleXMLNode nodeOrNull(object obj)
        {
            if (obj is Vector && ((Vector)obj).size() > 0)
            {
                obj = ((Vector)obj).elementAt(0);
            }
            if (obj is SimpleXMLNode)
            {
                return (SimpleXMLNode)obj;
            }
            return null;
        }

        private void processSubmissionError(SimpleXMLNode n, object[] ctx)
        {
            actionNE(n, XFORMS_SUBMIT_ERROR, ctx, false, true);
        }

        /// <summary>
        /// Throws when there is no target or the replacement fails, and submit reports the throw as
        /// xforms-submit-error.
        /// </summary>
        private void replaceNode(SimpleXMLNode node, SimpleXMLNode newNode)
        {
            if (node == null || !node.replaceNodeBy(newNode))
            {
                throw new System.ArgumentException("Can't replace instance node");
            }
        }

        /// <summary>
        /// Replaces the node's type-5 children with a single text node holding the response.
        /// </summary>
        private void replaceText(SimpleXMLNode node, string newNode)
        {
            if (node != null)
            {
                node.removeAllChildrenWithType(5);
                node.addChild(new SimpleXMLNode(node, null, newNode, 4));
                return;
            }
            throw new System.ArgumentException("Can't replace instance node by text");
        }

        /// <summary>
        /// Each "name:value" string from addHeader is sent under its own key, X-YHeader0,
        /// X-YHeader1 and so on, in list order.
        /// </summary>
        private void attachUserHeaders(Vector headers, Hashtable req)
        {
            if (headers == null)
            {
                return;
            }
            for (int i = 0, l = headers.size(); i < l; i++)
            {
                req.put(("X-YHeader" + i), headers.elementAt(i));
            }
        }

        private void doPut(SimpleXMLNode src, string url, string encoding, Vector headers)
        {
            if (url == null)
            {
                return;
            }
            bool file = startsIgnoreCase(url, FILE_PREFIX);

            if (startsIgnoreCase(url, HTTP_PREFIX) || startsIgnoreCase(url, HTTPS_PREFIX))
            {
                byte[] content = null;
                if (src != null)
                {
                    if (src.m_type == 1)
                    {
                        m_http.requestHeaders.put(SERIALIZATION_METHOD, APPLICATION_XML);
                        ByteArrayOutputStream baos = new ByteArrayOutputStream();
                        src.serializeDocument(baos, null);
                        content = baos.toByteArray();
                    }
                    else
                    {
                        m_http.requestHeaders.put(SERIALIZATION_METHOD, TEXT_PLAIN);
                        content = (new String(src.m_value)).getBytes((String)"UTF-8");
                    }
                }

                m_http.requestHeaders.put(X_HTTP_METHOD, "PUT");
                attachUserHeaders(headers, m_http.requestHeaders);
                retrieveText(url, content);
            }
            else
            {
                if (src == null)
                {
                    StorageManager.deleteCacheObject_NE(
                        STORAGE_WIDGETS_DATA_PRFX + m_WUID + "/" 
                        + (file ? url.Substring(8) : url));
                    return;
                }
                ByteArrayOutputStream baos = new ByteArrayOutputStream();
                src.serializeDocument(baos, null);

                StorageManager.storeCacheObject(
                    STORAGE_WIDGETS_DATA_PRFX + m_WUID + "/"
                        + (file ? url.Substring(8) : url),
                    baos.toByteArray(), 2);
            }
        }

        /// <summary>
        /// Works like doPut for http(s), with POST in X-HTTP-Method. The response replaces the
        /// target node's text when replace is "text", replaces the target node otherwise, and is
        /// read and discarded when there is no target. URLs of other schemes are not handled.
        /// </summary>
        private void doPost(SimpleXMLNode src, string url, string encoding, SimpleXMLNode targetNode, string replace, Vector headers)
        {
            if (url == null)
            {
                return;
            }
            if (startsIgnoreCase(url, HTTP_PREFIX) || startsIgnoreCase(url, HTTPS_PREFIX))
            {
                byte[] content = null;
                if (src != null)
                {
                    if (src.m_type == 1)
                    {
                        m_http.requestHeaders.put(SERIALIZATION_METHOD, APPLICATION_XML);
                        ByteArrayOutputStream baos = new ByteArrayOutputStream();
                        src.serializeDocument(baos, null);
                        content = baos.toByteArray();
                    }
                    else
                    {
                        m_http.requestHeaders.put(SERIALIZATION_METHOD, TEXT_PLAIN);
                        content = (new String(src.m_value)).getBytes((String)"UTF-8");
                    }
                }
                m_http.requestHeaders.put(X_HTTP_METHOD, "POST");
                attachUserHeaders(headers, m_http.requestHeaders);

                if (targetNode != null)
                {
                    if ("text".Equals(replace))
                    {
                        string content2 = retrieveText(url, content);
                        replaceText(targetNode, content2);
                        return;
                    }
                    else
                    {
                        SimpleXMLNode content2 = retrieveResource(url, content);
                        targetNode.replaceNodeBy(content2);
                    }
                }
                else
                {
                    retrieveText(url, content);
                }
            }
        }

        /// <summary>
        /// A target XPath is evaluated from the root of the model's default instance. When it is
        /// absent or finds no node, the root of the named instance, or else of the default
        /// instance, is used.
        /// </summary>
        private SimpleXMLNode getTargetNode(string target, string model, string instance)
        {
            SimpleXMLNode targetResult = null;
            if (target != null)
            {
                targetResult = nodeOrNull(m_WidgetSate.evaluateRef((object[])null, model, WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(model)), 1, 1, target));
            }
            if (targetResult == null)
            {
                SimpleXMLNode inst = null;
                if (instance != null)
                {
                    inst = (SimpleXMLNode)m_WidgetSate.getModelInstances(model).get(instance);
                }
                else
                {
                    inst = m_WidgetSate.getDefaultInstance(model);
                }
                targetResult = WidgetState.getInstanceRootElement(inst);
            }

            return targetResult;
        }

        /// <summary>
        /// Appends "name:value" built from the two elements' text; a header whose name resolves to
        /// an empty string is skipped.
        /// </summary>
        private void addHeader(Vector v, SimpleXMLNode name, SimpleXMLNode value_Renamed, object[] ctx)
        {
            StringBuffer sb = new StringBuffer();
            resolveValue(sb, name, ctx);
            if (sb.Length == 0)
            {
                return;
            }
            sb.append(':');
            resolveValue(sb, value_Renamed, ctx);
            v.addElement(sb.ToString());
        }

        /// <summary>
        /// Reads the nodeset, model and id attributes and the name and value elements; without both
        /// elements nothing is added. When nodeset resolves to nodes, one header is built per node,
        /// with that node and its 0-based position pushed as a repeat named by id so the
        /// expressions can refer to them; a header that fails is skipped. Otherwise one header is
        /// built in the current context.
        /// </summary>
        private void addHeaders(Vector v, SimpleXMLNode n, object[] ctx)
        {
            SimpleXMLNode child = n.getFirstChild();
            if (child == null)
            {
                return;
            }

            string nodeset = null;
            string model = null;
            string id = "";
            SimpleXMLNode value = null;
            SimpleXMLNode name = null;
            for (; child != null; child = child.m_next)
            {
                if (child.m_type == 2)
                {
                    if ("nodeset".Equals(child.m_name))
                    {
                        nodeset = child.m_value;
                    }
                    else if ("model".Equals(child.m_name))
                    {
                        model = child.m_value;
                    }
                    else if ("id".Equals(child.m_name))
                    {
                        id = child.m_value;
                    }
                }
                else if (child.m_type == 1)
                {
                    if ("value".Equals(child.m_name))
                    {
                        value = child;
                    }
                    else if ("name".Equals(child.m_name))
                    {
                        name = child;
                    }
                }
            }
            if (name == null || value == null)
            {
                return;
            }

            Vector nodeVector = null;
            try
            {
                object nodeSetInst = resolveReference(model, nodeset, ctx);
                if (nodeSetInst is SimpleXMLNode)
                {
                    nodeSetInst = Expression.toVec((SimpleXMLNode)nodeSetInst);
                }
                if (nodeSetInst is Vector)
                {
                    nodeVector = (Vector)nodeSetInst;
                }
            }
            catch (System.Exception ex)
            {
            }
            if (nodeVector != null)
            {
                Vector refModelNameStack = (Vector)ctx[2];
                refModelNameStack.addElement(model != null && model.Length != 0 ? model : refModelNameStack.lastElement());
                Vector refModelRootStack = (Vector)ctx[3];
                Vector refrModelRepeat = (Vector)ctx[0];
                Vector refrModelRepeatPos = (Vector)ctx[1];
                refrModelRepeat.addElement(id);
                int prevPOS = refModelRootStack.size();
                int prevPOS1 = refrModelRepeatPos.size();
                for (int i = 0, l = nodeVector.size(); i < l; i++)
                {
                    refModelRootStack.addElement(nodeVector.elementAt(i));
                    refrModelRepeatPos.addElement(new Integer(i));
                    try
                    {
                        addHeader(v, name, value, ctx);
                    }
                    catch (System.Exception ex)
                    {
                    }
                    // Removes the entries just pushed for this node, restoring both stacks to
                    // their depth before the loop.
                    refModelRootStack.removeElementAt(prevPOS);
                    refrModelRepeatPos.removeElementAt(prevPOS1);
                }
                refrModelRepeat.removeElementAt(refrModelRepeat.size() - 1);
                refModelNameStack.removeElementAt(refModelNameStack.size() - 1);
                return;
            }
            addHeader(v, name, value, ctx);
        }

        /// <summary>
        /// Performs a submission by id: it raises xforms-submit on the submission's children, reads
        /// its attributes and child elements, picks the data to send, and dispatches on the method
        /// (get by default, or openPage, put or post, compared case-insensitively). A failure
        /// raises xforms-submit-error and skips xforms-submit-done.
        /// </summary>
        private void submit(string id)
        {
            object[] ctx = createCtx(null);
            SimpleXMLNode submission = m_WidgetSate.getSubmission(id);
            if (submission == null)
            {
                return;
            }
            SimpleXMLNode child = submission.getFirstChild();
            actionNE(child, XFORMS_SUBMIT, ctx, false, true);
            string action = null;
            string method = null;
            string target = null;
            string ref_ = null;
            string bind = null;
            string instance_ = null;
            string replace = null;
            string resource = null;
            bool serialize = true;
            SimpleXMLNode node = child;
            Vector headers = new Vector(5, 5);
            if (node == null)
            {
                return;
            }
            for (; node != null; node = node.m_next)
            {
                if (2 == node.m_type)
                {
                    if ("action".Equals(node.m_name))
                    {
                        action = node.m_value;
                    }
                    else if ("method".Equals(node.m_name))
                    {
                        method = node.m_value;
                    }
                    else if ("target".Equals(node.m_name))
                    {
                        target = node.m_value;
                    }
                    else if ("ref".Equals(node.m_name))
                    {
                        ref_ = node.m_value;
                    }
                    else if ("bind".Equals(node.m_name))
                    {
                        bind = node.m_value;
                    }
                    else if ("replace".Equals(node.m_name))
                    {
                        replace = node.m_value;
                    }
                    else if ("instance".Equals(node.m_name))
                    {
                        instance_ = node.m_value;
                    }
                    else if ("resource".Equals(node.m_name))
                    {
                        // The first resource attribute is kept; a resource element met later in
                        // the loop overrides it.
                        if (resource == null)
                        {
                            resource = node.m_value;
                        }
                    }
                    else if ("serialize".Equals(node.m_name) && ("false".ToUpper().Equals(WMUtils.SafeToUpper(node.m_value))))
                    {
                        serialize = false;
                    }
                }
                else if (1 == node.m_type)
                {
                    if ("resource".Equals(node.m_name))
                    {
                        StringBuffer sb = new StringBuffer();
                        resolveValue(sb, node, ctx);
                        resource = sb.ToString();
                    }
                    else if ("header".Equals(node.m_name))
                    {
                        addHeaders(headers, node, ctx);
                    }
                }
            }
            // A resource, when given, replaces the action URL.
            if (resource != null)
            {
                action = resource;
            }
            SimpleXMLNode data = null;
            // Pushes the submission's model and the root of its default instance, so expressions
            // in the handlers run against that model.
            string modelForSubm = m_WidgetSate.getModelForSubmission(id);
            ((Vector)ctx[2]).addElement(modelForSubm);
            ((Vector)ctx[3]).addElement(WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(modelForSubm)));
            // The data come from the bind, else from the ref evaluated from the default instance
            // root, else are that root itself; serialize="false" drops them afterwards.
            if (bind != null)
            {
                try
                {
                    data = nodeOrNull(m_WidgetSate.getBindResults(bind));
                }
                catch (System.Exception err1)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
            }
            if (data == null && ref_ != null)
            {
                try
                {
                    data = nodeOrNull(m_WidgetSate.evaluateRef((object[])null, modelForSubm, WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(modelForSubm)), 1, 1, ref_));
                }
                catch (System.Exception err)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
            }
            if (data == null)
            {
                data = WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(modelForSubm));
            }

            if (!serialize)
            {
                data = null;
            }

            // GET puts the data into the URL. The response replaces the target's text when replace
            // is "text", and the target node otherwise.
            if (method == null || method.Length == 0 || "get".ToUpper().Equals(WMUtils.SafeToUpper(method)))
            {
                string uri = getSubmissionURL(action, data, '&');
                try
                {
                    SimpleXMLNode tar = getTargetNode(target, modelForSubm, instance_);
                    attachUserHeaders(headers, m_http.requestHeaders);
                    if ("text".Equals(replace))
                    {
                        string str = retrieveText(uri, null);
                        replaceText(tar, str);
                    }
                    else
                    {
                        SimpleXMLNode res = retrieveResource(uri, null);
                        replaceNode(tar, res);
                    }
                }
                catch (System.Exception err)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
            }
            else if ("openPage".ToUpper().Equals(WMUtils.SafeToUpper(method)))
            {
                bool res = false;
                try
                {
                    // The submission data become the new page's parameters. On success the finally
                    // block throws CONTEXT_SWITCH so the current action walk stops, since
                    // processNewPage has cleared the page it was acting on.
                    _loadNewPage(null, action, data, null, null, -1);
                    res = true;
                }
                catch (System.Exception ex)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
                finally
                {
                    if (res)
                    {
                        throw new System.SystemException(CONTEXT_SWITCH);
                    }
                }
            }
            else if ("put".ToUpper().Equals(WMUtils.SafeToUpper(method)))
            {
                try
                {
                    doPut(data, action, null, headers);
                }
                catch (System.Exception err)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
            }
            else if ("post".ToUpper().Equals(WMUtils.SafeToUpper(method)))
            {
                try
                {
                    doPost(data, action, null, getTargetNode(target, modelForSubm, instance_), replace, headers);
                }
                catch (System.Exception err)
                {
                    processSubmissionError(child, ctx);
                    return;
                }
            }

            actionNE(child, XFORMS_SUBMIT_DONE, ctx, false, true);
        }

        /// <summary>
        /// Builds a fresh five-slot context. The model stack starts with the static model or null
        /// (the default model), and the node stack with the static node or the default instance's
        /// root, so lastElement on either stack has a value from the start.
        /// </summary>
        private object[] createCtx(object[] staticCtx)
        {
            object[] ctx = new object[5];
            ctx[CTX_REPEATS] = new Vector();
            ctx[CTX_REPEATS_POS] = new Vector();
            ctx[CTX_MODEL] = new Vector();
            ctx[CTX_NODE] = new Vector();
            ctx[CTX_VARIABLES] = new Hashtable();
            ((Vector)ctx[CTX_MODEL]).addElement(staticCtx != null ? staticCtx[STATIC_CTX_MODEL] : null);
            ((Vector)ctx[CTX_NODE]).addElement(staticCtx != null ? staticCtx[STATIC_CTX_NODE] : WidgetState.getInstanceRootElement(m_WidgetSate.getDefaultInstance(null)));
            return ctx;
        }

        /// <summary>
        /// Parses the if and while attributes into slots 0 and 1 and clears the run-once marker in
        /// slot 2. A parse error returns false, and the element is then skipped.
        /// </summary>
        private bool evIfWhile(SimpleXMLNode n, Expression[] ifAndWhile)
        {
            ifAndWhile[0] = null;
            ifAndWhile[1] = null;
            ifAndWhile[2] = null;
            string vif = n.getChildValueByName("if", 2);
            string vWile = n.getChildValueByName("while", 2);
            try
            {
                if (vif != null)
                {
                    ifAndWhile[0] = Expression.parse(vif);
                }
                if (vWile != null)
                {
                    ifAndWhile[1] = Expression.parse(vWile);
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when there is no if expression or when it evaluates to true.
        /// </summary>
        private bool checkIF(Expression[] ifAndWhile, object[] ctx)
        {
            if (ifAndWhile[0] == null || (Expression.toBool(_resolveReference(null, null, ifAndWhile[0], ctx))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With a while expression, the expression is evaluated before each pass. Without one, the
        /// first call sets the marker in slot 2 and returns true, and the next call returns false,
        /// so the body runs once.
        /// </summary>
        private bool checkWhile(Expression[] ifAndWhile, object[] ctx)
        {
            if (ifAndWhile[1] != null)
            {
                return (Expression.toBool(_resolveReference(null, null, ifAndWhile[1], ctx)));
            }
            else if (ifAndWhile[2] == null)
            {
                ifAndWhile[2] = s_dummyEx;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces a node, or each node of a Vector, with the result of copy(null); any other
        /// value is returned as it is.
        /// </summary>
        private object copyIfNode(object o)
        {
            if (o is SimpleXMLNode)
            {
                return ((SimpleXMLNode)o).copy(null);
            }
            else if (o is Vector)
            {
                Vector v = (Vector)o;
                Vector v1 = new Vector(v.size());
                for (int i = 0, l = v.size(); i < l; i++)
                {
                    v1.addElement(((SimpleXMLNode)(v.elementAt(i))).copy(null));
                }
                return v1;
            }
            return o;
        }

        /// <summary>
        /// Sets a named variable in ctx slot 4. The value comes from, in order: the value attribute
        /// (a null result becomes ""), the nodeset, the single-node binding, or the element's text.
        /// A name is added to variables only when it is not yet in the table, so the enclosing
        /// action() removes only the variables its sibling list introduced. The binding is pushed
        /// only when there is no nodeset result, and it is popped in finally under the same test. A
        /// bycopy attribute stores copyIfNode results.
        /// </summary>
        private void variable(SimpleXMLNode n, object[] ctx, Vector variables)
        {
            if (n.getFirstChild() == null)
            {
                return;
            }
            object single = null;
            object res = null;
            string value = n.getChildValueByName("value", 2);
            string model = n.getChildValueByName("model", 2);
            object valueRes = null;
            try
            {
                if (value != null)
                {
                    valueRes = _resolveReference(model, value, null, ctx);
                }
            }
            catch (System.Exception e)
            {
            }
            try
            {
                string nodeset = n.getChildValueByName("nodeset", 2);
                if (nodeset != null)
                {
                    res = _resolveReference(model, nodeset, null, ctx);
                }
                if (res == null)
                {
                    single = getBindingPutOnStack(n, ctx, false);
                }
            }
            catch (System.Exception e)
            {
                return;
            }
            try
            {
                string var = n.getChildValueByName("name", 2);
                bool byCopy = n.getChildValueByName("bycopy", 2) != null;
                if (var == null)
                {
                    return;
                }
                Hashtable vars = (Hashtable)ctx[CTX_VARIABLES];
                if (!vars.containsKey(var))
                {
                    variables.addElement(var);
                }
                if (value != null)
                {
                    valueRes = valueRes == null ? "" : valueRes;
                    vars.put(var, byCopy ? copyIfNode(valueRes) : valueRes);
                }
                else if (res != null)
                {
                    vars.put(var, byCopy ? copyIfNode(res) : res);
                }
                else if (single != null)
                {
                    vars.put(var, byCopy ? copyIfNode(single) : single);
                }
                else
                {
                    StringBuffer sb = new StringBuffer();
                    resolveValue(sb, n, ctx);
                    vars.put(var, sb.ToString());
                }
            }
            finally
            {
                if (res == null)
                {
                    removeBindingFromStck(ctx);
                }
            }
        }

        /// <summary>
        /// Hands the link to RallaLin.s_rallalin.openURL.
        /// </summary>
        private void doOpenLink(string link)
        {
            RallaLin.s_rallalin.openURL(link, false, null);
        }

        /// <summary>
        /// Loads another page of the widget, passing the data chosen by the bind, or by ref
        /// (default "."), as its parameters, and targetModel/targetInst as where they go. A
        /// resource element takes precedence over the resource attribute. Errors while loading
        /// raise xforms-link-error. After a successful load, CONTEXT_SWITCH is thrown from finally
        /// to end the action walk.
        /// </summary>
        private void onOpenPage(SimpleXMLNode n, object[] ctx)
        {
            object data = null;
            string id;
            try
            {
                id = n.getChildValueByName("bind", 2);
                if (id != null)
                {
                    data = m_WidgetSate.getBindResults(id);
                }
                else
                {
                    string ref_ = n.getChildValueByName("ref", 2);
                    if (ref_ == null)
                    {
                        ref_ = ".";
                    }
                    string model = n.getChildValueByName("model", 2);
                    data = _resolveReference(model, ref_, null, ctx);
                }
            }
            catch (System.Exception e)
            {
            }
            bool done = false;
            try
            {
                string externalRes = n.getChildValueByName("resource", 2);
                SimpleXMLNode res = n.getChildByName("resource", 1);
                string targetM = n.getChildValueByName("targetModel", 2);
                string targetI = n.getChildValueByName("targetInst", 2);
                if (res != null)
                {
                    StringBuffer sb = new StringBuffer();
                    resolveValue(sb, res, ctx);
                    _loadNewPage(null, sb.ToString(), data, targetM, targetI, -1);
                }
                else if (externalRes != null)
                {
                    _loadNewPage(null, externalRes, data, targetM, targetI, -1);
                }
                done = true;
            }
            catch (System.Exception ex)
            {
                actionNE(n.getFirstChild(), XFORMS_LINK_ERROR, ctx, false, true);
            }
            finally
            {
                removeBindingFromStck(ctx);
                if (done)
                {
                    throw new System.SystemException(CONTEXT_SWITCH);
                }
            }
        }

        /// <summary>
        /// Returns the nodes of a bind or of the nodeset attribute, turning a single node into a
        /// one-element Vector. Returns null when the element has no children or the result is not a
        /// node set.
        /// </summary>
        private Vector getMultipleNodeSetBinding(SimpleXMLNode n, object[] ctx)
        {
            string bind = n.getChildValueByName("bind", 2);
            SimpleXMLNode child = n.getFirstChild();
            if (child == null)
            {
                return null;
            }
            string model = null;
            object nodeset = null;
            if (bind != null)
            {
                nodeset = m_WidgetSate.getBindResults(bind);
            }
            else
            {
                string id = n.getChildValueByName("nodeset", 2);
                model = n.getChildValueByName("model", 2);
                nodeset = resolveReference(model, id, ctx);
            }
            if (nodeset is SimpleXMLNode)
            {
                nodeset = Expression.toVec((SimpleXMLNode)nodeset);
            }
            if (!(nodeset is Vector))
            {
                return null;
            }
            return (Vector)nodeset;
        }

        /// <summary>
        /// Evaluates an "at" expression with the first node as context node and the nodeset size as
        /// context size, then rounds the result and clamps it to the nodeset. Example with 3 nodes:
        /// 2 gives the second node, 0 the first, and 5 or NaN the last.
        /// </summary>
        private object resolveAt(object[] ctx, Vector nodeset, string at, string model)
        {
            Vector mstack = (Vector)ctx[2];
            object ret_at = null;

            try
            {
                object[] evalCtx = setUpEvaluationContext(ctx);
                ret_at = m_WidgetSate.evaluateRef(evalCtx, model == null ? (string)mstack.elementAt(mstack.size() - 1) : model, (SimpleXMLNode)nodeset.elementAt(0), 1, nodeset.size(), at);
            }
            catch (System.Exception e)
            {
            }

            Double pos = null;
            pos = Expression.round(ret_at);
            double rval = pos.doubleValue();
            if (pos.isNaN() || pos.isInfinite() || rval > nodeset.size())
            {
                return nodeset.elementAt(nodeset.size() - 1);
            }
            else if (rval < 1)
            {
                return nodeset.elementAt(0);
            }
            else
            {
                return nodeset.elementAt((int)rval - 1);
            }
        }

        /// <summary>
        /// Resolves the context expression to its first node and pushes it as a binding, which
        /// finally pops; a failing context expression ends the insert before anything is pushed.
        /// </summary>
        private void doInsert(SimpleXMLNode n, object[] ctx)
        {
            string cntx = n.getChildValueByName("context", 2);
            string model = n.getChildValueByName("model", 2);
            Vector nodeset = null;
            object context = null;
            try
            {
                if (cntx != null)
                {
                    context = _resolveReference(model, cntx, null, ctx);
                    context = Expression.getFirstNode(context);
                    if (context != null)
                    {
                        putBindingOnStack(model, context, ctx);
                    }
                }
            }
            catch (System.Exception e)
            {
                return;
            }
            try
            {
                nodeset = getMultipleNodeSetBinding(n, ctx);
                if (nodeset == null && context == null)
                {
                    return;
                }

                string origin = n.getChildValueByName("origin", 2);
                object origine = null;
                Vector nodesetVec = null;

                if (origin != null)
                {
                    origine = _resolveReference(model, origin, null, ctx);
                }
                else if (nodeset != null && nodeset.size() > 0)
                {
                    origine = nodeset.elementAt(nodeset.size() - 1);
                }

                if (origine is SimpleXMLNode)
                {
                    origine = Expression.toVec((SimpleXMLNode)origine);
                }

                if (!(origine is Vector))
                {
                    return;
                }

                nodesetVec = (Vector)origine;

                if (nodeset != null && nodeset.size() != 0)
                {
                    string at = n.getChildValueByName("at", 2);
                    if (at != null)
                    {
                        resolveAt(ctx, nodeset, at, model);
                    }
                    else
                    {
                        nodeset.elementAt(nodeset.size() - 1);
                    }
                }
                for (int i = 0, l = nodesetVec.size(); i < l; i++)
                {
                    ((SimpleXMLNode)(nodesetVec.elementAt(i))).copy(null);
                }
            }
            catch (System.Exception ex)
            {
            }
            finally
            {
                if (context != null)
                {
                    removeBindingFromStck(ctx);
                }
            }
        }

        /// <summary>
        /// Opens an external link taken from the resource element, the resource attribute or the
        /// bound value, in that order. A failure raises xforms-link-error. The binding pushed first
        /// is popped in finally.
        /// </summary>
        private void onOpen(SimpleXMLNode n, object[] ctx)
        {
            object single = null;
            try
            {
                single = getBindingPutOnStack(n, ctx, false);
            }
            catch (System.Exception ex)
            {
            }
            try
            {
                string mextRes = n.getChildValueByName("resource", 2);
                SimpleXMLNode res = n.getChildByName("resource", 1);
                if (res != null)
                {
                    StringBuffer sb = new StringBuffer();
                    resolveValue(sb, res, ctx);
                    doOpenLink(sb.ToString());
                }
                else if (mextRes != null)
                {
                    doOpenLink(mextRes);
                }
                else if (single != null)
                {
                    doOpenLink(Expression.strValue(single));
                }
            }
            catch (System.Exception ex)
            {
                actionNE(n.getFirstChild(), XFORMS_LINK_ERROR, ctx, false, true);
            }
            finally
            {
                removeBindingFromStck(ctx);
            }
        }

        /// <summary>
        /// Returns the string result of the value attribute, or else the string of the implicit
        /// single-node binding. On error it raises xforms-output-error and returns "".
        /// </summary>
        public virtual string resolveOutput(SimpleXMLNode n, object[] ctx)
        {
            try
            {
                string value = n.getChildValueByName("value", 2);
                string model = n.getChildValueByName("model", 2);
                if (value != null)
                {
                    return Expression.strValue(resolveReference(model, value, ctx));
                }
                return Expression.strValue(getSingleNodeBinding(model, n, ctx, true));
            }
            catch (System.Exception e)
            {
                actionNE(n.getFirstChild(), XFORMS_OUTPUT_ERROR, ctx, false, true);
                return "";
            }
        }

        /// <summary>
        /// Removes the names listed in variables from the variable table.
        /// </summary>
        private void removeVariablesFromScope(Vector variables, object[] ctx)
        {
            Hashtable vars = (Hashtable)ctx[CTX_VARIABLES];
            for (int i = 0, l = variables.size(); i < l; i++)
            {
                vars.remove(variables.elementAt(i));
            }
        }

        /// <summary>
        /// Runs a model's handlers for the event passed in params_Renamed, with name pushed on the
        /// model stack.
        /// </summary>
        public virtual void processModelEvent(SimpleXMLNode model, string name, object params_Renamed)
        {
            object[] ctx = createCtx(null);
            ((Vector)ctx[2]).addElement(name);
            action(model.getFirstChild(), (string)params_Renamed, ctx, false);
        }

        /// <summary>
        /// Runs action with every exception swallowed, except a CONTEXT_SWITCH SystemException when
        /// letStopThrough is set. That one is rethrown, so a page change still ends the outer walk.
        /// </summary>
        public virtual void actionNE(SimpleXMLNode actions, string ev, object[] ctx, bool doAll, bool letStopThrough)
        {
            try
            {
                action(actions, ev, ctx, doAll);
            }
            catch (System.SystemException e)
            {
                if (letStopThrough && CONTEXT_SWITCH.Equals(e.Message))
                {
                    throw e;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// The case element's text wins; the case attribute is used when the element is absent or
        /// its text is empty.
        /// </summary>
        private void processToggle(SimpleXMLNode n, object[] ctx)
        {
            string caseId = null;
            SimpleXMLNode caseNode = n.getChildByName("case", 1);
            if (caseNode != null)
            {
                StringBuffer sb = new StringBuffer();
                resolveValue(sb, caseNode, ctx);
                caseId = sb.ToString();
            }
            if (caseId == null || caseId.Length == 0)
            {
                caseId = n.getChildValueByName("case", 2);
            }
            if (caseId != null)
            {
                m_WidgetSate.setToggled(caseId);
            }
        }

        /// <summary>
        /// Renders the message element and sends the layout to the renderer on a show-message
        /// ticket.
        /// </summary>
        private void showMessage(SimpleXMLNode n, object[] ctx)
        {
            Layout l = _renderNode(n, m_WidgetRendrer);
            Ticket t = Ticket.getTicket(TICKET_SHOW_MESSAGE);
            t.setTicketListener(m_WidgetRendrer);
            t.jobParams = new object[] { l };
            returnTicket(t, 0, null);
        }

        /// <summary>
        /// Walks n and its following siblings, running each element whose event matches ev, or
        /// every element when doAll is set or ev is null, and whose if holds. action, setvalue,
        /// send, message, variable and insert loop on while, or run once without it; toggle,
        /// open/load and openPage run once. Children of an action element run with doAll, so their
        /// own event attributes are not checked. Variables set in this sibling list are removed at
        /// the end; an exception thrown out of the walk skips that removal.
        /// </summary>
        public virtual void action(SimpleXMLNode n, string ev, object[] ctx, bool doAll)
        {
            if (n == null)
            {
                return;
            }
            if (ev == null)
            {
                doAll = true;
            }
            // Reused for every sibling: evIfWhile resets it before each test, and the event check
            // short-circuits ahead of it.
            Expression[] ifAndWhile = new Expression[3];
            Vector variables = new Vector(5, 5);
            for (; n != null; n = n.m_next)
            {
                if (n.m_type == 1)
                {
                    if ("toggle".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            processToggle(n, ctx);
                        }
                    }
                    else if ("action".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            while (checkWhile(ifAndWhile, ctx))
                            {
                                action(n.getFirstChild(), ev, ctx, true);
                            }
                        }
                    }
                    else if ("setvalue".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            while (checkWhile(ifAndWhile, ctx))
                            {
                                processSetValue(n, ctx);
                            }
                        }
                    }
                    else if ("send".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            while (checkWhile(ifAndWhile, ctx))
                            {
                                submit(n.getChildValueByName("submission", 2));
                            }
                        }
                    }
                    else if ("message".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            while (checkWhile(ifAndWhile, ctx))
                            {
                                showMessage(n, ctx);
                            }
                        }
                    }
                    else if ("variable".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            while (checkWhile(ifAndWhile, ctx))
                            {
                                variable(n, ctx, variables);
                            }
                        }
                    }
                    else if ("open".Equals(n.m_name) || "load".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            onOpen(n, ctx);
                        }
                    }
                    else if ("openPage".Equals(n.m_name))
                    {
                        if ((doAll || ev.Equals(getEvent(n))) && (evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                        {
                            onOpenPage(n, ctx);
                        }
                    }
                    else if ("insert".Equals(n.m_name))
                    {
                        if (doAll || ev.Equals(getEvent(n)))
                        {
                            if ((evIfWhile(n, ifAndWhile)) && checkIF(ifAndWhile, ctx))
                            {
                                while (checkWhile(ifAndWhile, ctx))
                                {
                                    doInsert(n, ctx);
                                }
                            }
                        }
                    }
                }
            }
            removeVariablesFromScope(variables, ctx);
        }

        /// <summary>
        /// Runs the handlers under parent for the event, with a context seeded from staticCtx.
        /// CONTEXT_SWITCH is swallowed because it only means a new page took over; any other
        /// exception leaves the method without returning the ticket. Rebuild, recalculate and
        /// revalidate then update the state before the ticket returns.
        /// </summary>
        private void _performAction(Ticket ticket, SimpleXMLNode parent, string event_Renamed, object[] staticCtx)
        {
            object[] ctx = createCtx(staticCtx);
            try
            {
                action(parent.getFirstChild(), event_Renamed, ctx, false);
            }
            catch (System.SystemException e)
            {
                if (!CONTEXT_SWITCH.Equals(e.Message))
                {
                    throw e;
                }
            }
            try
            {
                m_WidgetSate.rebuild();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            m_WidgetSate.recalculate();
            m_WidgetSate.revalidate();
            returnTicket(ticket, 0, null);
        }

        public virtual void performAction(Ticket ticket, SimpleXMLNode parent, string event_Renamed, object[] staticCtx)
        {
            addJobToQueue(ticket, this, METHOD_PERFORM_ACTION, new object[] { parent, event_Renamed, staticCtx });
        }

        public override void startCommand(int type, WbxmlSerializer serializer)
        {
        }

        /// <summary>
        /// Opens the query tag with a request id taken from the incrementing id counter, the
        /// timestamp and the query type. It also tags m_http with the API type and with "T:" plus
        /// the type, e.g. "T:4102". It depends on m_http being the job's connection, which
        /// processJob sets.
        /// </summary>
        public override void startQuery(int type, WbxmlSerializer serializer)
        {
            serializer.startTag(20480);
            serializer.attribute(4097, (string)String.valueOf(id++));
            serializer.attribute(4101, timestamp);
            m_http.apiType = api;
            m_http.apiReqType = ("T:" + type);
            serializer.attribute(4096, type);
        }

        /// <summary>
        /// Returns the ticket as completed, whatever status is reported.
        /// </summary>
        public override void stateChanged(Ticket ticket, int status)
        {
            returnTicket(ticket, 0, null);
        }

        private string createXPath(SimpleXMLNode node)
        {
            StringBuffer sb = new StringBuffer();
            Vector stack = new Vector(10);
            stack.addElement(node);
            for (SimpleXMLNode n = node.m_parent; n != null; n = n.m_parent)
            {
                stack.addElement(n);
            }
            sb.append('/');
            for (int i = 0, l = stack.size(); i < l; i++)
            {
                sb.append(((SimpleXMLNode)(stack.elementAt(i))).m_name);
                sb.append('/');
            }
            if (node.m_type == 2)
            {
                sb.append('@').append(node.m_name);
            }
            else if (node.m_type == 4)
            {
                sb.append("text()");
            }
            else
            {
                sb.append(node.m_name);
            }
            if (stack.size() > 0 && node.m_type == 2)
            {
                int index = 1;
                for (SimpleXMLNode sn = node.getPrev(); sn != null; sn = sn.m_prev)
                {
                    index++;
                }
                if (index != 1)
                {
                    sb.append('[').append(index).append(']');
                }
            }
            return sb.ToString();
        }

        public virtual void welog(int id, object[] params_Renamed, object[] ctx, SimpleXMLNode node)
        {
            string str = Str.t[id];
            if (params_Renamed != null)
            {
                Util.buildString(str, params_Renamed);
            }
        }

        /// <summary>
        /// Answers SDK commands. "reload", with a widget id as body, reinstalls each package-list
        /// entry with that id, waiting via WMUtils.Sleep(5000) after each. It then resets the
        /// widget's panel state if the widget is registered. If the list is not cached yet,
        /// getWidgetList only queues its fetch, and no reinstall happens. "debug", "data" and
        /// "http" return fixed text, and any other command returns null.
        /// </summary>
        public virtual string processSDKCommand(string cmdId, string body)
        {
            if ("reload".Equals(cmdId))
            {
                string wuid = body;
                Ticket tik = Ticket.getUserTicket(500);
                SimpleXMLNode list = getWidgetList(tik, null, null);
                if (list != null)
                {
                    for (SimpleXMLNode n = list.getFirstChild(); n != null; n = n.m_next)
                    {
                        if (n.m_type == 1)
                        {
                            // Entries are read from elements named "list" one level below the
                            // root's element children.
                            for (SimpleXMLNode n1 = n.getFirstChild(); n1 != null; n1 = n1.m_next)
                            {
                                if (n1.m_type == 1 && "list".Equals(n1.m_name))
                                {
                                    for (SimpleXMLNode n2 = n1.getFirstChild(); n2 != null; n2 = n2.m_next)
                                    {
                                        string id = n2.getChildValueByName("id", 1);
                                        if (wuid.Equals(id))
                                        {
                                            Ticket t = Ticket.getUserTicket(501);

                                            installPackage(t, n2);
                                            try
                                            {
                                                WMUtils.Sleep(5000);
                                            }
                                            catch (ThreadInterruptedException ie)
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Looks the id up among the registered widgets; the panel state is replaced only
                // for a registered one.
                Hashtable ids = s_WidgetIds;
                Enumeration keys = ids.keys();
                string key = null;
                while (keys.hasMoreElements())
                {
                    string k = (string)keys.nextElement();
                    if (wuid.Equals(k))
                    {
                        key = k;
                    }
                }
                if (key != null)
                {
                    PanelController.smReplaceState(PanelController.smCreateUSI(key, 0, 0), -1, null);
                }
                return "OK";
            }
            else if ("debug".Equals(cmdId))
            {
                return "Some debug Info";
            }
            else if ("data".Equals(cmdId))
            {
                return "Here comes the data";
            }
            else if ("http".Equals(cmdId))
            {
                return "Here comed http traffic";
            }
            return null;
        }
    }
}
