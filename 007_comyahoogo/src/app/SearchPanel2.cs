/*
 * Handles what happens when the user acts on the search content this panel renders: switchers,
 * links, forms, map and navigation entries, and popup menus. Each screen's state is an object
 * array laid out by the IDX_STATE_DATA_* constants and pushed with PanelController.smPushState
 * under a USI built from a widget ID, a state number and an index. Every layout shares slots 0 to
 * 4 and reuses slots from 5 upward for its own data. Handlers read the object arrays stored as
 * component attributes, then push or pop a state, start a search through m_manager, open a URL, or
 * show a popup whose weak reference and handle go into m_popup and m_popup_handle.
 */
namespace com.yahoo.go.app
{
	/// <summary>
	/// Panel for all search rendering: 
	/// - category tab overview
	/// - search results
	/// - landingpage
	/// - user defined item pages
	/// 
	/// While SearchPanel1 was responsible for rendering of (near) whole pages,
	/// SearchPanel2 is only responsible for rendering page content received 
	/// from SearchManager2 which is responsible for the full page.
	/// </summary>
	public partial class SearchPanel2 : PanelController, com.yahoo.go.skinui.IKeyListener, 
	ITicketListener, com.yahoo.go.skinui.ILineEditControlObserver
	{
		internal const  int MBOOSTER_MAX_INSTANCES = 1;
		public const string WP_SearchPanel_rules = "WP.SearchPanel.rules.txt";
		//
		// STATE_DATA / CACHED_DATA / EXERNAL_DATA
		//
		public const string WIDGET_ID = "rallalin-frontpage";
		/// <summary>
		/// Passed as the index argument of smCreateUSI whenever this panel pushes one of its own
		/// states.
		/// </summary>
		private const  int IDX_FIRST = 0;
		private const  int MESSAGE_BACK = -5;
		private const  int ERROR_OCCURED = -6;
		//
		// STATE_DATA / STATE_SHOW_OVERVIEW
		//
		public const  int IDX_STATE_DATA_SEARCH_PARAMS = 0;
		public const  int IDX_STATE_DATA_CATEGORY = 1;
		public const  int IDX_STATE_DATA_SUBCATEGORY = 2;
		private const  int IDX_STATE_DATA_TEMP_FORM_STATE = 3;
		private const  int IDX_STATE_DATA_TEMP_FORM_FIELD_ID = 4;
		/// <summary>
		/// Slots 0 to 4 are common to every state layout. The center view adds only slot 5, which
		/// gives an array length of 6.
		/// </summary>
		public const  int IDX_STATE_DATA_CENTER_REFERENCE = 5;
		public const  int ARRAY_LENGTH_STATE_DATA_CENTER = 6;

		// SKPYYY-1091 lets move on with minimal state data
		private const  int ARRAY_LENGTH_STATE_DATA_OVERVIEW = 5;

		//
		// STATE_DATA / STATE_SHOW_CLUSTER
		//
		public const  int IDX_STATE_DATA_CLUSTER_TERM = 5;
		/// <summary>
		/// The cluster layout reuses slots 5 to 8. The same indices mean different things in other
		/// layouts, so an array must be read with the constants of the state it was pushed for.
		/// </summary>
		public const  int IDX_STATE_DATA_CLUSTER_REFERENCE = 6;
		public const  int IDX_STATE_DATA_CLUSTER_TOTAL = 7;
		public const  int IDX_STATE_DATA_CLUSTER_OFFSET = 8;
		private const  int ARRAY_LENGTH_STATE_DATA_CLUSTER = 9;

		//
		// STATE_DATA / STATE_SHOW_ITEM
		//
		public const  int IDX_STATE_DATA_ITEM_INDEX = 9;
		/// <summary>
		/// The item layout is the cluster layout plus one slot for the item index, which gives
		/// length 10.
		/// </summary>
		public const  int ARRAY_LENGTH_STATE_DATA_ITEM = 10;

		//
		// STATE_DATA / STATE_SHOW_LANDINGPAGE
		//
		private const  int IDX_STATE_DATA_LANDING_PAGE_REFERENCE = 5;
		/// <summary>
		/// Landing page data again starts at slot 5 and runs to slot 11. The arrays pushed for this
		/// state are therefore allocated with 12 entries.
		/// </summary>
		private const  int IDX_STATE_DATA_LANDING_PAGE_USE_CACHED_VERSION = 6;
		private const  int IDX_STATE_DATA_LANDING_PAGE_LOADING_TEXT = 7;
		private const  int IDX_STATE_DATA_LANDING_PAGE_VIA_FRONTPAGE = 8;
		private const  int IDX_STATE_DATA_LANDING_PAGE_FORMVALUES = 9;
		private const  int IDX_STATE_DATA_LANDING_PAGE_USE_HTTPS = 10;
		private const  int IDX_STATE_DATA_LANDING_PAGE_WIDGET_ID = 11;
		private const  int ARRAY_LENGTH_STATE_DATA_LANDING_PAGE = 12;

		//
		// STATE_data / STATE_SHOW_ITEMPAGE
		//
		private const  int IDX_STATE_DATA_EXTERNAL_CONTENT_PAGE_CONTENT = 5;
		private const  int IDX_STATE_DATA_EXTERNAL_CONTENT_PAGE_REFERENCE = 6;
		private const  int IDX_STATE_DATA_EXTERNAL_CONTENT_PAGE_AD_DATA = 7;
		private const  int ARRAY_LENGTH_STATE_DATA_EXTERNAL_CONTENT_PAGE = 8;

		//
		// STATE_DATA / STATE_SET_PREFERENCES
		//
		private const  int IDX_STATE_DATA_SET_PREFERENCES_PARAMS = 5;
		private const  int ARRAY_LENGTH_STATE_DATA_SET_PREFERENCES = 6;

		//
		// STATE_DATA / STATE_SET_CONTENT
		//
		private const  int IDX_STATE_DATA_SET_CONTENT_REFERENCE = 5;
		private const  int IDX_STATE_DATA_SET_CONTENT_COMMENT = 6;
		private const  int ARRAY_LENGTH_STATE_DATA_SET_CONTENT = 7;

		//
		// CACHED_DATA / STATE_SHOW_OVERVIEW
		// SearchManager2.getCenterViewPage()
		//
		private const  int IDX_PERSISTED_STATE_DATA = 0;
		/// <summary>
		/// Outer array in which a center view is persisted: state data, cached data, then external
		/// data.
		/// </summary>
		private const  int IDX_PERSISTED_CACHED_DATA = 1;
		private const  int IDX_PERSISTED_EXTERNAL = 2;
		private const  int ARRAY_LENGTH_PERSISTED = 3;

		/// <summary>
		/// The landing page persistence puts external data first, unlike the IDX_PERSISTED_* order
		/// above.
		/// </summary>
		private const  int IDX_PERSISTED_LP_EXTERNAL = 0;
		private const  int IDX_PERSISTED_LP_STATE_DATA = 1;
		private const  int IDX_PERSISTED_LP_CACHED_DATA = 2;
		private const  int ARRAY_LENGTH_PERSISTED_LP = 3;

		/// <summary>
		/// Layout of a page row in m_currentPage. actionOpenMapWithPOI takes a row's TYPE and
		/// ACTION entries as the category and subcategory of the local panel state.
		/// </summary>
		private const  int IDX_PAGEID_TYPE = 0;
		private const  int IDX_PAGEID_ACTION = 1;
		private const  int IDX_PAGEID_ICON = 2;
		private const  int IDX_PAGEID_LABEL = 3;
		private const  int IDX_PAGEID_PHONE_NUMBER = 4;
		private const  int IDX_PAGEID_REFERENCE = 5;
		private const  int ARRAY_LENGTH_PAGEID = 6;

		//
		// SET_CONTENT modes
		//
		private const  int SET_CONTENT_MODE_RATING = 0;
		private const  int SET_CONTENT_MODE_REVIEW = 1;
		private const  int SET_CONTENT_MODE_RATING_REVIEW = 2;
		private const  int SET_CONTENT_MODE_INPUT = 3;

		//
		// RETURN_CODE
		//
		public const  int RV_CHANGE_LOCATION = 2;
		public const  int RV_POI_DETAILS = 3;

		//
		// Ticketed http requests ids
		//
		private const  int TICKET_SET_CONTENT = 100;
		private const  int TICKET_SET_PREFERENCES = 150;
		private const  int TICKET_SUBSCRIBE_WIDGET = 151;
		private const  int TICKET_UNSUBSCRIBE_WIDGET = 152;
		private const  int TICKET_ADD_TO_WATCHLIST = 200;
		public const  int TICKET_UPDATE_GRID = 201;

		//
		// Number of rows per page in grid mode
		//
		protected internal static  int GRID_RESULTS_PER_PAGE;
		/// <summary>
		/// Used instead of GRID_RESULTS_PER_PAGE when a category's view type is 1.
		/// </summary>
		protected internal const  int LIST_RESULTS_PER_PAGE = 9;

		//
		// Clickable rules
		//
		private const  int IDX_ITEM_CLUSTER_INDEX = 0;
		private const  int IDX_ITEM_ITEM_INDEX = 1;
		private const  int ARRAY_LENGTH_INDICES = 2;
		//
		// ACTION IDs (>= 1000 for all Panels)
		//
		private const  int ACTION_OPEN_AD = 1001;
		private const  int ACTION_DID_YOU_MEAN = 1002;
		private const  int ACTION_TRY_ALSO = 1003;
		private const  int ACTION_NEXT_PAGE = 1004;
		private const  int ACTION_REFINE_SEARCH = 1010;
		private const  int ACTION_CHANGE_LOCATION = 1011;
		private const  int ACTION_OPEN_LOCAL_MAPPOI = 1013;
		private const  int ACTION_RATING_CHOOSE_STARS = 1015;
		private const  int ACTION_RATING_ADD_COMMENT = 1016;
		private const  int ACTION_SET_CONTENT_OPTIONS = 1017;
		private const  int ACTION_SET_CONTENT_CONFIRM = 1018;
		private const  int ACTION_ADD_TO_WATCHLIST = 1020;
		private const  int ACTION_TOP_SEARCHES = 1021;
		private const  int ACTION_NEW_SEARCH = 1022;
		private const  int ACTION_SHARE_THIS_PAGE = 1023;
		private const  int ACTION_OPEN_ADDRESS_BOOK = 1025;
		private const  int ACTION_OPEN_NAVIGATION = 1027;
		private const  int ACTION_OPEN_CLUSTER_LINK = 1028;
		private const  int ACTION_SELECT_ALTERNATE = 1029;
		private const  int ACTION_PIM_QUERY = 1030;
		private const  int ACTION_SWITCH_PAGE = 1031;
		private const  int ACTION_CAPTURE_USER_TEXT = 1032;
		private const  int ACTION_SUBMIT_FORM = 1033;
		private const  int ACTION_OPEN_RECENT_ITEM = 1034;
		private const  int ACTION_CANCEL_JOB = 1035;
		private const  int ACTION_WIDGET_UNSUBSCRIBE = 1036;
		private const  int ACTION_FORM_EDIT_TEXTAREA = 1037;
		private const  int ACTION_OPEN_LINK_MULTIPLE = 1038;
		private const  int ACTION_SWITCHER_HEADER = 1039;
		private const  int ACTION_SWITCHER_HEADER_SHORT = 1040;
		private const  int ACTION_PAGINATE = 1041;
		private const  int ACTION_SEARCH = 1042;
		private const  int ACTION_WIDGET_SUBSCRIBE = 1043;
		private const  int ACTION_OPEN_MAP = 1044;
		private const  int ACTION_FORM_CHANGE_LOCATION = 1045;

		//
		// EXT ACTION IDs (magic < 1000)
		//
		private const  int EXT_ACTION_SAFE_SEARCH = 240;
		private const  int EXT_ACTION_CLEAR_RECENT = 242;
		//
		// The expected values for SafeSearch radio buttons in search dashboard
		//
		private const  int EXT_ACTION_SAFE_SEARCH_ON = 245;
		private const  int EXT_ACTION_SAFE_SEARCH_OFF = 246;


		//
		// STATES
		//
		public const  int STATE_SHOW_OVERVIEW = 1;
		public const  int STATE_SHOW_CLUSTER = 2;
		public const  int STATE_SHOW_ITEM = 3;
		public const  int STATE_SHOW_LANDINGPAGE = 4;
		public const  int STATE_SHOW_ITEMPAGE = 5;
		public const  int STATE_SEARCH_CUSTOMIZATION = 6;
		public const  int STATE_SEARCH_SAFE_SEARCH = 7;
		public const  int STATE_SET_CONTENT = 8;
		public const  int STATE_SET_PREFERENCES = 9;
		public const  int STATE_TOP_SEARCHES = 10;
		public const  int STATE_NO_SEARCH_TERM = 11;
		public const  int STATE_ADDRESS_BOOK = 12;
		/// <summary>
		/// This has no initializer, so it keeps the default value 0. That value differs from every
		/// other STATE_* value.
		/// </summary>
		public static readonly int STATE_ERROR;

		//
		// MODES
		//
		private const  int MODE_EXTERNALLY_CALLED = 1;
		private const  int MODE_RESTORED = 2;
		public const  int MODE_CONVERT_PARAMS = 4;
		
		/// <summary>
		/// Supplies the current search term, location and context, and sends preference changes. It
		/// is set once in the constructor.
		/// </summary>
		private SearchManager2 m_manager = null;
		/// <summary>
		/// Weak references to UI objects. The constructor builds the first four around a null
		/// target, so those fields are never null themselves.
		/// </summary>
		private com.yahoo.go.util.RallaLinWeakReference m_dropEdit;
		private com.yahoo.go.util.RallaLinWeakReference m_ratingDropdown;
		private com.yahoo.go.util.RallaLinWeakReference m_ratingShowIDDropdown;
		private com.yahoo.go.util.RallaLinWeakReference m_centerReference;
		private com.yahoo.go.util.RallaLinWeakReference m_currentJob;
		/// <summary>
		/// Holds the popup last pushed by a handler in this class. m_popup_handle keeps the value
		/// that pushComponent returned for it.
		/// </summary>
		private com.yahoo.go.util.RallaLinWeakReference m_popup;
		private int m_popup_handle;
		private string[] m_currentTrackingData;
		private string m_loadingTitle;
		private string m_titleBase;
		private string m_titlePagination;
		private javaNet.util.Vector m_currentPage;
		private int m_contentPartCount;
		private bool m_clickToChangeShown = false;
		private bool m_firstItemRendered = false;
		private bool m_hideNextClusterHeader;
		private int m_suppressCommands;
		private object[] m_submitLink;
		private object[] m_currentForm;
		private javaNet.util.Vector m_currentFormFields;
		private int m_currentTaIShorten;
		private object[] m_pageId;
		private javaNet.util.Hashtable m_switcherObjects = null;
		private bool m_renderingModule;
		private string m_renderingModuleType;
		private string m_renderingModuleStyle;
		private javaNet.util.Hashtable m_currentAnchorElements;

		private bool m_widgetIsYahoo;
		private string m_widgetSpaceID;
		private string m_widgetProp;
		private javax.microedition.lcdui.Command m_backCmd;
		private static com.yahoo.go.skinui.ImageHolder sm_searchIcon ;

		private static com.yahoo.go.skinui.ImageHolder sm_footerIcon ;

		private static com.yahoo.go.skinui.ImageHolder sm_arrowRightIcon ;

		private static com.yahoo.go.skinui.ImageHolder sm_arrowLeftIcon ;

		private static com.yahoo.go.skinui.ImageHolder sm_frontpageActionIconWhite ;

		private static com.yahoo.go.skinui.ImageHolder sm_frontpageActionIconGrey ;

		private static com.yahoo.go.skinui.ImageHolder sm_frontpageActionIconBlue ;

		private static com.yahoo.go.skinui.ImageHolder sm_invisible ;

		/// <summary>
		/// Widget ID used as the first argument of smCreateUSI for every state that this panel
		/// pushes for itself.
		/// </summary>
		private string m_widgetID;
		public SearchPanel2(string widgetID)
		{

			// Grid page size is the thumb rows times thumbs per row. For example, 3 rows of 4
			// thumbs give 12 results per page.
			GRID_RESULTS_PER_PAGE = com.yahoo.go.skinui.ResolutionSkinData.NumOfThumbRows * RallaLin.s_thumbsInRow;
			//
			// Get SearchManager - create new one to keep panel state in case 
			// SearchPanel was triggered via url from othere place (eg. CalendarPanel)
			//
			m_manager = SearchManager2.getInstance(true);
			// Each reference is wrapped with no target yet, so the fields hold a reference object
			// from construction on.
			m_dropEdit = new com.yahoo.go.util.RallaLinWeakReference(null);
			m_ratingDropdown = new com.yahoo.go.util.RallaLinWeakReference(null);
			m_ratingShowIDDropdown = new com.yahoo.go.util.RallaLinWeakReference(null);
			m_centerReference = new com.yahoo.go.util.RallaLinWeakReference(null);

			m_widgetID = widgetID;
		}

		//
		// Optional events (onAction) from other panels
		//
		private bool actionSwitcher(com.yahoo.go.skinui.Component item, bool left)
		{
			// The switcher's attribute holds the left entry at index 0 and the right entry at
			// index 1. Each entry is a link part with the action code at 3, the type at 4 and the
			// reference vector at 6.
			object[] attr = (object[])item.getAttribute();
			object[] row = (object[])attr[left ? IDX_ITEM_CLUSTER_INDEX : IDX_ITEM_ITEM_INDEX];
			// A one-sided switcher ("l" or "r") has no entry on its other side: that press is not handled.
			if (row == null)
				return false;
			int action = ((javaNet.lang.Integer)row[3]).intValue();
			javaNet.util.Vector parts = (javaNet.util.Vector)row[6];
			// 'new' search link
			if (action == 2076)
			{
				string type = (string)row[4];
				if (type != null && type.Equals("new"))
				{
					// Twelve slots match the landing page layout. Copying the current params,
					// category and subcategory keeps the new page in the same search context.
					object[] state_params = new object[12];
					state_params[IDX_STATE_DATA_SEARCH_PARAMS] = smCurrentSearchParams();
					state_params[IDX_STATE_DATA_CATEGORY] = smCurrentCategory();
					state_params[IDX_STATE_DATA_SUBCATEGORY] = smCurrentSubCategory();
					state_params[IDX_STATE_DATA_LANDING_PAGE_REFERENCE] = parts;
					state_params[IDX_STATE_DATA_LANDING_PAGE_VIA_FRONTPAGE] = smCurrentViaFrontpage();
					state_params[IDX_STATE_DATA_LANDING_PAGE_WIDGET_ID] = smCurrentWidgetID();
					PanelController.smPushState(PanelController.smCreateUSI(
						m_widgetID, STATE_SHOW_LANDINGPAGE, IDX_FIRST), -1, state_params);
					return true;
				}
			}
			// back link
			else if (action == 2097)
			{
				// A back link leaves this state by popping it instead of pushing a new one.
				PanelController.smPopState(PanelController.id2cmd(720));
				return true;
			}
			return false;
		}

		//
		// Open cluster or details of tick entry (ACTION_CLUSTER_ITEM)
		//
		private void actionOpenSearchFromReference(javaNet.util.Vector reference)
		{
			// The reference is a vector of name/value pairs read through getValueForKey. Its
			// x_type picks the branch: "clustered" starts a search, "categorized" opens a cluster
			// and "map" opens the local panel. A missing or unknown type does nothing.
			string gId = SearchManager2.getValueForKey("x_type", reference);
			if (gId == null)
			{
				return;
			}
			if (gId.Equals("clustered"))
			{
				//
				// No active search term: Take search term from panel state
				//
				string searchTerm = SearchManager2.getValueForKey("x_term", reference);
				string context = SearchManager2.getValueForKey("x_context", reference);
				string dref = SearchManager2.getValueForKey("x_reference", reference);
				if (searchTerm == null)
				{
					searchTerm = m_manager.getCurrentSearchTerm();
				}
				//
				// Build search parameters for startSearch
				// SKPYYY-9253 : Don't preserve region
				//
				object[] newParams = new object[8];
				// Search parameter layout: 0 is the term, 1 the context, 2 the extra parameter
				// vector and 3 the location. The other slots stay null.
				newParams[0] = searchTerm;
				newParams[1] = context;
				newParams[3] = m_manager.getCurrentSearchLocation();
				javaNet.util.Vector parms = new javaNet.util.Vector(1, 1);
				// We have to check if we start from another calendar context than the one of 
				// the following search. If not we ignore it. 
				if (m_manager.isSpecialSearchCalendar())
				{
					// In a calendar search, an explicit x_startTime is always passed on. Without
					// one, the search is dropped when the target context equals the current one,
					// or when it goes from "calendar" to "calendar/agenda".
					string timeOffset = SearchManager2.getValueForKey("x_startTime", reference);
					if (timeOffset != null)
					{
						string[] calStartParams = new string[2];
						calStartParams[0] = "x_startTime";
						calStartParams[1] = timeOffset;
						parms.addElement(calStartParams);
					}
					else
					{
						if (com.yahoo.go.util.Util.isEqual(context, m_manager.getCurrentSearchContext()))
						{
							return;
						}
						else if (com.yahoo.go.util.Util.isEqual(m_manager.getCurrentSearchContext(), "calendar") && 
							com.yahoo.go.util.Util.isEqual(context, "calendar/agenda"))
						{
							return;
						}
					}

				}
				// The reference ID, when present, is passed on as an x_reference pair next to any
				// start time.
				if (dref != null)
				{
					string[] dref_param= new string[2];
					dref_param[0] = "x_reference";
					dref_param[1] = dref;
					parms.addElement(dref_param);
				}
				newParams[2] = parms;
				actionStartSearch(newParams, true);
			}
			else if (gId.Equals("categorized"))
			{
				string searchTerm = SearchManager2.getValueForKey("x_term", reference);
				string category = SearchManager2.getValueForKey("x_cat", reference);
				string subcat = SearchManager2.getValueForKey("x_subcat", reference);
				if (searchTerm == null)
				{
					searchTerm = m_manager.getCurrentSearchTerm();
				}
				// View type 1 gives 9 items per page. Any other value uses the grid size, for
				// example 12 for a 3 by 4 grid.
				int gridResultsPerPage = m_manager.getCategoryViewType(category) == 1 ?
					LIST_RESULTS_PER_PAGE : GRID_RESULTS_PER_PAGE;
				//
				// Build state data
				//  7 = itemsPerPage
				//  8 = currentPage
				//
				object[] state_params = new object[9];
				state_params[IDX_STATE_DATA_SEARCH_PARAMS] = smCurrentSearchParams();
				state_params[IDX_STATE_DATA_CATEGORY] = category;
				state_params[IDX_STATE_DATA_SUBCATEGORY]  = subcat;
				state_params[7] =  new javaNet.lang.Long(gridResultsPerPage);
				// The page count starts at 1, stored as a Long like the page size.
				state_params[8] = new javaNet.lang.Long(1L);
				state_params[IDX_STATE_DATA_CLUSTER_TERM] = searchTerm;
				// The cluster keeps the whole reference vector, so later steps can read any of its
				// keys again.
				state_params[IDX_STATE_DATA_CLUSTER_REFERENCE] = reference;
				PanelController.smPushState(PanelController.smCreateUSI(m_widgetID,
					STATE_SHOW_CLUSTER, IDX_FIRST), -1, state_params);
			}
				// start the "Local" Panel
			else if (gId.Equals("map"))
			{
				string searchTerm = SearchManager2.getValueForKey("x_term", reference);
				string category = SearchManager2.getValueForKey("x_cat", reference);
				string subcategory = SearchManager2.getValueForKey("x_subcat", reference);
				string context = SearchManager2.getValueForKey("x_context", reference);
				string dref = SearchManager2.getValueForKey("x_reference", reference);
				//
				// Build search parameters for the local panel
				//
				javaNet.util.Vector newParams = new javaNet.util.Vector(1, 1);
				if (dref != null)
				{
					string[] dref_param =new string[2]  ;
					dref_param[0] = "x_reference";
					dref_param[1] = dref;
					newParams.addElement(dref_param);
				}
				// This array follows the local panel's own five-slot layout, not this panel's
				// IDX_STATE_DATA_* layout.
				object[] state_params = new object[5];
				state_params[0] = searchTerm; // searchTerm
				state_params[1] = context; // context
				state_params[2] = category; // x_cat
				state_params[3] = subcategory; // x_subcat
				state_params[4] = newParams; //parms

				PanelController.smPushState(PanelController.smCreateUSI("rallalin-local",
					22, 0), -1, state_params, 1);
			}
		}

		//
		// Open external navigation panel
		//
		private void actionOpenNavigation(com.yahoo.go.skinui.Component item)
		{
			// Only FTIControl items carry a reference array. Its entries run parallel to the
			// control's sub-items.
			if (item is com.yahoo.go.skinui.FTIControl)
			{
				com.yahoo.go.skinui.FTIControl controlItem = (com.yahoo.go.skinui.FTIControl)item;
				object[] references = (object[])controlItem.getAttribute();
				int index = controlItem.getSelectedSubItemIndex();
				// The bounds check ignores a sub-item index that has no matching reference, such
				// as a negative one.
				if (index >= 0 && index < references.Length)
				{
					actionOpenSearchFromReference((javaNet.util.Vector)references[index]);
				}
			}
		}

		//
		// Starting gallery (image overview) panel
		//
		private void actionOpenGallery()
		{
			// The gallery is opened with fixed name/value query pairs rather than data from the
			// current search.
			javaNet.util.Vector query_params = new javaNet.util.Vector();
			query_params.addElement(new string[]{"usecrosspoint", "true"});
			query_params.addElement(new string[]{"id", "gallery"});
			//
			// Build create new USI but don't re-use the current state data
			//
			object[] state_params = new object[6];
			state_params[5] = query_params;
			PanelController.smPushState(PanelController.smCreateUSI("gallery",
				0, IDX_FIRST), -1, state_params);
		}

		//
		// Submit form data
		//
		private void actionSubmitForm(com.yahoo.go.skinui.Component item)
		{
			// The submit control's attribute holds three things. Slot 0 is the form data: action
			// at 3, link values at 4, preferences ID at 6, protocol at 7 and default value type at
			// 8. Slot 1 is the vector of {field data, component} pairs, and slot 2 is the
			// parameter vector.
			object[] attr = (object[])item.getAttribute();
			object[] itemsData = (object[])attr[IDX_ITEM_CLUSTER_INDEX];
			javaNet.util.Vector formFields = (javaNet.util.Vector)attr[IDX_ITEM_ITEM_INDEX];
			javaNet.util.Vector param = (javaNet.util.Vector)attr[2];
			javaNet.util.Vector newElements = new javaNet.util.Vector(formFields.size());
			
			// Builds newElements as {name, value} string pairs. Each field's type code is at index
			// 3 of its data and its name at index 4.
			for (javaNet.util.Enumeration e = formFields.elements(); e.hasMoreElements(); )
			{
				object[] o = (object[])e.nextElement();
				object[] object_data = (object[])o[0];
				com.yahoo.go.skinui.Component comp = (com.yahoo.go.skinui.Component)o[1];
				int type = ((javaNet.lang.Integer)object_data[3]).intValue();
				string fieldName = (string)object_data[4];
				string value = null;
				// A location field adds nothing unless the location is valid. Its value type comes
				// from the field at index 9, or from the form when that is null.
				// "ybp:urlencoded-flattened" serializes under the field name; any other type
				// passes a null name.
				if (type == 2155)
				{
					object[] cur_location = (object[])comp.m_UserData;
					if (com.yahoo.go.util.Util.isLocationValid(cur_location, false))
					{
						string valueType = (string)object_data[9];
						if (valueType == null)
						{
							valueType = (string)itemsData[8];
						}
						if (com.yahoo.go.util.Util.isEqual(valueType, "ybp:urlencoded-flattened"))
						{
							serializeLocation(cur_location,
								newElements, fieldName);
						}
						else
						{
							serializeLocation(cur_location, newElements, null);
						}
					}
				}
				else if (type == 2108)
				{
					// Checkbox-style fields send their stored value only when checked. When
					// unchecked, value stays null and no pair is added.
					value = (string)(((com.yahoo.go.skinui.ButtonControl)comp).getCheck() ? 
						comp.m_UserData : null);
				}
				else if (type == 2109)
				{
					// A dropdown sends the selected item's attribute. With nothing selected, it
					// falls back to the field's default value at index 8.
					com.yahoo.go.skinui.Component ddItem = 
						((com.yahoo.go.skinui.DropDownControl2)comp).getCurrentSelectedItem();
					if (ddItem != null)
					{
						value = (string)ddItem.getAttribute();
					}
					else
					{
						// if nothing is checked restore value of formvalue
						value = (string)object_data[8];
					}
				}
				else if (type == 2110)
				{
					value = (string)(((com.yahoo.go.skinui.ButtonControl)comp).getCheck() ? 
						comp.m_UserData : null);
				}
				else if (type == 2130)
				{
					// Only the button that was pressed sends its value, so of several submit
					// buttons in one form just one contributes.
					if (comp == item)
					{
						value = (string)object_data[8];
					}
				}
				else if (type == 2111 ||
					type == 2135)
				{
					value = comp.getText();
				}
				else if (type == 2140 ||
					type == 2145)
				{
					value = (string)comp.m_UserData;
				}
				// Fields that yielded null add no pair, and location fields already added their
				// own pairs.
				if (value != null)
				{
					newElements.addElement((new string[]{fieldName, value}));
				}
			}
			// add https flag as form value
			bool useHTTPS = com.yahoo.go.util.Util.isEqual("https", 
				itemsData[7]);
			//
			// Update SearchManager data for the current user selection
			//
			int action = ((javaNet.lang.Integer)itemsData[3]).intValue();
			// The form action picks the outcome. 2107 follows the link in the form data, 2133
			// sends preferences and 2072 opens a URL built from the field values.
			if (action == 2107)
			{
				object[] values = (object[])itemsData[4];
				if (values != null)
				{
					javaNet.lang.Integer linkType = (javaNet.lang.Integer)values[3];
					javaNet.util.Vector reference = (javaNet.util.Vector)values[6];
					// A link with no type is treated as 2076. That case joins 2107 in the landing
					// page branch below.
					int linkAction = linkType != null ? linkType.intValue() : 2076;
					if (linkAction == 2148)
					{
						actionOpenLinkWidget(values, reference, newElements, useHTTPS);
						return;
					}
					if (linkAction == 2149)
					{
						actionOpenLinkSnippet(values, reference, newElements, useHTTPS);
						return;
					}
					if (linkAction == 2107 || linkAction == 2076)
					{
						// The landing page receives the submitted pairs as form values. The HTTPS
						// flag is stored as Boolean.TRUE or as null.
						object[] state_params = new object[12];
						state_params[IDX_STATE_DATA_SEARCH_PARAMS] = smCurrentSearchParams();
						state_params[IDX_STATE_DATA_CATEGORY] = smCurrentCategory();
						state_params[IDX_STATE_DATA_SUBCATEGORY] = smCurrentSubCategory();
						state_params[IDX_STATE_DATA_LANDING_PAGE_REFERENCE] = reference;
						state_params[IDX_STATE_DATA_LANDING_PAGE_FORMVALUES] = newElements;
						state_params[IDX_STATE_DATA_LANDING_PAGE_USE_HTTPS] = useHTTPS ? javaNet.lang.Boolean.TRUE : null;
						state_params[IDX_STATE_DATA_LANDING_PAGE_VIA_FRONTPAGE] = smCurrentViaFrontpage();
						state_params[IDX_STATE_DATA_LANDING_PAGE_WIDGET_ID] = smCurrentWidgetID();
						PanelController.smPushState(PanelController.smCreateUSI(
							m_widgetID, STATE_SHOW_LANDINGPAGE, IDX_FIRST), -1, state_params);
						return;
					}
					// Link types not handled above go to actionOpenLink with the form's parameter
					// vector. When the form data has no link values, nothing happens.
					actionOpenLink(values, param);
					return;
				}
			}
			else if (action == 2133)
			{
				// The ticket is registered with this panel as listener and carries the
				// TICKET_SET_PREFERENCES ID.
				Ticket ticket = Ticket.getUserTicket(TICKET_SET_PREFERENCES, this);
				if (useHTTPS)
				{
					ticket.setFlag(2048, false);
				}
				m_manager.setPreferences(ticket, (string)itemsData[6], newElements);
				//
				// Display wait indicator
				//
				if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					DialogBox progress_dlg = new DialogBox(this,
						com.yahoo.go.skinui.Str.t[382], new javax.microedition.lcdui.Command[]
						{DialogBox.COMMAND_CANCEL}, 0);
					progress_dlg.setActionId(ACTION_CANCEL_JOB);
					progress_dlg.setAttribute((object)ticket);
					m_popup = new com.yahoo.go.util.RallaLinWeakReference(progress_dlg);
					m_popup_handle = RallaLin.s_rallalin.pushComponent(progress_dlg,
						1);
				}
			}
			else if (action == 2072)
			{
				object[] values = (object[])itemsData[4];
				if (values != null)
				{
					javaNet.util.Vector blocksLinkQuery = (javaNet.util.Vector)values[6];
					// Without a link_url key, the submit does nothing.
					string url = SearchManager2.getValueForKey("link_url", blocksLinkQuery);
					if (url != null)
					{
						url = url.Trim();
						javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer(url);
						// Pairs are joined with '?' when the URL has no query yet, and with '&'
						// when it already has one. For example, "x.com/s?a=1" becomes
						// "x.com/s?a=1&q=b&".
						if (url.IndexOf('?') == -1)
						{
							sb.append('?');
						}
						else
						{
							sb.append('&');
						}
						for (javaNet.util.Enumeration it = newElements.elements(); it.hasMoreElements(); )
						{
							string[] nv = (string[])it.nextElement();
							// Names and values are added URL encoded, and a trailing '&'
							// is always left at the end. For example, "x.com/s" with q=a gives
							// "x.com/s?q=a&".
							sb.append(urlEncode(nv[0])).append("=").append(urlEncode(nv[1])).append("&");
						}
						RallaLin.s_rallalin.openURL(sb.ToString(), false, null);
					}
				}
			}
		}
		//
		// Open MAP / LOCAL PANEL
		//
		// map/clustered/info
		private void actionOpenMapWithPOI(com.yahoo.go.skinui.Component item)
		{
			// Reads the current state's data before deciding, because the pop branch needs the
			// cluster offset from it.
			object[] state_data = (object[])PanelController.smGetStateData();
			// OK, we started with this type
			if (PanelController.smGetUSI() == PanelController.smCreateUSI(m_widgetID, STATE_SHOW_CLUSTER, 1))
			{
				object[] pop_params = new object[2];
				pop_params[0] = state_data[IDX_STATE_DATA_CLUSTER_OFFSET];
				pop_params[1] = new javaNet.lang.Integer(0);
				PanelController.smPopState((object)pop_params);
				return;
			}
			// The clicked item's attribute gives the row index into m_currentPage. That row's type
			// and action become the category and subcategory.
			int[] indices = getIndicesFromAttribute(item.getAttribute());
			object[] rowData = (object[])m_currentPage.elementAt(indices[IDX_ITEM_CLUSTER_INDEX]);
			object[] new_state_params = new object[8];
			new_state_params[IDX_STATE_DATA_SEARCH_PARAMS] = smCurrentSearchParams();
			new_state_params[IDX_STATE_DATA_CATEGORY] = rowData[IDX_PAGEID_TYPE];
			new_state_params[IDX_STATE_DATA_SUBCATEGORY] = rowData[IDX_PAGEID_ACTION];
			//
			// SKPYYY-9260
			// Keep the cluster position if the user is in a cluster, otherwise start at the first page
			//
			if (m_currentState == STATE_SHOW_CLUSTER)
			{
				// These slots follow the local panel's eight-slot layout: the offset goes to 5,
				// the reference to 3 and the term to 4.
				new_state_params[5] = state_data[IDX_STATE_DATA_CLUSTER_OFFSET];
				new_state_params[3] = state_data[IDX_STATE_DATA_CLUSTER_REFERENCE];
				new_state_params[4] = state_data[IDX_STATE_DATA_CLUSTER_TERM];
			}
			else
			{
				// Outside a cluster, the local panel starts at page 1.
				new_state_params[5] = new javaNet.lang.Long(1L);
			}
			
			PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 
				17, 0), -1, new_state_params);
		}

		private void actionOpenLinkMultiple(object[] data)
		{
			// data holds the primary link part at 0, the parameter vector at 1 and a vector of
			// further destinations at 2.
			object[] parts = (object[])data[0];
			javaNet.util.Vector param = (javaNet.util.Vector)data[1];
			javaNet.util.Vector blocks_destinations = (javaNet.util.Vector)data[2];
			// The popup is a menu: a title, a spacer, then one row per link with the primary link
			// first.
			com.yahoo.go.skinui.Layout layout = new com.yahoo.go.skinui.Layout();
			layout.setCommands(PanelController.id2cmd(new int[]{13}));
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setMargin(0);
			layout.setSpacing(com.yahoo.go.skinui.ResolutionSkinData.MENU_ITEM_SPACING);
			layout.setActionId(ACTION_OPEN_LINK_MULTIPLE);
			com.yahoo.go.skinui.FTIControl ti = new com.yahoo.go.skinui.FTIControl(
				com.yahoo.go.skinui.Str.t[1424], null, 5,
				-1, 520);
			layout.addChild(ti);
			layout.addChild(new com.yahoo.go.skinui.SpacerControl(
				2, -1));
			object[] item = parts;
			javaNet.util.Vector block_blocks_link_query = 
				(javaNet.util.Vector)item[6];
			// A link's label comes from its "label" key. An empty label falls back to a fixed UI
			// string.
			string label = SearchManager2.getValueForKey(
				"label", block_blocks_link_query);
			if (com.yahoo.go.util.Util.isEmpty(label))
			{
				label = com.yahoo.go.skinui.Str.t[24];
			}
			com.yahoo.go.skinui.FTIControl control = new com.yahoo.go.skinui.FTIControl(
				label, null, 6, -1, 
				131081);
			// Every row gets action ID 4 and an attribute of {link part, parameter vector}, the
			// shape that actionSwitcherHeader also uses.
			control.setActionId(4);
			object[] attr = new object [] {parts, param};
			control.setAttribute(attr);
			layout.addChild(control);
			for (javaNet.util.Enumeration e = blocks_destinations.elements(); 
			     e.hasMoreElements();)
			{
				item = (object[])e.nextElement();
				block_blocks_link_query = (javaNet.util.Vector)item[6];
				label = SearchManager2.getValueForKey(
					"label", block_blocks_link_query);
				if (com.yahoo.go.util.Util.isEmpty(label))
				{
					label = com.yahoo.go.skinui.Str.t[24];
				}
				control = new com.yahoo.go.skinui.FTIControl(label, null, 
					6, -1, 
					131081);
				control.setActionId(4);
				attr = new object[] {item, param};
				control.setAttribute(attr);
				layout.addChild(control);
			}
			m_popup = new com.yahoo.go.util.RallaLinWeakReference(layout);
			// The handle returned by pushComponent is kept, along with the weak reference, for the
			// popup that is open now.
			m_popup_handle = RallaLin.s_rallalin.pushComponent(layout, 1);
		}

		private void actionSwitcherHeader(object[] data)
		{
			object[] parts_item = (object[])data[0];
			javaNet.util.Vector param = (javaNet.util.Vector)data[1];
			// The switcher part holds the popup title at index 4 and the array of switcher entries
			// at index 5.
			string title = (string)parts_item[4];
			object[] switcherParts = 
				(object[])parts_item[5];
			com.yahoo.go.skinui.Layout layout = new com.yahoo.go.skinui.Layout();
			layout.setCommands(PanelController.id2cmd(
				new int[]{13}));
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setMargin(0);
			layout.setSpacing(com.yahoo.go.skinui.ResolutionSkinData.MENU_ITEM_SPACING);
			// It uses the same action ID as the actionOpenLinkMultiple popup, so both menus are
			// handled the same way.
			layout.setActionId(ACTION_OPEN_LINK_MULTIPLE);
			com.yahoo.go.skinui.FTIControl ti = new com.yahoo.go.skinui.FTIControl(title, null, 
				5, -1, 520);
			layout.addChild(ti);
			layout.addChild(new com.yahoo.go.skinui.SpacerControl(
				2, -1));
			for (int i = 0; i < switcherParts.Length; i++)
			{
				object[] switcherItem = (object[])switcherParts[i];
				// Entries whose index 6 is Boolean.TRUE are left out of the menu.
				if (!com.yahoo.go.util.Util.isEqual(javaNet.lang.Boolean.TRUE, switcherItem[6]))
				{
					//
					// Select  block_partsAlternate or part label for 
					// SKPYYY-8960 singel-line switcher
					// 
					object[] item = (object[])switcherItem[5];
					// The alternate block vector at index 7 is preferred. When it is empty, the
					// "label" string of the entry's link query is used instead.
					object label = switcherItem[7];
					if (com.yahoo.go.util.Util.isEmpty((javaNet.util.Vector)label))
					{
						label = SearchManager2.getValueForKey(
							"label", 
							(javaNet.util.Vector)item[6]);
					}
					com.yahoo.go.skinui.FTIControl control = buildComponentFromBlocksOrLabel(
						label, false, true);
					// Entries for which no control could be built are skipped rather than added
					// empty.
					if (control != null)
					{
						control.setActionId(4);
						object[] attr = new object[] {item, param};
						control.setAttribute(attr);
						layout.addChild(control);
					}
				}
			}
			m_popup = new com.yahoo.go.util.RallaLinWeakReference(layout);
			m_popup_handle = RallaLin.s_rallalin.pushComponent(layout, 1);
		}

		private void actionSwitcherHeaderShort(com.yahoo.go.skinui.FTIControl item, 
			object[] data)
		{
			object[] parts_item = (object[])data[0];
			javaNet.util.Vector param = (javaNet.util.Vector)data[1];
			object[] switcherParts = (object[])parts_item[5];
			// The selected link URL is expected to hold a decimal index into the switcher entries.
			// For example, "2" opens the link of switcherParts[2].
			string linkUrl = item.getSelectedLinkURL();
			int index = -1;
			try 
			{
				index = javaNet.lang.Integer.parseInt(linkUrl);
			} 
			catch (System.FormatException e) 
			{
				// do nothing
			}
			// A URL that is not a number leaves index at -1, and out-of-range indices are ignored,
			// so such selections do nothing.
			if (index >= 0 && index < switcherParts.Length)
			{
				object[] switcherItem = (object[])switcherParts[index];
				object[] blocksLinkQuery = 
					(object[])switcherItem[5];
				if (blocksLinkQuery != null)
				{
					// The entry's link query at index 5 is opened with the shared parameter
					// vector. Entries without one are skipped.
					actionOpenLink(blocksLinkQuery, param);
				}
			}
		}
	}
}
