/*
 * Drives a news panel as a state machine on the shared PanelController state stack. Each state has
 * its own view: state 0 is the widget overview, 2 and 8 are feed views, 3 and 7 are article views,
 * 4 is RSS URL entry, 5 adds sources, 6 edits sources and 251 holds settings. getStateContent
 * builds a Layout for the current state from NewsManager2 data and keeps it in m_layoutCurrent.
 * commandAction, componentAction and onKeyPressEvent read that layout and the current state's
 * object[] data, then push, pop or replace states. The data slots are indexed by the STATEDATA_*
 * constants. Manager requests take a Ticket, and ticketReturned later refreshes the view, shows a
 * result dialog or reports an error. A lazily built static icon array is shared by every instance.
 */
using System;

using com.yahoo.go.app.protocol;
using com.yahoo.go.browser.client;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;

namespace com.yahoo.go.app
{
	
	
	/// <summary>
	/// One instance serves one panel id and one widget id. It also acts as key, layout and ticket
	/// listener for the layouts and requests it creates. All view state lives on the state stack or
	/// in the fields below, so any layout can be rebuilt from them at any time.
	/// </summary>
	public class NewsPanel2 : PanelController, IKeyListener, ILayoutListener, ITicketListener
	{
		/// <summary>
		/// Title of the feed whose add request is pending. actionAddSource sets it and the success
		/// dialog text uses it. It is cleared after a successful add, or by freeResources outside
		/// the feed and article states.
		/// </summary>
		private string m_addFeedTitle;
		
		/// <summary>
		/// Set when a row is swapped in move mode. Cleared when edit sources is opened and when
		/// move mode is left with reset. If it is set when Back is pressed, a confirmation dialog
		/// appears instead of a plain pop.
		/// </summary>
		private bool m_bFeedPositionsChanged = false;
		
		/// <summary>
		/// While true, getStateContent in state 6 reuses m_layoutCurrent instead of rebuilding it,
		/// so toggled and reordered rows survive refreshes. Building the "user" category sets it;
		/// gotoState clears it on a state change, and so does actionOpenEditSources on first entry.
		/// </summary>
		private bool m_blockEditSourcesContentUpdate;
		
		/// <summary>
		/// One-shot flag passed to getCatalogueFeeds on the next edit-sources build, then reset to
		/// false. Command 734 in state 6 sets it.
		/// </summary>
		private bool m_refreshCatalog = false;
		
		/// <summary>
		/// Layout index of the row selected when move mode was entered, or -1 outside move mode. A
		/// reset uses it to put the moved row back.
		/// </summary>
		private int m_editSourcesCurrentItem;
		
		/// <summary>
		/// Number of user feeds seen on the last build or save. It is -1 before any are seen. The
		/// overview offers command 792 only when it is above 1.
		/// </summary>
		private int m_editSourcesCurrentSources;
		
		/// <summary>
		/// Layout most recently returned by getStateContent. Handlers read its selection and
		/// bookmark, so it must belong to the current state.
		/// </summary>
		private Layout m_layoutCurrent;
		
		/// <summary>
		/// Dialog or pushed component currently on top of the panel, or null. Its action id (12,
		/// 13, 14, 15 or none) tells componentAction and ticketReturned how to treat its result.
		/// </summary>
		private Component m_layoutDialog;
		
		/// <summary>
		/// Handle used to pop m_layoutDialog. It is -1 whenever no dialog is tracked.
		/// </summary>
		private int m_layoutDialogHandle;
		
		/// <summary>
		/// Upper bound for article image height: 55 percent of the display height, set in the
		/// constructor.
		/// </summary>
		private int m_maxDisplayHeight;
		
		/// <summary>
		/// Upper bound for article image width: 85 percent of the display width.
		/// </summary>
		private int m_maxDisplayWidth;
		
		/// <summary>
		/// Shared NewsManager2 instance that supplies all feed, article and catalogue data and
		/// receives every change request.
		/// </summary>
		private NewsManager2 m_manager;
		
		/// <summary>
		/// Identifies this panel in every USI it creates. getWidgetId also returns this value, not
		/// m_widgetId.
		/// </summary>
		private string m_panelId;
		
		/// <summary>
		/// Display title of the widget picked in the add-source dialog. The state-8 success message
		/// uses it.
		/// </summary>
		private string m_destinationWidget;
		
		/// <summary>
		/// Title shown while a network ticket is pending. It takes priority in getTitle, and
		/// ticketReturned clears it.
		/// </summary>
		private string m_loadingTitle;
		
		/// <summary>
		/// Per-state title such as a feed name. When it is null or empty, getTitle falls back to
		/// the widget title.
		/// </summary>
		private string m_title;
		
		/// <summary>
		/// Search box that exists only in state 5. getStateContent carries its text across
		/// rebuilds, and every path that leaves state 5 sets it to null.
		/// </summary>
		private DropDownControl2 m_searchDropDown;
		
		/// <summary>
		/// Widget key passed to every NewsManager2 call. It selects whose feeds, catalogue and
		/// search profiles are used.
		/// </summary>
		private string m_widgetId;
		
		private string m_widgetTitle;
		
		private string m_widgetCarouselImageName;
		
		/// <summary>
		/// Action ids put on controls with setActionId. componentAction switches on the same
		/// literal values, so each id here must match the control that carries it.
		/// </summary>
		private const int ACTION_ADD_SOURCES = 0;
		
		private const int ACTION_OPEN_SOURCE = 1;
		
		private const int ACTION_GET_FEED = 2;
		
		private const int ACTION_EDIT_ITEMS = 3;
		
		private const int ACTION_OPEN_FEED = 4;
		
		private const int ACTION_ADD_SOURCE = 5;
		
		private const int ACTION_REMOVE_SOURCE = 6;
		
		private const int ACTION_NEXT_HEADLINES = 7;
		
		private const int ACTION_OPEN_ARTICLE = 8;
		
		private const int ACTION_SUBSCRIBE_FEED = 9;
		
		private const int ACTION_OPEN_LINK = 10;
		
		private const int ACTION_OPEN_SEARCH = 11;
		
		private const int ACTION_SUCCESS = 12;
		
		private const int ACTION_ERROR = 13;
		
		private const int ACTION_INTERSTITIAL = 14;
		
		private const int ACTION_CANCEL_SELECTION = 15;
		
		private const int ACTION_SIGN_IN_NOW = 16;
		
		private const int ACTION_INTERNAL_ERROR = 17;
		
		/// <summary>
		/// Action of each widget row in the add-source dialog. The row's attribute is the target
		/// widget id.
		/// </summary>
		private const int EXT_ACTION_ADD_SOURCE = 18;
		
		/// <summary>
		/// Headline limits matching the literals 2 and 30 in createFeedItems and in the paging
		/// code: 2 headlines per feed in the overview, 30 per feed-view page.
		/// </summary>
		public const int HEADLINES_ON_OVERVIEW = 2;
		
		public const int HEADLINES_PER_FEED = 30;
		
		/// <summary>
		/// Indexes into s_icons, in the same order as the array built by initializeIcons.
		/// ICON_ARRAY_SIZE equals the array length and is the exclusive upper bound getImageHolder
		/// accepts for a fallback.
		/// </summary>
		private const int ICON_NONE = -1;
		
		private const int ICON_EMPTY = 0;
		
		private const int ICON_EDIT_SOURCES = 1;
		
		private const int ICON_ENTER_RSS_URL = 2;
		
		private const string ICON_MORE_ARROW = "3";
		
		private const int ICON_MOVE_ARROW = 4;
		
		private const int ICON_NEWS_SEARCH = 5;
		
		private const int ICON_RSS = 6;
		
		private const int ICON_RSS_BIG = 7;
		
		private const int ICON_UNREAD_ARTICLE = 8;
		
		private const int ICON_ARRAY_SIZE = 9;
		
		internal const int MBOOSTER_MAX_INSTANCES = 4;
		
		/// <summary>
		/// Assigned 25 in the static constructor. Together with INITIAL_PANEL_ID it bounds panel
		/// ids outside this class.
		/// </summary>
		public static int MAXIMUM_PANEL_ID;
		
		/// <summary>
		/// USI mode ids used in state 6. Mode 0 toggles subscriptions and mode 1 moves rows.
		/// </summary>
		private const int MODE_EDIT_SOURCES = 0;
		
		private const int MODE_MOVE_SOURCE = 1;
		
		public const int INITIAL_PANEL_ID = 20;
		
		/// <summary>
		/// State ids stored in this panel's USIs. The overview uses 0 and settings 251; neither has
		/// a constant here.
		/// </summary>
		public const int STATE_FEED_VIEW = 2;
		
		private const int STATE_ARTICLE_VIEW = 3;
		
		private const int STATE_ENTER_RSS_URL = 4;
		
		internal const int STATE_ADD_SOURCES = 5;
		
		private const int STATE_EDIT_SOURCES = 6;
		
		private const int EXT_STATE_ARTICLE_VIEW = 7;
		
		private const int EXT_STATE_FEED_VIEW = 8;
		
		/// <summary>
		/// Pseudo state under which persistState saves an article opened in the browser.
		/// restoreState rebuilds it as overview, browser and feed view.
		/// </summary>
		private const int FAKE_STATE_INLINE_BROWSER = 20;
		
		/// <summary>
		/// When a state with this id is entered from another panel, enteringState replaces it with
		/// a feed view of the editable watchlist feed.
		/// </summary>
		public const int FAKE_STATE_EDITABLE_WATCHLIST_FEED = 21;
		
		/// <summary>
		/// Slot layout of the 8-element article state. createHeadlineItem fills slots 0 to 5 as the
		/// control attribute. createLayoutArticle fills slots 5 to 7 once the article has loaded.
		/// </summary>
		private const int STATEDATA_ARTICLE_VIEW_FEED_TITLE = 0;
		
		private const int STATEDATA_ARTICLE_VIEW_FEED_URL = 1;
		
		private const int STATEDATA_ARTICLE_VIEW_ID = 2;
		
		private const int STATEDATA_ARTICLE_VIEW_TYPE = 3;
		
		private const int STATEDATA_ARTICLE_VIEW_TITLE = 4;
		
		private const int STATEDATA_ARTICLE_VIEW_LINK = 5;
		
		private const int STATEDATA_ARTICLE_VIEW_NEXT = 6;
		
		private const int STATEDATA_ARTICLE_VIEW_PREVIOUS = 7;
		
		/// <summary>
		/// Slot layout of the 5-element edit-sources state from actionOpenEditSources. Slots 2 and
		/// 3 hold the working and original selections of subscribed feed URLs, filled by
		/// actionCollectSources.
		/// </summary>
		private const int STATEDATA_EDIT_SOURCES_TITLE = 0;
		
		private const int STATEDATA_EDIT_SOURCES_CATEGORY = 1;
		
		private const int STATEDATA_EDIT_SOURCES_SUBSCRIBED_FEEDS = 2;
		
		private const int STATEDATA_EDIT_SOURCES_USER_FEEDS = 3;
		
		private const int STATEDATA_EDIT_SOURCES_BOOKMARK = 4;
		
		/// <summary>
		/// Slot layout of the 7-element feed-view state. Slot 2 holds the paging offset as an
		/// Integer, slot 4 the bookmark, and slot 6 an optional working selection vector from edit
		/// sources.
		/// </summary>
		internal const int STATEDATA_FEED_VIEW_URL = 0;
		
		internal const int STATEDATA_FEED_VIEW_TITLE = 1;
		
		internal const int STATEDATA_FEED_VIEW_OFFSET = 2;
		
		private const int STATEDATA_FEED_VIEW_CATEGORY = 3;
		
		private const int STATEDATA_FEED_VIEW_BOOKMARK = 4;
		
		internal const int STATEDATA_FEED_VIEW_PANELCONTROLLER = 5;
		
		private const int STATEDATA_FEED_VIEW_SUBSCRIBED_FEEDS = 6;
		
		public const int ARRAY_LENGTH_STATEDATA_FEED_VIEW = 7;
		
		/// <summary>
		/// Value 1 is the return value that pops carry a feed URL or article id with. enteringState
		/// checks for it to restore the position.
		/// </summary>
		private const int RV_FEED_OR_ARTICLE_ID = 1;
		
		/// <summary>
		/// USIs for the article and feed views shown on behalf of another panel, created once in
		/// the static constructor.
		/// </summary>
		public static readonly object[] EXT_USI_ARTICLE_VIEW;
		
		public static readonly object[] EXT_USI_FEED_VIEW;
		
		/// <summary>
		/// Shared by all instances. It stays null until initializeIcons runs, and freeResources
		/// resets it so the next use rebuilds it.
		/// </summary>
		private static ImageHolder[] s_icons;
		
		/// <summary>
		/// Builds the shared icon array once. Callers index s_icons right after calling this. If
		/// building throws, the exception is swallowed; if that happens before the assignment,
		/// s_icons stays null and the next call tries again.
		/// </summary>
		private static void initializeIcons()
		{
			if (s_icons == null)
			{
				try
				{
					NewsPanel2.s_icons = new ImageHolder[]
						{
							new ImageHolder((string)null),
							IconManager.getImageHolder("yicon://misc/selected", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height),
							IconManager.getImageHolder("yicon://web/rss_website", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height),
							IconManager.getImageHolder("yicon://symbols/right_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size),
							IconManager.getImageHolder("yicon://misc/updown_triangle", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height),
							new ImageHolder("icn_search_sml.png"),
							IconManager.getImageHolder("yicon://rss/rss", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line),
							IconManager.getImageHolder("yicon://rss/rss", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height),
							IconManager.getImageHolder("yicon://symbols/bullet", ResolutionSkinData.Width_SIWI, ResolutionSkinData.Height_SIWI)
						};
					// Slot 0 is an image-less holder marked as not available. Move mode uses it as
					// a blank icon for rows that are not selected.
					NewsPanel2.s_icons[0].setNotAvailableNoImage();
					// Slots 0 to 2 and slot 4 are forced to the standard icon size, whatever size
					// they were requested at.
					for (int i = 0; i < 3; i++)
					{
						NewsPanel2.s_icons[i].setWidth(ResolutionSkinData.Icon_Width);
						NewsPanel2.s_icons[i].setHeight(ResolutionSkinData.Icon_Height);
					}
					NewsPanel2.s_icons[4].setWidth(ResolutionSkinData.Icon_Width);
					NewsPanel2.s_icons[4].setHeight(ResolutionSkinData.Icon_Height);
				}
				catch (Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Stores both ids, then reads display name and carousel icons from the descriptor looked
		/// up by panel id. Registering as a midlet event listener here pairs with deregistering in
		/// notifyDestroyed.
		/// </summary>
		public NewsPanel2(string widgetId, string panelId)
		{
			this.m_panelId = panelId;
			this.m_widgetId = widgetId;
			this.m_manager = NewsManager2.getInstance(true);
			checked
			{
				WidgetDescriptor widgetDescriptor = WidgetManager.getInstance().getWidgetDescriptor(this.m_panelId);
				this.m_widgetTitle = widgetDescriptor.dispName;
				this.m_widgetCarouselImageName = widgetDescriptor.carouselIcons;
				// Inside checked arithmetic, so an overflow in the percent products throws.
				// Example: a 240-pixel-wide display gives 240 * 85 / 100 = 204.
				this.m_maxDisplayHeight = ResolutionSkinData.Display_Height * 55 / 100;
				this.m_maxDisplayWidth = ResolutionSkinData.Display_Width * 85 / 100;
				RallaLin.addMidletEventListener(this);
			}
		}
		
		public override void notifyDestroyed()
		{
			RallaLin.deregisterMidletEventListener(this);
		}
		
		public override short getPlacementID()
		{
			return 2048;
		}
		
		public override bool isManagerInstanceUsed(AbstractManager manager)
		{
			return manager == this.m_manager;
		}
		
		/// <summary>
		/// Runs before base handling only for in-page navigation in states 0 and 2. Otherwise it
		/// lets the base class act first, then handles the command for the current state. Any
		/// exception is reported through showMessage instead of propagating.
		/// </summary>
		public override void commandAction(javax.microedition.lcdui.Command command, javax.microedition.lcdui.Displayable displayable)
		{
			try
			{
				if (this.m_currentState == 0 || this.m_currentState == 2)
				{
					Component content = RallaLin.s_navContent.getContent();
					if (content is Layout)
					{
						Layout layout = (Layout)content;
						int index = layout.getSelectedIndex();
						int itemCount = layout.size();
						if (command == PanelController.s_cmdGoToNextInPage)
						{
							// Moves the selection forward to the next selectable headline or
							// search row, which carry action 8 or 11. If none follows, the
							// selection stays put. The early return keeps the base class from also
							// handling the command.
							while (++index < itemCount)
							{
								Component component = layout.elementAt(index);
								int actionId = component.getActionId();
								if (component.isSelectable() && (actionId == 8 || actionId == 11))
								{
									layout.selectItem(index);
									break;
								}
							}
							return;
						}
						if (command == PanelController.s_cmdGoToPreviousInPage)
						{
							// Same search backward from the item before the selection.
							while (--index > 0)
							{
								Component component2 = layout.elementAt(index);
								int actionId2 = component2.getActionId();
								if (component2.isSelectable() && (actionId2 == 8 || actionId2 == 11))
								{
									layout.selectItem(index);
									break;
								}
							}
							return;
						}
					}
				}
				base.commandAction(command, displayable);
				switch (this.m_currentState)
				{
				// Overview commands. Command 791 and the add row built with action 0 both lead to
				// state 5. Command 792 edits the user category. A refresh uses ticket state 43,
				// which ticketReturned accepts in any state.
				case 0:
				{
					if (command == RallaLin.s_cmdBack || PanelController.isCmd(command, 13))
					{
						PanelController.smPopState();
					}
					else if (PanelController.isCmd(command, 791))
					{
						this.gotoState(5, null);
					}
					else if (PanelController.isCmd(command, 792))
					{
						this.actionOpenEditSources(this.m_manager.getCategory(this.m_widgetId, this.m_widgetId, "user"), Str.t[1396]);
					}
					else if (PanelController.isCmd(command, 734))
					{
						Ticket userTicket = Ticket.getUserTicket(43, (ITicketListener)this);
						DataTracking.newFunction(13, 1, null);
						this.m_manager.refreshCenter(userTicket, this.m_widgetId);
						this.setLoadingTitle(userTicket, Str.t[1398]);
					}
					break;
				}
				// Feed views need the 7-slot feed state. Anything else gets the generic error
				// message.
				case 2:
				case 8:
				{
					if (PanelController.smGetStateData() is object[])
					{
						object[] feedState = (object[])PanelController.smGetStateData();
						int offset = ((javaNet.lang.Integer)feedState[2]).intValue();
						// Back clears the saved bookmark, leaves to the carousel on a long hold in
						// state 2, and otherwise pages back 30 headlines. Example: offset 45 goes
						// to 15, offset 20 clamps to 0, and only at offset 0 is the state popped.
						if (command == RallaLin.s_cmdBack)
						{
							feedState[4] = null;
							if (this.m_currentState != 2 || !this.goToWidgetPanel(false))
							{
								if (offset > 0)
								{
									offset = offset - 30;
									if (offset < 0)
									{
										offset = 0;
									}
									feedState[2] = new javaNet.lang.Integer(offset);
									RallaLin.s_rallalin.updateContent();
								}
								else
								{
									// Pops with return value 1 and the feed URL. enteringState
									// stores the URL as the overview's state data, and
									// createLayoutWidgetCenter then selects the row whose headline
									// id or feed URL matches it.
									PanelController.smPopState(1, feedState[0], 1);
								}
							}
						}
						else if (PanelController.isCmd(command, 734))
						{
							// The refresh ticket is keyed by the current state, so ticketReturned
							// redraws this view. The offset goes back to the first page.
							Ticket userTicket2 = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
							DataTracking.newFunction(13, 1, null);
							feedState[2] = new javaNet.lang.Integer(0);
							this.m_manager.refreshHeadlines(userTicket2, this.m_widgetId, (string)feedState[0]);
							this.setLoadingTitle(userTicket2, Str.t[1398]);
						}
						else if (PanelController.isCmd(command, 13))
						{
							// In state 8 with a dialog tracked, the dialog is popped only if it is
							// still the topmost component. Without a dialog, the state is popped
							// with the feed URL.
							feedState[4] = null;
							if (this.m_currentState == 8 && this.m_layoutDialog != null)
							{
								if (RallaLin.s_rallalin.peekComponent() == this.m_layoutDialog)
								{
									RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
									this.m_layoutDialog = null;
									this.m_layoutDialogHandle = -1;
								}
							}
							else
							{
								PanelController.smPopState(1, feedState[0], 1);
							}
						}
						else if (PanelController.isCmd(command, 1348))
						{
							RallaLin.s_rallalin.showOneSearchPopUp(Str.t[1145], this.m_manager.getWidgetAddToWatchlistHint(this.m_widgetId), (string)this.m_manager.getSearchProfileAddWatchlist(this.m_widgetId), this.m_currentState);
						}
						else if (PanelController.isCmd(command, 795))
						{
							// Removing a watchlist topic needs a selected search row whose link
							// carries a non-empty id in slot 1. The break skips the error message;
							// every other path falls through to it.
							if (this.m_layoutCurrent != null)
							{
								Component selectedItem2 = this.m_layoutCurrent.getSelectedItem();
								if (selectedItem2 != null && selectedItem2.getActionId() == 11)
								{
									object[] searchAttribute = (object[])selectedItem2.getAttribute();
									object[] link = (object[])searchAttribute[1];
									Ticket userTicket3 = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
									if (link != null && link.Length > 1 && link[1] is string && ((string)link[1]).Length > 0)
									{
										if (this.m_currentState == 2)
										{
											this.m_manager.removeTopic(userTicket3, this.m_widgetId, (string)link[1], (string)link[0]);
										}
										else
										{
											this.m_manager.removeTopic(userTicket3, this.m_widgetId, (string)link[1], (string)link[0]);
										}
										this.setLoadingTitle(userTicket3, Str.t[1365]);
										break;
									}
								}
							}
							this.showMessage(1, Str.t[296], new int[]
								{
									-1
								});
						}
					}
					else
					{
						this.showMessage(1, Str.t[296], new int[]
							{
								-1
							});
					}
					break;
				}
				// Article views. Back detaches the key listener in state 3, then either leaves on
				// a long hold or pops with return value 1 and the article id. enteringState puts
				// that id into the feed's bookmark slot.
				case 3:
				case 7:
				{
					if (command == RallaLin.s_cmdBack || PanelController.isCmd(command, 13))
					{
						if (this.m_currentState == 3)
						{
							SkinManager.inst().setKeyListener(null);
						}
						if (!this.goToWidgetPanel(false))
						{
							object[] articleState = (object[])PanelController.smGetStateData();
							PanelController.smPopState(1, articleState[2], 1);
						}
					}
					else if (PanelController.isCmd(command, 811))
					{
						// Builds invitation data for another panel. Slot 0 is "news" and slot 1 is
						// a vector of name/value pairs: feed URL, article id, and the link URL
						// when the article has one.
						if (PanelController.smGetStateData() is object[])
						{
							object[] articleState = (object[])PanelController.smGetStateData();
							object[] invitationData = new object[5];
							invitationData[0] = "news";
							Vector invitationParams = new Vector();
							invitationData[1] = invitationParams;
							string[] feedParam = new string[]
								{
									"feed",
									(string)articleState[1]
								};
							invitationParams.addElement(feedParam);
							string[] itemParam = new string[]
								{
									"item",
									(string)articleState[2]
								};
							invitationParams.addElement(itemParam);
							object[] link = (object[])articleState[5];
							if (link != null && link[1] != null && link[1] is string)
							{
								string[] linkParam = new string[]
									{
										"link",
										(string)link[1]
									};
								invitationParams.addElement(linkParam);
							}
							object[] invitationUsi = PanelController.smCreateUSI("rallalin-yahoo", YahooPanel.EXT_STATE_CONTACT_SEND_INVITATION_VIEW, 0);
							PanelController.smPushState(invitationUsi, -1, invitationData, 257);
						}
					}
					else if (PanelController.isCmd(command, 793))
					{
						// Moves to the article in slot 6 by replacing only id and title. The
						// rebuild in createLayoutArticle then refills slots 6 and 7 from the new
						// article's data.
						if (PanelController.smGetStateData() is object[])
						{
							object[] articleState = (object[])PanelController.smGetStateData();
							if (articleState[6] is object[])
							{
								object[] otherArticle = (object[])articleState[6];
								articleState[2] = otherArticle[0];
								articleState[4] = otherArticle[1];
								RallaLin.s_rallalin.updateContent();
							}
						}
					}
					else if (PanelController.isCmd(command, 794) && PanelController.smGetStateData() is object[])
					{
						object[] articleState = (object[])PanelController.smGetStateData();
						if (articleState[7] is object[])
						{
							object[] otherArticle = (object[])articleState[7];
							articleState[2] = otherArticle[0];
							articleState[4] = otherArticle[1];
							RallaLin.s_rallalin.updateContent();
						}
					}
					break;
				}
				// Add-sources commands. Clearing m_searchDropDown before leaving means the next
				// build starts with an empty search text.
				case 5:
				{
					if (command == RallaLin.s_cmdBack)
					{
						this.m_searchDropDown = null;
						if (!this.goToWidgetPanel(false))
						{
							PanelController.smPopState();
						}
					}
					else if ((command is CommandEx && command.getLabel() != null && command.getLabel().Equals(Str.t[13])) || PanelController.isCmd(command, 13))
					{
						this.m_searchDropDown = null;
						PanelController.smPopState();
					}
					else if (PanelController.isCmd(command, 29))
					{
						string searchText = this.m_searchDropDown.getText();
						this.m_searchDropDown = null;
						object[] searchUsi = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
						PanelController.smPushState(searchUsi, -1, this.createSearchData(searchText, this.m_manager.getSearchProfileAddSources(this.m_widgetId), null, null));
					}
					break;
				}
				// Edit-sources commands. The USI mode id separates move mode (1) from toggle mode
				// (0).
				case 6:
				{
					if (command == RallaLin.s_cmdBack || PanelController.isCmd(command, 13))
					{
						// Back in move mode restores the original order and returns to toggle mode
						// without leaving the state.
						if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 1)
						{
							this.actionSetEditSourcesMode(0, true);
						}
						else
						{
							object[] editState = (PanelController.smGetStateData() is object[]) ? ((object[])PanelController.smGetStateData()) : null;
							Vector currentSelection = (editState != null && editState[2] is Vector) ? ((Vector)editState[2]) : null;
							Vector originalSelection = (editState != null && editState[3] is Vector) ? ((Vector)editState[3]) : null;
							// Unsaved changes make Back open a confirmation dialog tagged with
							// action 15. componentAction then pops on No and saves on Yes.
							// isUserSelectionChanged reports false when either vector is null.
							if (this.m_bFeedPositionsChanged || this.isUserSelectionChanged(currentSelection, originalSelection))
							{
								this.m_layoutDialog = DialogBox.Show(this, Str.t[220], 12);
								this.m_layoutDialog.setActionId(15);
								this.m_layoutDialogHandle = ((DialogBox)this.m_layoutDialog).m_handle;
								return;
							}
							PanelController.smPopState();
						}
					}
					else if (PanelController.isCmd(command, 21))
					{
						this.actionSetEditSourcesMode(0, false);
					}
					else if (PanelController.isCmd(command, 669))
					{
						this.actionSetEditSourcesMode(1, false);
					}
					else if (PanelController.isCmd(command, 670))
					{
						// Opens the selected catalogue feed. The working selection vector goes
						// along as slot 6, so subscribe and unsubscribe in that feed view edit the
						// vector and not the server. The current bookmark is saved first.
						if (this.m_layoutCurrent != null)
						{
							Component selectedItem = this.m_layoutCurrent.getSelectedItem();
							if (selectedItem != null && selectedItem.getActionId() == 9 && selectedItem.getAttribute() is object[])
							{
								object[] feedEntry = (object[])selectedItem.getAttribute();
								if (feedEntry != null && feedEntry.Length == 2)
								{
									feedEntry = (object[])feedEntry[1];
									if (feedEntry != null && feedEntry.Length == 11 && PanelController.smGetStateData() is object[])
									{
										object[] editState = (object[])PanelController.smGetStateData();
										if (this.m_layoutCurrent != null)
										{
											editState[4] = this.m_layoutCurrent.getBookmarkFromState();
										}
										this.actionOpenFeedView((object[])editState[1], (string)feedEntry[1], (string)feedEntry[0], (Vector)editState[2]);
										break;
									}
								}
							}
						}
						this.showMessage(1, Str.t[296], new int[]
							{
								-1
							});
					}
					else if (PanelController.isCmd(command, 26))
					{
						this.actionSaveUserChanges(this.m_layoutCurrent);
					}
					else if (PanelController.isCmd(command, 734))
					{
						// Forces getCatalogueFeeds to refetch on the rebuild that follows.
						this.m_refreshCatalog = true;
						RallaLin.s_rallalin.updateContent();
					}
					break;
				}
				// URL entry runs on a separate TextBox displayable, so both exits put the skin
				// canvas back as the current display.
				case 4:
				{
					if (PanelController.isCmd(command, 16))
					{
						if (displayable is javax.microedition.lcdui.TextBox)
						{
							string url = ((javax.microedition.lcdui.TextBox)displayable).getString();
							if (Util.isEmpty(url))
							{
								PanelController.smPopState();
							}
							else
							{
								if (!url.StartsWith("http://"))
								{
									url = "http://" + url;
								}
								// Keeping the URL as this state's data lets enteringState prefill
								// the text box if the state is shown again.
								PanelController.smSetStateData(url);
								object[] feedState = new object[7];
								feedState[0] = url;
								feedState[1] = url;
								feedState[2] = new javaNet.lang.Integer(0);
								feedState[3] = this.m_manager.getCategory(this.m_widgetId, this.m_widgetId, "user");
								PanelController.smPushState(PanelController.smCreateUSI(this.m_panelId, 2, 0), -1, feedState);
							}
							javax.microedition.lcdui.Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
						}
					}
					else if (PanelController.isCmd(command, 13))
					{
						PanelController.smPopState();
						javax.microedition.lcdui.Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
					}
					break;
				}
				case 251:
					if (PanelController.isCmd(command, CID_BACK))
					{
						PanelController.smPopState();
					}
					break;
				case 1:
					break;
				}
				// Command 13 on the fallback error layout, which getStateContent tags with action
				// 17, returns to the carousel.
				if (this.m_layoutCurrent != null && this.m_layoutCurrent.getActionId() == 17 && PanelController.isCmd(command, 13))
				{
					RallaLin.backToCarousel();
				}
			}
			catch (Exception)
			{
				this.showMessage(1, Str.t[296], new int[]
					{
						0
					});
			}
		}
		
		/// <summary>
		/// Order matters. Base handling and settings come first, then any tracked dialog, then the
		/// item's action id. The method returns true in every path except a null item, so handled
		/// items never reach other listeners.
		/// </summary>
		public override bool componentAction(Layout layout, Component item)
		{
			try
			{
				if (item == null)
				{
					return false;
				}
				if (base.componentAction(layout, item))
				{
					return true;
				}
				if (this.m_currentState == 251 && CarouselPanel.gsComponentAction(layout, item, this.m_panelId))
				{
					return true;
				}
				// A dialog with an Integer attribute is a result dialog or interstitial. Its
				// attribute names the state to continue in: the current state just refreshes, and
				// any other value resets the stack to that state of this panel.
				if (this.m_layoutDialog != null && layout == this.m_layoutDialog)
				{
					if (this.m_layoutDialog.getAttribute() is javaNet.lang.Integer)
					{
						int returnState = ((javaNet.lang.Integer)this.m_layoutDialog.getAttribute()).intValue();
						if (returnState == this.m_currentState)
						{
							RallaLin.s_rallalin.updateContent();
						}
						else
						{
							// After a successful add from URL entry (state 4, success action 12),
							// the stack goes to state 5 instead of back to the text box.
							if (returnState == 4 && this.m_layoutDialog.getActionId() == 12)
							{
								returnState = 5;
							}
							PanelController.smResetState(PanelController.smCreateUSI(this.m_panelId, returnState, 0), -1);
						}
						this.m_layoutDialog = null;
						this.m_layoutDialogHandle = -1;
						return true;
					}
					// The unsaved-changes confirmation from edit sources. The dialog is cleared
					// first, then No discards by popping and Yes saves.
					if (this.m_layoutDialog.getActionId() == 15)
					{
						this.m_layoutDialog = null;
						this.m_layoutDialogHandle = -1;
						if (item == DialogBox.RESULT_NO)
						{
							PanelController.smPopState();
						}
						else if (item == DialogBox.RESULT_YES)
						{
							this.actionSaveUserChanges(this.m_layoutCurrent);
						}
						return true;
					}
				}
				switch (item.getActionId())
				{
				case 8:
					this.actionOpenArticle((object[])item.getAttribute());
					return true;
				case 4:
					this.actionOpenFeed((object[])item.getAttribute());
					return true;
				// Opens the article link in the browser with link slot 1 as URL and slot 2 as
				// signature. The article title in state slot 4 is the loading text.
				case 10:
				{
					if (PanelController.smGetStateData() is object[])
					{
						object[] link = (object[])item.getAttribute();
						object[] stateData = (object[])PanelController.smGetStateData();
						this.actionOpenURL((string)link[1], (string)link[2], (string)stateData[4]);
					}
					return true;
				}
				// Search rows carry {type, link, headline title}. A reference needs a 3-slot link
				// with a non-empty id in slot 1. Otherwise the tap is consumed and nothing
				// happens.
				case 11:
				{
					object[] attribute = (object[])item.getAttribute();
					string searchType = (string)attribute[0];
					object[] reference = (object[])attribute[1];
					string searchTitle = (string)attribute[2];
					if (reference != null && reference.Length == 3 && reference[1] != null && ((string)reference[1]).Length > 0)
					{
						Vector referenceVector = new Vector(1, 1);
						referenceVector.addElement(new string[]
							{
								"x_reference",
								(string)reference[1]
							});
						if ("search".Equals(searchType))
						{
							object[] searchData = this.createSearchData("", null, referenceVector, searchTitle);
							if (PanelController.smGetStateData() is object[])
							{
								object[] stateData2 = (object[])PanelController.smGetStateData();
								// Remembers the position in an external feed view so it comes back
								// after the search. In other states the bookmark is cleared.
								if (this.m_currentState == 8 && this.m_layoutCurrent != null)
								{
									stateData2[4] = this.m_layoutCurrent.getBookmarkFromState();
								}
								else
								{
									stateData2[4] = null;
								}
							}
							object[] searchUsi = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
							PanelController.smPushState(searchUsi, -1, searchData);
							return true;
						}
						if ("search.landingpage".Equals(searchType))
						{
							object[] landingData = new object[4];
							landingData[0] = referenceVector;
							object[] landingUsi = PanelController.smCreateUSI("rallalin-frontpage", 4, 0);
							PanelController.smPushState(landingUsi, -1, landingData);
							return true;
						}
					}
					return true;
				}
				// Next page. Example: offset 30 with 75 headlines moves to 60. At 60, 90 < 75
				// fails, so the offset stays and only a refresh happens.
				case 7:
				{
					if (PanelController.smGetStateData() is object[] && item.getAttribute() != null && item.getAttribute() is javaNet.lang.Integer)
					{
						javaNet.lang.Integer total = (javaNet.lang.Integer)item.getAttribute();
						object[] feedState = (object[])PanelController.smGetStateData();
						int offset = ((javaNet.lang.Integer)feedState[2]).intValue();
						if (offset + 30 < total.intValue())
						{
							offset = offset + 30;
							feedState[2] = new javaNet.lang.Integer(offset);
						}
					}
					RallaLin.s_rallalin.updateContent();
					return true;
				}
				case 0:
					this.gotoState(5, null);
					return true;
				// Category row from add sources. The attribute is {category id, category kind,
				// title}, and both keys must be non-empty. The add-sources bookmark is saved as
				// state data so returning restores the row.
				case 1:
				{
					if (this.m_currentState == 5 && this.m_layoutCurrent != null)
					{
						PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
					}
					string[] categoryKey = (string[])item.getAttribute();
					if (categoryKey != null && categoryKey.Length == 3 && categoryKey[0] != null && categoryKey[0].Length > 0 && categoryKey[1] != null && categoryKey[1].Length > 0)
					{
						object[] category = this.m_manager.getCategory(this.m_widgetId, categoryKey[0], categoryKey[1]);
						this.actionOpenEditSources(category, categoryKey[2]);
						return true;
					}
					this.showMessage(1, Str.t[296], new int[]
						{
							-1
						});
					return true;
				}
				// The row for the user's own feeds carries the 8-slot category itself. Categories
				// of type 2 get a title built from their name.
				case 3:
				{
					if (this.m_currentState == 5 && this.m_layoutCurrent != null)
					{
						PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
					}
					object[] category = (object[])item.getAttribute();
					string title = Str.t[1396];
					if (category != null && category.Length == 8)
					{
						if (2 == this.m_manager.getCategoryType(this.m_widgetId, category) && category[0] != null)
						{
							title = Util.buildString(Str.t[1397], new object[]
								{
									category[0]
								});
						}
						this.actionOpenEditSources(category, title);
						return true;
					}
					this.showMessage(1, Str.t[296], new int[]
						{
							-1
						});
					return true;
				}
				case 2:
					if (this.m_currentState == 5 && this.m_layoutCurrent != null)
					{
						PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
					}
					PanelController.smPushState(PanelController.smCreateUSI(this.m_panelId, 4, 0), -1);
					return true;
				// Subscribe. The feed's title (slot 1, else URL in slot 0) is copied into the feed
				// state. State 8 opens the widget picker. Without a working selection, the feed is
				// added on the server; with one, its URL is added to the vector and the state pops
				// back to edit sources.
				case 5:
				{
					if (PanelController.smGetStateData() is object[])
					{
						object[] selectedFeed = (object[])item.getAttribute();
						object[] feedState = (object[])PanelController.smGetStateData();
						if (selectedFeed[1] != null)
						{
							feedState[1] = selectedFeed[1];
						}
						else if (selectedFeed[0] != null)
						{
							feedState[1] = selectedFeed[0];
						}
						if (this.m_currentState == 8)
						{
							object[] feed = new object[11];
							feed[0] = feedState[0];
							feed[1] = feedState[1];
							this.m_layoutDialog = this.createDialogAddSource(feed);
							this.m_layoutDialogHandle = RallaLin.s_rallalin.pushComponent(this.m_layoutDialog, 1);
							return true;
						}
						Vector subscribedFeeds = (Vector)feedState[6];
						if (subscribedFeeds == null)
						{
							this.actionAddSource(this.m_widgetId);
						}
						else if (!subscribedFeeds.contains(selectedFeed[0]))
						{
							subscribedFeeds.addElement(selectedFeed[0]);
							PanelController.smPopState();
						}
					}
					return true;
				}
				// Unsubscribe. Without a working selection, the removal is sent to the server and
				// the state pops at once. With one, the URL is removed from the vector.
				case 6:
				{
					if (PanelController.smGetStateData() is object[])
					{
						object[] feedState = (object[])PanelController.smGetStateData();
						Vector subscribedFeeds = (Vector)feedState[6];
						if (subscribedFeeds == null)
						{
							Ticket userTicket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
							this.m_manager.removeFeed(userTicket, this.m_widgetId, (string)feedState[0]);
							this.setLoadingTitle(userTicket, Str.t[1364]);
							PanelController.smPopState();
							return true;
						}
						if (item.getAttribute() != null)
						{
							object[] selectedFeed = (object[])item.getAttribute();
							if (selectedFeed != null && selectedFeed.Length == 11)
							{
								subscribedFeeds.removeElement(selectedFeed[0]);
								PanelController.smPopState();
								return true;
							}
						}
						this.showMessage(1, Str.t[296], new int[]
							{
								-1
							});
					}
					return true;
				}
				// Toggle row in edit sources. In mode 0 it flips the Boolean in attribute slot 0
				// and updates the working selection. In move mode, selecting a row ends move mode
				// and keeps the new order.
				case 9:
				{
					if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 0)
					{
						object[] feedToggle = (object[])item.getAttribute();
						object[] editState = (object[])PanelController.smGetStateData();
						Vector currentSelection = (editState != null) ? ((Vector)editState[2]) : null;
						if (feedToggle != null && feedToggle.Length == 2)
						{
							NewsPanel2.initializeIcons();
							bool isChecked = !((javaNet.lang.Boolean)feedToggle[0]).booleanValue();
							ImageHolder imageHolder = NewsPanel2.s_icons[7];
							feedToggle[0] = isChecked ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
							if (currentSelection != null)
							{
								object[] toggledFeed = (object[])feedToggle[1];
								if (toggledFeed != null && toggledFeed.Length == 11)
								{
									// Adds the URL only when it is now checked and not yet
									// present. Every other case removes it from the selection.
									if (isChecked && !currentSelection.contains(toggledFeed[0]))
									{
										currentSelection.addElement(toggledFeed[0]);
									}
									else
									{
										currentSelection.removeElement(toggledFeed[0]);
									}
									// Unchecked rows show the feed's own icon, with the large RSS
									// icon as fallback. Checked rows show s_icons[1].
									imageHolder = this.getImageHolder(toggledFeed[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, 7);
								}
								else
								{
									this.showMessage(1, Str.t[296], new int[]
										{
											-1
										});
								}
							}
							((FTIControl)item).setLinkCommand(isChecked ? PanelController.id2cmd(66207) : PanelController.id2cmd(66204));
							((FTIControl)item).setImages(new object[]
								{
									isChecked ? NewsPanel2.s_icons[1] : imageHolder
								});
							SkinManager.inst().invalidateCommands();
							RallaLin.s_navContent.redrawModifiedContent();
						}
					}
					else
					{
						this.actionSetEditSourcesMode(0, false);
					}
					return true;
				}
				// Sign-in row from the empty catalogue screen. It pushes state 207 of another
				// panel, then drops to the check after the switch.
				case 16:
				{
					object[] stateData = PanelController.smCreateUSI("rallalin-yahoo", 207, 0);
					PanelController.smPushState(stateData, -1);
					break;
				}
				// Widget chosen in the add-source dialog. A tap with no tracked dialog is ignored.
				// Otherwise the dialog is popped before the add starts, and the widget's title is
				// kept for the success message.
				case 18:
					if (this.m_layoutDialog != null)
					{
						RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
						this.m_layoutDialog = null;
						this.m_layoutDialogHandle = -1;
					}
					else
					{
						return true;
					}
					if (item.getAttribute() is string)
					{
						this.m_destinationWidget = this.m_manager.getWidgetTitle((string)item.getAttribute());
						this.actionAddSource((string)item.getAttribute());
					}
					else
					{
						this.showMessage(1, Str.t[296], new int[]
							{
								-1
							});
					}
					return true;
				}
				// Reached only for action ids not handled above. In state 8, the OK result of a
				// plain dialog leaves the view.
				if (this.m_currentState == 8 && item == DialogBox.RESULT_OK)
				{
					PanelController.smPopState();
				}
			}
			catch (Exception)
			{
				this.showMessage(1, Str.t[296], new int[]
					{
						0
					});
			}
			return true;
		}
		
		/// <summary>
		/// Stops any loading animation, drops the message, detaches the key listener and puts the
		/// skin canvas back. States -1 and 0 clear the whole stack, 4 re-enters URL entry, and any
		/// other value pops one state.
		/// </summary>
		public override void errorHandler(int state)
		{
			checked
			{
				PanelController.stopLoadingScreenAnim(this.currentLoadingScreen, this);
				this.removeMessage();
				SkinManager.inst().setKeyListener(null);
				if (RallaLin.s_display.getCurrent() != SkinManager.inst())
				{
					RallaLin.s_display.setCurrent(SkinManager.inst());
				}
				if (state == -1 || state == 0)
				{
					PanelController.smFreeAllStates();
				}
				else if (state == 4)
				{
					this.gotoState(4, null);
				}
				else
				{
					PanelController.smPopState();
				}
			}
		}
		
		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void handleDeleteKey()
		{
		}
		
		public override bool handleTrackWheelClick()
		{
			return false;
		}
		
		public override bool onPanelKeyEvent()
		{
			return false;
		}
		
		public virtual bool onPointerPressEvent(int x, int y)
		{
			return false;
		}
		
		/// <summary>
		/// Consumes keys only when this panel is active and nothing covers it: no open menu, no
		/// pushed component, no browser. State 3 uses keys to step between articles, and move mode
		/// in state 6 uses them to reorder rows.
		/// </summary>
		public virtual bool onKeyPressEvent(int keyCode, int gameAction)
		{
			if (!this.isActivePanel())
			{
				return false;
			}
			Component commandBar = SkinManager.inst().getCommandBar();
			if (commandBar is SkinMenuBar && SkinMenuBar.isMenuActive())
			{
				return false;
			}
			if (RallaLin.s_rallalin.peekComponent() != null)
			{
				return false;
			}
			if (this.m_browserPanel != null)
			{
				return false;
			}
			if (this.m_currentState == 3)
			{
				if (PanelController.smGetStateData() is object[])
				{
					object[] articleState = (object[])PanelController.smGetStateData();
					// Key index 0 goes to the article in slot 7 and index 2 to slot 6, matching
					// commands 794 and 793.
					int idxFromKey = Util.getIdxFromKey(keyCode);
					if (idxFromKey == 0)
					{
						if (articleState[7] is object[])
						{
							object[] otherArticle = (object[])articleState[7];
							articleState[2] = otherArticle[0];
							articleState[4] = otherArticle[1];
							RallaLin.s_rallalin.updateContent();
							return true;
						}
					}
					else if (idxFromKey == 2 && articleState[6] is object[])
					{
						object[] otherArticle = (object[])articleState[6];
						articleState[2] = otherArticle[0];
						articleState[4] = otherArticle[1];
						RallaLin.s_rallalin.updateContent();
						return true;
					}
				}
			}
			else if (this.m_currentState == 6 && PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 1 && this.m_layoutCurrent != null)
			{
				try
				{
					// startUpdate pairs with endUpdate in the finally block, so an exception
					// during a swap cannot leave the skin in update mode.
					SkinManager.inst().startUpdate();
					if (gameAction == 2 || keyCode == SkinMenuBar.KEY_SOFT_ACCEPT)
					{
						return keyCode == 53;
					}
					if (keyCode == SkinMenuBar.KEY_SOFT_ACCEPT || keyCode == SkinMenuBar.KEY_SOFT_CENTER || keyCode == SkinMenuBar.KEY_SOFT_ABORT)
					{
						return false;
					}
					// Any other key is swallowed in move mode so it cannot scroll or act on the
					// list.
					if (gameAction != 21 && gameAction != 1)
					{
						return true;
					}
					int selectedIndex = this.m_layoutCurrent.getSelectedIndex();
					Component selectedItem = this.m_layoutCurrent.getSelectedItem();
					// Feed rows are separated by one spacer, so the neighbouring row sits two
					// indexes away. Example: [A, s, B, s, C] with B moving toward the top removes
					// B and A, inserts B at 0 and A at 2, giving [B, s, A, s, C].
					if (selectedItem != null && selectedItem.getActionId() == 9)
					{
						if (gameAction == 21 && selectedIndex > 0)
						{
							Component component = this.m_layoutCurrent.elementAt(selectedIndex - 2);
							if (component != null)
							{
								this.m_layoutCurrent.removeChild(selectedItem);
								this.m_layoutCurrent.removeChild(component);
								this.m_layoutCurrent.insertChild(selectedItem, selectedIndex - 2);
								this.m_layoutCurrent.insertChild(component, selectedIndex);
								this.m_layoutCurrent.selectItem(this.m_layoutCurrent.getPrevSelectableItem(selectedIndex));
								this.m_bFeedPositionsChanged = true;
							}
						}
						else if (gameAction == 1 && selectedIndex < this.m_layoutCurrent.size() - 1)
						{
							// The same swap with the row two indexes further down. Example: [A, s,
							// B, s, C] with B moving down becomes [A, s, C, s, B].
							Component component2 = this.m_layoutCurrent.elementAt(selectedIndex + 2);
							if (component2 != null)
							{
								this.m_layoutCurrent.removeChild(selectedItem);
								this.m_layoutCurrent.removeChild(component2);
								this.m_layoutCurrent.insertChild(component2, selectedIndex);
								this.m_layoutCurrent.insertChild(selectedItem, selectedIndex + 2);
								this.m_layoutCurrent.selectItem(this.m_layoutCurrent.getNextSelectableItem(selectedIndex));
								this.m_bFeedPositionsChanged = true;
							}
						}
					}
					RallaLin.s_navContent.redrawModifiedContent();
					SkinManager.inst().invalidateCommands();
				}
				catch (Exception)
				{
				}
				finally
				{
					SkinManager.inst().endUpdate();
				}
			}
			return false;
		}
		
		public virtual bool onIdle(long time)
		{
			return false;
		}
		
		public virtual bool onUpdate(long time)
		{
			return false;
		}
		
		public virtual void onHibernation(long time)
		{
		}
		
		public virtual void onWakeup(long time)
		{
		}
		
		/// <summary>
		/// Reacts only to calls from this panel's own browser. "NNS" closes it and opens the
		/// contextual search popup, and "CSL" closes it and returns to the carousel. Anything else
		/// goes to handleBrowserCall, and if that does not handle it, the browser closes and the
		/// view refreshes.
		/// </summary>
		public override void doBrowserCall(BrowserPanel panel, string type, string[] params_Renamed)
		{
			if (panel == this.m_browserPanel)
			{
				bool handled = false;
				if (type != null)
				{
					if ("NNS".Equals(type))
					{
						handled = true;
						this.closeBrowser();
						RallaLin.s_rallalin.updateContent();
						RallaLin.s_rallalin.showOneSearchPopUp((string)this.m_manager.getSearchProfileContextualSearch(this.m_widgetId), this.m_currentState);
					}
					else if ("CSL".Equals(type))
					{
						handled = true;
						this.closeBrowser();
						RallaLin.backToCarousel();
					}
				}
				if (!handled && !this.handleBrowserCall(panel, type, params_Renamed))
				{
					this.closeBrowser();
					RallaLin.s_rallalin.updateContent();
				}
			}
		}
		
		/// <summary>
		/// Drops layouts, dialog, search box and the shared icons, which initializeIcons rebuilds
		/// on demand.
		/// </summary>
		public override void freeResources()
		{
			NewsPanel2.s_icons = null;
			this.m_browserPanel = null;
			this.m_layoutCurrent = null;
			this.m_layoutDialog = null;
			this.m_layoutDialogHandle = -1;
			this.m_searchDropDown = null;
			checked
			{
				// In feed and article states an add request may still be pending. Its title and
				// target widget are kept so the result dialog built in ticketReturned can still
				// use them.
				if (this.m_currentState != 7 && this.m_currentState != 3 && this.m_currentState != 8 && this.m_currentState != 2)
				{
					this.m_addFeedTitle = null;
					this.m_destinationWidget = null;
				}
			}
		}
		
		/// <summary>
		/// Runs when a manager request finishes. The loading title is cleared even for an inactive
		/// panel. Everything else is skipped when the panel is inactive or the browser is open.
		/// </summary>
		public virtual void ticketReturned(Ticket ticket, int errorCode, string errorMessage)
		{
			int previousState = PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI());
			int ticketStateID = Ticket.getTicketStateID(ticket);
			if (this.m_loadingTitle != null)
			{
				this.m_loadingTitle = null;
				if (this.isActivePanel())
				{
					RallaLin.setStatusBarTitle(null);
				}
			}
			if (!this.isActivePanel())
			{
				return;
			}
			if (this.m_browserPanel != null)
			{
				return;
			}
			if (errorCode != 0)
			{
				// Default error target is state 0, the same as the current state for external
				// views 7 and 8.
				int state = 0;
				string message = null;
				if (this.m_currentState == 7)
				{
					state = 7;
				}
				else if (this.m_currentState == 8)
				{
					state = 8;
				}
				// A failed add (ticket 45) closes its interstitial. The target becomes the
				// interstitial's cancel state, or 8 in an external feed view, or else the state
				// below this one.
				if (ticketStateID == 45 && this.m_layoutDialog != null)
				{
					RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
					if (this.m_layoutDialog.getActionId() == 14)
					{
						if (this.m_layoutDialog.getAttribute() is javaNet.lang.Integer)
						{
							state = ((javaNet.lang.Integer)this.m_layoutDialog.getAttribute()).intValue();
						}
						else if (this.m_currentState == 8)
						{
							state = 8;
						}
						else
						{
							state = previousState;
						}
					}
					this.m_layoutDialog = null;
					this.m_layoutDialogHandle = -1;
				}
				// A failed feed update (ticket 49) closes its dialog and also leaves edit sources.
				if (ticketStateID == 49 && this.m_layoutDialog != null)
				{
					RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
					PanelController.smPopState();
					this.m_layoutDialog = null;
					this.m_layoutDialogHandle = -1;
				}
				switch (errorCode)
				{
				// Code 2 is dropped silently. Code 16 only pops a state. Code 12 sends the message
				// with target -1.
				case 2:
					return;
				case 12:
					state = -1;
					message = Str.t[296];
					break;
				case 16:
					PanelController.smPopState();
					return;
				case 17:
					message = Str.t[52];
					break;
				case 7:
					message = Str.t[530];
					break;
				case 1:
				case 3:
				case 8:
				case 9:
				case 10:
				case 11:
				case 13:
					message = Str.t[50];
					break;
				case 18:
					message = Str.t[51];
					break;
				// In state 2 with ticket 44, the feed was opened from URL entry, so the failure
				// shows an error dialog that continues in the previous state, not a message.
				case 4:
				{
					int nextState = (this.m_currentState == 8) ? this.m_currentState : previousState;
					if (this.m_currentState == 2 && ticketStateID == 44)
					{
						this.m_layoutDialog = this.createResultDialog(false, nextState);
						return;
					}
					if (this.m_currentState == 2 || this.m_currentState == 8)
					{
						message = Str.t[491];
					}
					else
					{
						message = Str.t[575];
					}
					state = nextState;
					break;
				}
				default:
					message = Str.t[296];
					break;
				}
				this.showMessage(1, message, errorMessage, new int[]
					{
						state
					});
				return;
			}
			// A successful add logs a customize event and replaces the interstitial with a success
			// dialog. The dialog continues in state 8 or in the previous state, and the add's
			// title and widget are released.
			if (ticketStateID == 45)
			{
				string eventText = Util.buildString(Str.t[305], new object[]
					{
						this.m_widgetTitle
					});
				YahooManager.addCustomizeEvent(eventText, this);
				if (this.m_layoutDialog != null)
				{
					RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
					this.m_layoutDialogHandle = -1;
					this.m_layoutDialog = null;
				}
				int nextState = (this.m_currentState == 8) ? this.m_currentState : previousState;
				this.m_layoutDialog = this.createResultDialog(true, nextState);
				this.m_destinationWidget = null;
				this.m_addFeedTitle = null;
			}
			// A successful feed update closes the interstitial and leaves edit sources.
			if (ticketStateID == 49)
			{
				string eventText = Util.buildString(Str.t[305], new object[]
					{
						this.m_widgetTitle
					});
				YahooManager.addCustomizeEvent(eventText, this);
				if (this.m_layoutDialog != null)
				{
					RallaLin.s_rallalin.popComponent(this.m_layoutDialogHandle);
					this.m_layoutDialog = null;
					this.m_layoutDialogHandle = -1;
					PanelController.smPopState();
				}
			}
			// Redraws only when the ticket belongs to this view. That means a ticket keyed by the
			// current state, the refresh, URL-feed and add tickets 43, 44 and 45, or 41 in the
			// overview.
			if (ticketStateID != this.m_currentState && ticketStateID != 43 && ticketStateID != 44 && ticketStateID != 45 && !(ticketStateID == 41 && this.m_currentState == 0))
			{
				return;
			}
			// Saves the current scroll position into state data before the rebuild, so the new
			// layout reopens at the same row.
			if (this.m_currentState == 0 && this.m_layoutCurrent != null)
			{
				PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
			}
			if (this.m_currentState == 2 && this.m_layoutCurrent != null && PanelController.smGetStateData() is object[])
			{
				object[] feedState = (object[])PanelController.smGetStateData();
				feedState[4] = this.m_layoutCurrent.getBookmarkFromState();
			}
			RallaLin.s_rallalin.updateContent();
		}
		
		public override string ToString()
		{
			return this.getTitle();
		}
		
		/// <summary>
		/// A pending loading title wins, then the state's own title, then the widget's display
		/// name.
		/// </summary>
		public override string getTitle()
		{
			checked
			{
				string result;
				if (this.m_loadingTitle != null && this.m_loadingTitle.Length > 0)
				{
					result = this.m_loadingTitle;
				}
				else if (this.m_title != null && this.m_title.Length > 0)
				{
					result = this.m_title;
				}
				else
				{
					result = this.m_widgetTitle;
				}
				return result;
			}
		}
		
		public override void freePanelResources()
		{
			this.freeResources();
		}
		
		public override string getDataTrackingProperty()
		{
			return DataTracking.getInternalProperty(13);
		}
		
		/// <summary>
		/// Three widget ids map to their own tracking ids. Every other widget reports id 13.
		/// </summary>
		public override string getDataTrackingWidgetId()
		{
			string result;
			if (this.m_widgetId.Equals("entertainment"))
			{
				result = DataTracking.getInternalWidgetId(202);
			}
			else if (this.m_widgetId.Equals("sports"))
			{
				result = DataTracking.getInternalWidgetId(201);
			}
			else if (this.m_widgetId.Equals("business"))
			{
				result = DataTracking.getInternalWidgetId(200);
			}
			else
			{
				result = DataTracking.getInternalWidgetId(13);
			}
			return result;
		}
		
		public override string[] getDataTrackingContext()
		{
			return new string[]
				{
					this.m_widgetId
				};
		}
		
		internal virtual string getWidgetID()
		{
			return this.m_widgetId;
		}
		
		/// <summary>
		/// Re-entering the current state only swaps its data, if different, and redraws. A real
		/// change clears the edit-sources reuse flag first. -1 leaves for the carousel and hides
		/// the URL text box first if it is showing.
		/// </summary>
		private void gotoState(int newState, object stateData)
		{
			if (this.m_currentState == newState)
			{
				if (stateData != PanelController.smGetStateData())
				{
					PanelController.smSetStateData(stateData);
				}
				RallaLin.s_rallalin.updateContent();
			}
			else
			{
				this.m_blockEditSourcesContentUpdate = false;
				if (newState == -1)
				{
					if (this.m_currentState == 4)
					{
						RallaLin.s_display.setCurrent(SkinManager.inst());
					}
					RallaLin.backToCarousel();
				}
				else
				{
					object[] usi = PanelController.smCreateUSI(this.m_panelId, newState, 0);
					PanelController.smPushState(usi, -1, stateData);
				}
			}
		}
		
		public virtual bool isInExternalFeedView()
		{
			return this.m_currentState == 8;
		}
		
		public virtual bool isInExternalArticleView()
		{
			return this.m_currentState == 7;
		}
		
		public virtual void startOneSearch(object[] searchParams)
		{
			object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
			PanelController.smPushState(usi, -1, searchParams);
		}
		
		/// <summary>
		/// Leaves for the carousel only when forced or when Back is held long. All callers here
		/// pass false, so this acts as the long-hold check.
		/// </summary>
		private bool goToWidgetPanel(bool forceStateSwitch)
		{
			bool result;
			if (!forceStateSwitch && !SkinMenuBar.isBackCmdKeyLongHold())
			{
				result = false;
			}
			else
			{
				this.back2WidgetPanel();
				RallaLin.backToCarousel();
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Builds the overview. It starts with the ad item, then shows the timestamp, the watchlist
		/// category, the user's feeds with their headlines and the optional add-sources row, then
		/// sets commands and restores the bookmark. It also persists the first headline for the
		/// widget bubble.
		/// </summary>
		private Layout createLayoutWidgetCenter()
		{
			this.m_editSourcesCurrentSources = -1;
			this.m_title = null;
			if (this.isActivePanel())
			{
				RallaLin.setStatusBarTitle(this.ToString());
			}
			javaNet.lang.Long timestamp = null;
			object[] watchlist = null;
			object[] userCategory = null;
			javaNet.lang.Boolean catalogueFlag = null;
			int adIndex = -1;
			Layout layout = new Layout();
			adIndex = layout.addChild(AdManager.getInstance().getAdItem(this.getWidgetId()));
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setStyle(2);
			Ticket userTicket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
			AbstractManager.startPage(this.m_manager);
			// The last argument is true only when this overview sits directly above another state
			// 0. The returned array needs 5 slots: 1 watchlist, 2 timestamp, 3 user category, 4
			// catalogue flag.
			object[] overview = this.m_manager.getOverview(userTicket, this.m_widgetId, PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI()) == 0);
			this.setLoadingTitle(userTicket, Str.t[1398]);
			AbstractManager.endPage();
			// Ticket.NETWORK on the ticket means data is still loading, so empty sections show update
			// indicators.
			bool loading = (userTicket.flags & Ticket.NETWORK) == Ticket.NETWORK;
			if (overview != null && overview.Length == 5)
			{
				timestamp = (javaNet.lang.Long)overview[2];
				watchlist = (object[])overview[1];
				userCategory = (object[])overview[3];
				catalogueFlag = (javaNet.lang.Boolean)overview[4];
			}
			NewsPanel2.initializeIcons();
			string timeText = null;
			long timestampSeconds;
			if (timestamp != null)
			{
				// A timestamp of 0 means now. Otherwise milliseconds become seconds, so 90000
				// gives 90.
				timestampSeconds = (timestamp.longValue() == 0L) ? (javaNet.lang.System.currentTimeMillis() / 1000L) : (timestamp.longValue() / 1000L);
			}
			else
			{
				timestampSeconds = 0L;
			}
			if (timestamp != null)
			{
				timeText = Util.formatTimestamp(new javaNet.lang.Long(timestampSeconds));
				if (timeText == null)
				{
					timeText = Util.buildString(Str.t[676], new object[]
						{
							Util.formatTimestampAbsolute(timestampSeconds)
						});
				}
				if (timeText != null)
				{
					FTIControl timeControl = new FTIControl(timeText, null, 3, -1, STATEFLAG_HIDE_ONESEARCH);
					layout.addChild(timeControl);
				}
			}
			// Watchlist items open as feeds: action 4 with attribute {watchlist category, item}.
			if (watchlist != null && watchlist.Length == 8)
			{
				string categoryTitle = (string)watchlist[0];
				object[] watchlistItems = (object[])watchlist[4];
				if (categoryTitle != null && categoryTitle.Length != 0)
				{
					layout.addChildClusteredHeadMarker();
					layout.addHeadingText(categoryTitle);
					if (watchlistItems == null || watchlistItems.Length == 0)
					{
						layout.addText(Str.t[234]);
					}
					else
					{
						for (int itemIndex = 0; itemIndex < watchlistItems.Length; itemIndex++)
						{
							if (itemIndex > 0)
							{
								layout.addChild(new SpacerControl());
							}
							object[] item = (object[])watchlistItems[itemIndex];
							string itemTitle = (string)item[1];
							javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
							ImageHolder imageHolder = this.getImageHolder(item[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, -1);
							if (imageHolder != null)
							{
								stringBuilder.append("\u001Bi:0\u001B");
							}
							stringBuilder.append("\u001BS:1\u001B");
							stringBuilder.append(itemTitle);
							stringBuilder.append("\u001BS0\u001B");
							object[] itemIcons = new object[]
								{
									imageHolder
								};
							FTIControl ftiControl = new FTIControl(stringBuilder.ToString(), itemIcons, 0, -1, 1025);
							ftiControl.setVerticalAlignment(3);
							ftiControl.setActionId(4);
							object attribute = new object[]
								{
									watchlist,
									item
								};
							ftiControl.setAttribute(attribute);
							ftiControl.setLinkCommand(PanelController.id2cmd(65558));
							ftiControl.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
							layout.addChild(ftiControl);
						}
					}
					layout.addChild(new SpacerControl());
				}
			}
			object[] firstHeadline = null;
			if (userCategory != null && userCategory.Length == 8)
			{
				string categoryTitle = (string)userCategory[0];
				object[] userFeeds = (object[])userCategory[4];
				if (categoryTitle != null && categoryTitle.Length != 0)
				{
					layout.addChildClusteredHeadMarker();
					layout.addHeadingText(categoryTitle);
					if (userFeeds == null || userFeeds.Length == 0)
					{
						if (loading)
						{
							layout.addChild(FTIControl.getUpdateControl(Str.t[1292]));
						}
						else
						{
							layout.addText(Str.t[234]);
						}
					}
					else
					{
						// Remembered so command 792 is offered only when more than one user feed
						// exists.
						this.m_editSourcesCurrentSources = userFeeds.Length;
						int updateControlIndex = -1;
						for (int i = 0; i < userFeeds.Length; i++)
						{
							if (i > 0)
							{
								layout.addChildClusteredHeadMarker();
							}
							object[] feed = (object[])userFeeds[i];
							string feedTitle = (string)feed[1];
							javaNet.lang.StringBuffer stringBuilder2 = new javaNet.lang.StringBuffer();
							ImageHolder imageHolder2 = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, 6);
							if (imageHolder2 != null)
							{
								stringBuilder2.append("\u001Bi:0\u001B");
							}
							stringBuilder2.append("\u001BS:2\u001B");
							stringBuilder2.append(feedTitle);
							stringBuilder2.append("\u001BS0\u001B");
							object[] feedIcons = new object[]
								{
									imageHolder2
								};
							FTIControl ftiControl2 = new FTIControl(stringBuilder2.ToString(), feedIcons, 2, -1, 1536);
							ftiControl2.setVerticalAlignment(3);
							ftiControl2.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
							layout.addChild(ftiControl2);
							layout.addChild(new SpacerControl());
							object[] headlines = (object[])feed[4];
							if (headlines == null || headlines.Length == 0)
							{
								if (loading)
								{
									updateControlIndex = layout.addChild(FTIControl.getUpdateControl(Str.t[229]));
								}
								else
								{
									layout.addText(Str.t[233]);
								}
							}
							else
							{
								for (int j = 0; j < headlines.Length; j++)
								{
									// Unlike createFeedItems, this loop shows every headline the
									// manager returned for the feed. firstHeadline keeps the very
									// first one for persistState.
									this.createHeadlineItem(layout, (object[])headlines[j], feed, j);
									if (firstHeadline == null)
									{
										firstHeadline = (object[])headlines[j];
									}
								}
								if (headlines.Length > 0)
								{
									layout.addChild(new SpacerControl());
									stringBuilder2 = new javaNet.lang.StringBuffer();
									stringBuilder2.append(Str.t[677]);
									stringBuilder2.append("\u001BI:3\u001B");
									// The "more" row passes the whole icon array, so its markup
									// can refer to slot 3. Tapping it opens the feed through
									// action 4.
									FTIControl ftiControl3 = new FTIControl(stringBuilder2.ToString(), NewsPanel2.s_icons, 3, -1, 1025);
									ftiControl3.setHorizontalAlignment(2);
									ftiControl3.setActionId(4);
									object attribute2 = new object[]
										{
											userCategory,
											feed
										};
									ftiControl3.setAttribute(attribute2);
									layout.addChild(ftiControl3);
									// A spacer follows only when more content comes after this
									// feed and the display is wider than 128 pixels.
									if (i < userFeeds.Length - 1 || javaNet.lang.Boolean.TRUE.Equals(catalogueFlag))
									{
										if (ResolutionSkinData.Display_Width > 128)
										{
											layout.addChild(new SpacerControl());
										}
									}
								}
							}
						}
						// Adds one trailing update indicator while loading, unless the last
						// element is already the one added for an empty feed.
						if (loading && updateControlIndex != layout.size() - 1)
						{
							layout.addChild(FTIControl.getUpdateControl(Str.t[1292]));
						}
					}
				}
			}
			Vector vector = new Vector(5, 5);
			// Only an explicit FALSE catalogue flag adds the add-sources row (action 0) and its
			// command 791. A null flag adds neither.
			if (javaNet.lang.Boolean.FALSE.Equals(catalogueFlag))
			{
				AbstractManager.ImageItem1 imageItem = new AbstractManager.ImageItem1("yicon://action/add", (string)null);
				ImageHolder imageHolder3 = this.getImageHolder(imageItem, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, -1);
				javaNet.lang.StringBuffer stringBuilder3 = new javaNet.lang.StringBuffer();
				stringBuilder3.append("\u001Bi:0\u001B");
				stringBuilder3.append(Str.t[791]);
				object[] addIcons = new object[]
					{
						imageHolder3
					};
				FTIControl ftiControl4 = new FTIControl(stringBuilder3.ToString(), addIcons, 2, -1, 1025);
				ftiControl4.setActionId(0);
				ftiControl4.setImageMargins(0, 2, 2, 2);
				ftiControl4.setVerticalAlignment(3);
				layout.addChildClusteredHeadMarker();
				layout.addChild(new SpacerControl());
				layout.addChild(ftiControl4);
				layout.addChild(new SpacerControl());
				vector.addElement(PanelController.id2cmd(791));
			}
			if (this.m_editSourcesCurrentSources > 1)
			{
				vector.addElement(PanelController.id2cmd(792));
			}
			vector.addElement(PanelController.id2cmd(734));
			vector.addElement(PanelController.id2cmd(12));
			int count = vector.size();
			// The state commands are followed by the four in-page navigation commands that
			// commandAction intercepts in states 0 and 2.
			javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[count + 4];
			vector.CopyTo(commands);
			commands[count] = PanelController.s_cmdGoToNextInPage;
			commands[count + 1] = PanelController.s_cmdGoToPreviousInPage;
			commands[count + 2] = PanelController.s_cmdGoToTopOfPage;
			commands[count + 3] = PanelController.s_cmdGoToEndOfPage;
			layout.setCommands(commands);
			if (PanelController.smGetStateData() is object[])
			{
				layout.setBookmark((object[])PanelController.smGetStateData());
			}
			else if (PanelController.smGetStateData() is string)
			{
				// A string state is a feed URL or article id returned by a pop. The backward scan
				// bookmarks the matching row as {-1, index}, the form setBookmark takes here.
				string bookmarkKey = (string)PanelController.smGetStateData();
				int index = layout.size();
				while (index-- > 0)
				{
					Component component = layout.elementAt(index);
					string strB = null;
					if (component.getActionId() == 8)
					{
						object[] headlineData = (object[])component.getAttribute();
						strB = (string)headlineData[2];
					}
					else if (component.getActionId() == 4)
					{
						object[] categoryAndFeed = (object[])component.getAttribute();
						object[] bookmarkedFeed = (object[])categoryAndFeed[1];
						strB = (string)bookmarkedFeed[0];
					}
					if (Util.isEqual(bookmarkKey, strB))
					{
						object[] stateData = new object[3];
						stateData[0] = new javaNet.lang.Integer(-1);
						stateData[1] = new javaNet.lang.Integer(index);
						layout.setBookmark(stateData);
						break;
					}
				}
			}
			if (firstHeadline != null)
			{
				Date localTime = Util.getLocalTime(timestampSeconds * 1000L);
				string dateString = Util.createDateString(localTime, true);
				this.persistState(new object[]
					{
						firstHeadline,
						dateString
					}, -1);
			}
			// Lets the base class adjust the bookmark for the ad item at adIndex. Any result
			// replaces the state data.
			object[] bookmark = this.excludeAdsFromBookmark(adIndex, layout);
			if (bookmark != null)
			{
				PanelController.smSetStateData(bookmark);
			}
			return layout;
		}
		
		/// <summary>
		/// Builds one page of a feed from the 7-slot feed state. It shows an error for a missing
		/// URL, a loading screen while the data is fetched, or the headlines with paging, bookmark
		/// and commands.
		/// </summary>
		private Layout createLayoutFeedView()
		{
			Layout layout = new Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.setStyle(2);
			object[] feedState = (object[])PanelController.smGetStateData();
			string feedUrl = (string)feedState[0];
			if (feedUrl == null || feedUrl.Length == 0)
			{
				layout.addChild(new FTIControl(Str.t[228], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
				layout.setCommands(PanelController.id2cmd(new int[]
					{
						13
					}));
				return layout;
			}
			int previousState = PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI());
			int offset = ((javaNet.lang.Integer)feedState[2]).intValue();
			object[] feedData = null;
			Ticket ticket = null;
			// A feed opened from URL entry uses ticket state 44. ticketReturned turns a failure of
			// that ticket into the error result dialog.
			if (previousState == 4)
			{
				ticket = Ticket.getUserTicket(44, this);
			}
			else
			{
				ticket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
			}
			AbstractManager.startPage(this.m_manager);
			feedData = this.m_manager.getFeedData(ticket, this.m_widgetId, feedUrl, offset, previousState == 0);
			AbstractManager.endPage();
			// Only the editable watchlist feed gets an ad item at the top.
			if (feedData != null && this.m_manager.getFeedIsEditableWatchlist(feedData))
			{
				layout.addChild(AdManager.getInstance().getAdItem(this.getWidgetId()));
			}
			if (feedData == null || feedData.Length != 11)
			{
				this.m_title = null;
				feedState[4] = null;
				if (this.isActivePanel())
				{
					RallaLin.setStatusBarTitle(this.ToString());
				}
				string feedTitle = null;
				if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					// Picks the loading screen: type 12 with the URL for a typed URL; 13 when
					// coming from edit sources with a title; 12 with the title otherwise; 7 when
					// no title is known.
					if (previousState == 4)
					{
						string[] formatParams = new string[]
							{
								feedUrl
							};
						layout = PanelController.createAnimLoadingScreen(12, formatParams, false, this, this);
					}
					else
					{
						int loadingType = 7;
						feedTitle = (string)feedState[1];
						if (feedTitle != null)
						{
							loadingType = (previousState == 6) ? 13 : 12;
						}
						string[] formatParams2 = new string[]
							{
								feedTitle
							};
						layout = PanelController.createAnimLoadingScreen(loadingType, formatParams2, false, this, this);
					}
					this.setLoadingTitle(ticket, Str.t[1398]);
				}
				else
				{
					layout.addChild(new FTIControl(Str.t[228], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					layout.setCommands(PanelController.id2cmd(new int[]
						{
							13
						}));
				}
			}
			else
			{
				int headlineCount = 0;
				javaNet.lang.Integer total = (javaNet.lang.Integer)feedData[7];
				object[] category = (object[])feedState[3];
				if (feedData[4] is object[])
				{
					headlineCount = ((object[])feedData[4]).Length;
				}
				this.m_title = (string)feedData[1];
				if (this.m_title != null && total != null && headlineCount > 0)
				{
					// The title shows the visible range. Example: offset 30, 30 headlines, total
					// 45 gives lastShown = min(60, 45) = 45, a range of 31 to 45.
					int lastShown = (offset + headlineCount > total.intValue()) ? total.intValue() : (offset + headlineCount);
					this.m_title = Util.buildTitleString(this.m_title, total.ToString(), (long)(offset + 1), (long)lastShown, 1L, (long)total.intValue(), true);
				}
				if (this.isActivePanel())
				{
					RallaLin.setStatusBarTitle(this.ToString());
				}
				this.createFeedItems(layout, feedData, category, false, true, false, -1);
				if (total != null)
				{
					SpacerControl control = new SpacerControl();
					layout.addChild(control);
					if (ticket != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
					{
						layout.addChild(FTIControl.getUpdateControl(Str.t[229]));
					}
					else if (offset + 30 < total.intValue())
					{
						javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
						stringBuilder.append(Str.t[678]);
						if (NewsPanel2.s_icons != null)
						{
							stringBuilder.append("\u001BI:3\u001B");
						}
						FTIControl ftiControl = new FTIControl(stringBuilder.ToString(), NewsPanel2.s_icons, 3, -1, 1025);
						ftiControl.setActionId(7);
						ftiControl.setAttribute(total);
						ftiControl.setHorizontalAlignment(2);
						layout.addChild(ftiControl);
						control = new SpacerControl();
						layout.addChild(control);
					}
				}
				if (feedState[4] is object[])
				{
					layout.setBookmark((object[])feedState[4]);
				}
				else if (feedState[4] is string)
				{
					string a = (string)feedState[4];
					int count = layout.size();
					while (count-- > 0)
					{
						Component component = layout.elementAt(count);
						if (component.getActionId() == 8)
						{
							object[] headlineData = (object[])component.getAttribute();
							string headlineKey = (string)headlineData[2];
							if (Util.isEqual(a, headlineKey))
							{
								object[] stateData = new object[3];
								stateData[0] = new javaNet.lang.Integer(-1);
								stateData[1] = new javaNet.lang.Integer(count);
								layout.setBookmark(stateData);
								break;
							}
						}
					}
				}
				Vector vector = new Vector(5, 5);
				// The editable watchlist offers command 1348, plus 795 only when it has headlines.
				if (this.m_manager.getFeedIsEditableWatchlist(feedData))
				{
					object[] headlines = (object[])feedData[4];
					if (!Util.isEmpty(headlines))
					{
						vector.addElement(PanelController.id2cmd(795));
					}
					vector.addElement(PanelController.id2cmd(1348));
				}
				vector.addElement(PanelController.id2cmd(734));
				vector.addElement(PanelController.id2cmd(12));
				int commandCount = vector.size();
				javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[commandCount + 4];
				vector.CopyTo(commands);
				commands[commandCount] = PanelController.s_cmdGoToNextInPage;
				commands[commandCount + 1] = PanelController.s_cmdGoToPreviousInPage;
				commands[commandCount + 2] = PanelController.s_cmdGoToTopOfPage;
				commands[commandCount + 3] = PanelController.s_cmdGoToEndOfPage;
				layout.setCommands(commands);
				this.persistState(feedData, -1);
			}
			return layout;
		}
		
		/// <summary>
		/// Builds an article from the 8-slot article state. The panel title is the feed title. The
		/// article is fetched by feed URL and article id. Failures, offline and loading cases get
		/// their own screens.
		/// </summary>
		private Layout createLayoutArticle()
		{
			Layout layout = new Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			object[] articleState = (object[])PanelController.smGetStateData();
			this.m_title = (string)articleState[0];
			if (articleState[1] == null || articleState[2] == null)
			{
				this.createErrorScreen(layout, Str.t[223]);
				return layout;
			}
			AbstractManager.startPage(this.m_manager);
			Ticket userTicket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
			object[] articleData = this.m_manager.getArticleData(userTicket, this.getWidgetID(), (string)articleState[1], (string)articleState[2]);
			this.setLoadingTitle(userTicket, Str.t[1398]);
			AbstractManager.endPage();
			if (articleData == null)
			{
				if ((userTicket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
				{
					this.createErrorScreen(layout, Str.t[267]);
				}
				else if ((userTicket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					if (articleState[4] != null)
					{
						string[] formatParams = new string[]
							{
								(string)articleState[4]
							};
						layout = PanelController.createAnimLoadingScreen(0, formatParams, false, this, this);
					}
					else
					{
						layout = PanelController.createAnimLoadingScreen(7, null, false, this, this);
					}
				}
				else
				{
					layout.addText(Str.t[232]);
					layout.setCommands(PanelController.id2cmd(new int[]
						{
							CID_BACK
						}));
				}
			}
			else
			{
				Vector vector = new Vector(5, 5);
				// Only state 3 copies the neighbour articles into slots 6 and 7. A CommandEx with
				// shortcut 51 is offered for the article in slot 6 and one with shortcut 49 for
				// the article in slot 7.
				if (this.m_currentState == 3)
				{
					articleState[6] = articleData[6];
					articleState[7] = articleData[7];
					if (articleState[6] != null)
					{
						CommandEx value = new CommandEx(Str.t[793], 4, 0, -1);
						value.setShortCut(51);
						vector.addElement(value);
					}
					if (articleState[7] != null)
					{
						CommandEx value2 = new CommandEx(Str.t[794], 4, 0, -1);
						value2.setShortCut(49);
						vector.addElement(value2);
					}
				}
				if (YahooManager.isLoggedIn())
				{
					vector.addElement(PanelController.id2cmd(811));
				}
				vector.addElement(PanelController.id2cmd(CID_BACK));
				vector.addElement(PanelController.s_cmdGoToTopOfPage);
				vector.addElement(PanelController.s_cmdGoToEndOfPage);
				javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[vector.size()];
				vector.CopyTo(commands);
				layout.setCommands(commands);
				layout.enableTextMarker(true);
				javaNet.lang.Long timestamp = (javaNet.lang.Long)articleData[4];
				string body = (string)articleData[3];
				string headlineTitle = (string)articleData[1];
				string date = Util.formatTimestamp(timestamp);
				if (date == null)
				{
					date = Util.formatTimestampAbsolute(timestamp.longValue());
				}
				if (date != null && date.Length > 0)
				{
					layout.addText(date);
				}
				if (headlineTitle != null && headlineTitle.Length > 0)
				{
					layout.addChild(new SpacerControl().setVisibility(false));
					layout.addBoldText(headlineTitle);
					layout.addChild(new SpacerControl().setVisibility(false));
				}
				if (articleData[2] != null)
				{
					int imageHeight = this.m_maxDisplayHeight;
					int imageWidth = this.m_maxDisplayWidth;
					object image = articleData[2];
					ImageHolder imageHolder = null;
					if (image is byte[])
					{
						imageHolder = new ImageHolder((byte[])image);
					}
					else if (image is object[] && ((object[])image).Length == 3)
					{
						object[] imageData = (object[])image;
						javaNet.lang.Integer height = (javaNet.lang.Integer)imageData[2];
						javaNet.lang.Integer width = (javaNet.lang.Integer)imageData[1];
						AbstractManager.ImageItem1 imageItem = (AbstractManager.ImageItem1)imageData[0];
						if (height != null && width != null)
						{
							imageHeight = height.intValue();
							imageWidth = width.intValue();
						}
						// Scales to fit by the longer side. With a 240x320 display the limits are
						// 204x176: 408x300 gives a scale of 200, so 204x150; 100x352 gives 200
						// again, so 50x176.
						if (imageWidth >= imageHeight)
						{
							if (imageWidth > this.m_maxDisplayWidth)
							{
								int scalePercent = imageWidth * 100 / this.m_maxDisplayWidth;
								imageHeight = imageHeight * 100 / scalePercent;
								imageWidth = this.m_maxDisplayWidth;
							}
						}
						else if (imageHeight > this.m_maxDisplayHeight)
						{
							int scalePercent = imageHeight * 100 / this.m_maxDisplayHeight;
							imageHeight = this.m_maxDisplayHeight;
							imageWidth = imageWidth * 100 / scalePercent;
						}
						imageHolder = IconManager.getImageHolder(imageItem.url, imageItem.sig, null, imageWidth, imageHeight, false, false);
						imageHolder.setAutoResizeAfterLoading(true);
						imageHolder.setHeight(imageHeight);
						imageHolder.setWidth(imageWidth);
						imageHolder.getImage();
						layout.addChild(new IconControl(imageHolder, 1));
						IconManager.loadImage_func(imageItem, true, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
					}
				}
				if (body != null && body.Length > 0)
				{
					layout.addChild(new SpacerControl().setVisibility(false));
					layout.addText(body);
				}
				// A link needs a non-empty URL in slot 1. It is stored in slot 5 so sharing can
				// include it. View type 1 shows no link row, and type 0 picks a different label
				// from the others.
				object[] link = (object[])articleData[5];
				if (link != null && link[1] is string && ((string)link[1]).Length > 0)
				{
					articleState[5] = link;
					int viewType = ((javaNet.lang.Integer)articleState[3]).intValue();
					if (viewType != 1)
					{
						AbstractManager.ImageItem1 imageItem2 = new AbstractManager.ImageItem1("yicon://action/url", (string)null);
						ImageHolder icon = this.getImageHolder(imageItem2, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, -1);
						javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer((javaNet.lang.String)"\u001Bi:0\u001B");
						if (viewType == 0)
						{
							stringBuilder.append(Str.t[684]);
						}
						else
						{
							stringBuilder.append(Str.t[686]);
						}
						object[] linkIcons = new object[]
							{
								icon
							};
						FTIControl linkControl = new FTIControl(stringBuilder.ToString(), linkIcons, 0, -1, 1025);
						linkControl.setActionId(10);
						linkControl.setAttribute(link);
						linkControl.setImageMargins(0, 2, 2, 2);
						linkControl.setVerticalAlignment(3);
						layout.addChild(linkControl);
					}
				}
				if ((userTicket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					layout.addChild(FTIControl.getUpdateControl(Str.t[1147]));
				}
				this.persistState(articleData, -1);
			}
			return layout;
		}
		
		private void createErrorScreen(Layout layout, string text)
		{
			if (layout != null)
			{
				if (text != null)
				{
					layout.addChild(new FTIControl(text, null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
				}
				layout.setCommandListener(this);
				layout.setCommands(PanelController.id2cmd(new int[]
					{
						13
					}));
			}
		}
		
		/// <summary>
		/// Builds the add-sources view. The search box comes first, then catalogue categories as
		/// rows with action 1, then the enter-URL row with action 2. The user-feeds row with action
		/// 3 is added only when more than one user feed exists.
		/// </summary>
		private Layout createLayoutAddSources()
		{
			NewsPanel2.initializeIcons();
			this.m_title = Str.t[1417];
			if (this.isActivePanel())
			{
				RallaLin.setStatusBarTitle(this.ToString());
			}
			Layout layout = new Layout();
			layout.ignoreSpacingOnFirstItem(true);
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.setCommands(new javax.microedition.lcdui.Command[]
				{
					PanelController.id2cmd(CID_BACK),
					PanelController.s_cmdGoToNextInPage,
					PanelController.s_cmdGoToPreviousInPage,
					PanelController.s_cmdGoToTopOfPage,
					PanelController.s_cmdGoToEndOfPage
				});
			string sTR_INPANEL_ITEMS = "{i:0}{S:1}" + Str.t[1347] + "{S0}";
			FTIControl value = new FTIControl(sTR_INPANEL_ITEMS, new ImageHolder[]
				{
					NewsPanel2.s_icons[5]
				}, 5, -1, 768);
			value.setVerticalAlignment(3);
			this.m_searchDropDown = new DropDownControl2("", 1, 2, value, LineEditControl.INPUT_STANDARD | 16 | 2048);
			// On BlackBerry-style menus the search box gets only the two command ids. Other phones
			// also get a cancel CommandEx, which commandAction recognises by its label.
			if (PhoneConstants.BBMenuStyle)
			{
				javax.microedition.lcdui.Command[] cmds = PanelController.id2cmd(new int[]
					{
						65565,
						CID_BACK
					});
				this.m_searchDropDown.setCommandHandling(cmds, this);
			}
			else
			{
				javax.microedition.lcdui.Command[] cmds2 = PanelController.id2cmd(new int[]
					{
						65565,
						CID_BACK
					});
				cmds2 = PanelController.addCmdToArr(cmds2, new CommandEx(Str.t[13], 4, 2, 0));
				this.m_searchDropDown.setCommandHandling(cmds2, this);
			}
			layout.addChild(this.m_searchDropDown);
			Ticket userTicket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
			AbstractManager.startPage(this.m_manager);
			object[] catalogueCategories = this.m_manager.getCatalogueCategories(userTicket, this.m_widgetId);
			this.setLoadingTitle(userTicket, Str.t[1398]);
			AbstractManager.endPage();
			if (catalogueCategories == null || catalogueCategories.Length == 0)
			{
				// No categories clears the state data, so no stale bookmark applies. An update
				// indicator is shown only while the catalogue is loading.
				PanelController.smSetStateData(null);
				if ((userTicket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					layout.addChild(new SpacerControl().setVisibility(false));
					layout.addChild(FTIControl.getUpdateControl(Str.t[231]));
					layout.addChild(new SpacerControl().setVisibility(false));
				}
			}
			else
			{
				for (int i = 0; i < catalogueCategories.Length; i++)
				{
					this.createCategoryItems(layout, (object[])catalogueCategories[i], (userTicket.flags & Ticket.NETWORK) == Ticket.NETWORK, i);
				}
			}
			SpacerControl control = new SpacerControl();
			layout.addChild(control);
			javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
			stringBuilder.append("\u001Bi:0\u001B");
			stringBuilder.append(Str.t[675]);
			stringBuilder.append("\n\u001BF:0\u001B");
			stringBuilder.append(Str.t[673]);
			object[] value2 = new object[]
				{
					NewsPanel2.s_icons[2]
				};
			FTIControl ftiControl = new FTIControl(stringBuilder.ToString(), value2, 2, -1, 1025);
			ftiControl.setActionId(2);
			ftiControl.setImageMargins(0, 2, 2, 2);
			layout.addChild(ftiControl);
			object[] category = this.m_manager.getCategory(this.m_widgetId, this.m_widgetId, "user");
			if (category != null && category.Length == 8)
			{
				object[] array = (object[])category[4];
				if (array != null && array.Length > 1)
				{
					control = new SpacerControl();
					control.setLineHeight(2);
					layout.addChild(control);
					stringBuilder = new javaNet.lang.StringBuffer();
					stringBuilder.append("\u001Bi:0\u001B");
					stringBuilder.append(Str.t[674]);
					stringBuilder.append("\n\u001BF:0\u001B");
					stringBuilder.append(Util.buildString(Str.t[691], new object[]
						{
							new javaNet.lang.Integer(array.Length)
						}));
					object[] value3 = new object[]
						{
							NewsPanel2.s_icons[1]
						};
					ftiControl = new FTIControl(stringBuilder.ToString(), value3, 2, -1, 1025);
					ftiControl.setActionId(3);
					ftiControl.setAttribute(category);
					ftiControl.setImageMargins(0, 2, 2, 2);
					layout.addChild(ftiControl);
				}
			}
			if (PanelController.smGetStateData() is object[])
			{
				layout.setBookmark((object[])PanelController.smGetStateData());
			}
			return layout;
		}
		
		/// <summary>
		/// Builds edit sources from the 5-slot state. The user category is listed from local data;
		/// any other category is fetched from the catalogue. Each feed becomes a toggle row with
		/// action 9.
		/// </summary>
		private Layout createLayoutEditSources()
		{
			Layout layout = new Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.setStyle(2);
			if (!(PanelController.smGetStateData() is object[]))
			{
				this.createErrorScreen(layout, Str.t[224]);
				return layout;
			}
			object[] stateData = (object[])PanelController.smGetStateData();
			if (!(stateData[1] is object[]) || ((object[])stateData[1]).Length != 8)
			{
				stateData[4] = null;
				this.m_title = null;
				if (this.isActivePanel())
				{
					RallaLin.setStatusBarTitle(this.ToString());
				}
				layout.addChild(new FTIControl(Str.t[224], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
				layout.setCommands(PanelController.id2cmd(new int[]
					{
						13
					}));
				return layout;
			}
			if (this.isActivePanel())
			{
				RallaLin.setStatusBarTitle((string)stateData[0]);
			}
			object[] category = (object[])stateData[1];
			object[] feeds = null;
			Ticket ticket = null;
			// The user category sets the reuse flag, so later refreshes keep this layout and its
			// edits. The first build fills the working and original selections.
			if ("user".Equals(category[2]))
			{
				this.m_blockEditSourcesContentUpdate = true;
				feeds = (object[])category[4];
				if (feeds != null && stateData[2] == null)
				{
					object[] feedsCategory = new object[8];
					feedsCategory[4] = feeds;
					this.actionCollectSources(stateData, feedsCategory);
				}
			}
			else
			{
				AbstractManager.startPage(this.m_manager);
				ticket = Ticket.getUserTicket(this.m_currentState, (ITicketListener)this);
				feeds = this.m_manager.getCatalogueFeeds(ticket, this.getWidgetID(), category, this.m_refreshCatalog);
				this.m_refreshCatalog = false;
				this.setLoadingTitle(ticket, Str.t[1398]);
				if (feeds != null && stateData[2] == null)
				{
					object[] feedsCategory = new object[8];
					feedsCategory[4] = feeds;
					this.actionCollectSources(stateData, feedsCategory);
				}
				AbstractManager.endPage();
			}
			if (feeds != null && feeds.Length > 0)
			{
				for (int i = 0; i < feeds.Length; i++)
				{
					this.createFeedItems(layout, (object[])feeds[i], category, false, false, false, i);
				}
			}
			else
			{
				// An empty "myyahoo" category shows a notice with a refresh command when logged
				// in. Otherwise it shows a sign-in row with action 16.
				if (feeds != null && feeds.Length == 0 && "myyahoo".Equals(category[2]))
				{
					if (YHttp.isLoggedIn())
					{
						layout.addText(Str.t[489]);
						layout.setCommands(PanelController.id2cmd(new int[]
							{
								734,
								PhoneConstants.BBMenuStyle ? CID_BACK : 12
							}));
					}
					else
					{
						layout.addText(Str.t[494]);
						FTIControl ftiControl = new FTIControl(Str.t[1286], null, 2, -1, 1025);
						ftiControl.setActionId(16);
						layout.addChild(ftiControl);
						layout.setCommands(PanelController.id2cmd(new int[]
							{
								PhoneConstants.BBMenuStyle ? CID_BACK : 12
							}));
					}
					return layout;
				}
				if (ticket != null && (ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
				{
					this.createErrorScreen(layout, Str.t[267]);
				}
				else if (ticket != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					string categoryTitle = (string)category[0];
					string[] formatParams = new string[]
						{
							categoryTitle
						};
					layout = PanelController.createAnimLoadingScreen(12, formatParams, false, this, this);
				}
				else
				{
					layout.addChild(new FTIControl(Str.t[234], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					layout.setCommands(PanelController.id2cmd(new int[]
						{
							13
						}));
				}
				return layout;
			}
			// The user category offers move mode (669). Catalogue categories instead offer opening
			// a feed (670) and refresh (734).
			if ("user".Equals(category[2]))
			{
				layout.setCommands(PanelController.id2cmd(new int[]
					{
						26,
						669,
						PhoneConstants.BBMenuStyle ? CID_BACK : 13
					}));
			}
			else
			{
				layout.setCommands(PanelController.id2cmd(new int[]
					{
						26,
						670,
						734,
						PhoneConstants.BBMenuStyle ? CID_BACK : 13
					}));
			}
			if (stateData[4] is object[])
			{
				layout.setBookmark((object[])stateData[4]);
			}
			return layout;
		}
		
		private Layout createLayoutSettings()
		{
			this.m_title = Str.t[1220];
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(PanelController.id2cmd(new int[]
				{
					CID_BACK
				}));
			javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer((javaNet.lang.String)"{S:1}");
			stringBuilder.append(Util.buildString(Str.t[1149], new object[]
				{
					this.m_widgetTitle
				}));
			stringBuilder.append("{S0}");
			FTIControl ftiControl = new FTIControl(stringBuilder.ToString(), null, 1, SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top), 768);
			ftiControl.setHorizontalAlignment(3);
			layout.addChild(ftiControl);
			ftiControl = new FTIControl(Str.t[1148], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
			layout.addChild(ftiControl);
			CarouselPanel.gsAppendSettingsItems(layout, this.m_panelId);
			return layout;
		}
		
		/// <summary>
		/// Lists as rows with action 18 only the widgets not yet subscribed to the feed. Only slots
		/// 0 and 1 of the feed array need to be filled.
		/// </summary>
		private Layout createDialogAddSource(object[] feed)
		{
			FTIControl value = new FTIControl(Str.t[227], null, 5, -1, STATEFLAG_HIDE_ONESEARCH);
			Layout layout = new Layout();
			layout.setStyle(1);
			layout.addChild(value);
			layout.setCommands(PanelController.id2cmd(new int[]
				{
					13
				}));
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			string[] widgetIds = NewsManager2.getWidgetIds();
			if (widgetIds != null)
			{
				for (int num = 0; num < widgetIds.Length; num++)
				{
					if (!this.m_manager.isSubscribedToWidget(widgetIds[num], feed))
					{
						string carouselIconName = this.m_manager.getCarouselIconName(widgetIds[num]);
						ImageHolder icon = IconManager.getImageHolder(carouselIconName, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML);
						string sTR_INPANEL_ITEMS = "\u001Bi:0\u001B" + this.m_manager.getWidgetTitle(widgetIds[num]);
						object[] value2 = new object[]
							{
								icon
							};
						value = new FTIControl(sTR_INPANEL_ITEMS, value2, 6, -1, 1025);
						value.setImageMargins(0, 2, 2, 2);
						value.setVerticalAlignment(3);
						value.setActionId(18);
						value.setAttribute(widgetIds[num]);
						layout.addChild(value);
					}
				}
			}
			return layout;
		}
		
		/// <summary>
		/// Success dialogs carry action 12 and failure dialogs 13. The attribute is the state to
		/// continue in, which componentAction reads.
		/// </summary>
		private Component createResultDialog(bool resultOk, int nextState)
		{
			int num = 12;
			ImageHolder icon;
			javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
			if (resultOk)
			{
				if (this.m_currentState == 8)
				{
					stringBuilder.append(Util.buildString(Str.t[222], new object[]
						{
							this.m_addFeedTitle,
							this.m_destinationWidget
						}));
				}
				else
				{
					stringBuilder.append(Util.buildString(Str.t[235], new object[]
						{
							this.m_addFeedTitle
						}));
				}
				icon = IconManager.getImageHolder("yicon://rss/rss_ok", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
			}
			else
			{
				num = 13;
				icon = IconManager.getImageHolder("yicon://rss/rss_error", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
				stringBuilder.append(Str.t[225]);
			}
			Component component = DialogBox.Show(this, stringBuilder.ToString(), icon, 64);
			component.setActionId(num);
			component.setAttribute(new javaNet.lang.Integer(nextState));
			return component;
		}
		
		/// <summary>
		/// Adds one category. In state 5 it is a single row with action 1. In state 0 it adds a
		/// heading followed by each feed. Invalid input and any exception leave the layout as it
		/// is.
		/// </summary>
		private void createCategoryItems(Layout layout, object[] category, bool loadingContent, int categoryIndex)
		{
			try
			{
				if (layout == null || category == null || category.Length != 8)
				{
					return;
				}
				NewsPanel2.initializeIcons();
				string categoryTitle = (string)category[0];
				if (categoryTitle == null || categoryTitle.Length <= 0)
				{
					return;
				}
				object[] feeds = (object[])category[4];
				if (this.m_currentState != 0)
				{
					if (this.m_currentState == 5)
					{
						if (categoryIndex > 0)
						{
							layout.addChild(new SpacerControl());
						}
						ImageHolder imageHolder = this.getImageHolder(category[7], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, 0);
						javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
						if (imageHolder != null)
						{
							stringBuilder.append("\u001Bi:0\u001B");
						}
						stringBuilder.append(categoryTitle);
						string desc = (string)category[6];
						if (desc != null && desc.Length > 0)
						{
							stringBuilder.append("\n\u001BF:0\u001B");
							stringBuilder.append("\u001BS:1\u001B");
							stringBuilder.append(desc);
							stringBuilder.append("\u001BS0\u001B");
						}
						object[] images = (imageHolder != null) ? new object[] { imageHolder } : null;
						FTIControl value = new FTIControl(stringBuilder.ToString(), images, 2, -1, 1025);
						value.setActionId(1);
						value.setAttribute(new string[]
							{
								(string)category[1],
								(string)category[2],
								categoryTitle
							});
						value.setLinkCommand(PanelController.id2cmd(65558));
						if (imageHolder != null)
						{
							value.setImageMargins(0, 2, 2, 2);
						}
						layout.addChild(value);
					}
				}
				else
				{
					int categoryType = this.m_manager.getCategoryType(this.m_widgetId, category);
					string a = (string)category[2];
					// A loaded category whose feeds are all invalid is skipped entirely. So is a
					// type-1 category whose first feed the widget already follows.
					if (!loadingContent && feeds != null && feeds.Length > 0 && this.getNumOfValidFeeds(feeds) == 0)
					{
						return;
					}
					if ("user".Equals(a) && feeds != null)
					{
						this.m_editSourcesCurrentSources = feeds.Length;
					}
					if (categoryType == 1 && feeds != null && feeds.Length > 0 && this.m_manager.isSubscribedToWidget(this.m_widgetId, (object[])feeds[0]))
					{
						return;
					}
					layout.addChildClusteredHeadMarker();
					layout.addHeadingText(categoryTitle);
					if (feeds == null || feeds.Length == 0)
					{
						if (loadingContent)
						{
							layout.addChild(new FTIControl(Str.t[230], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
						}
						else
						{
							layout.addChild(new FTIControl(Str.t[234], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
						}
						return;
					}
					// Only type 0 shows articles. After the first feed that adds content, later
					// feeds get a cluster marker, except in type 2.
					bool showArticles = categoryType == 0;
					bool addClusteredHeadMarker = false;
					int sizeBefore = 0;
					for (int i = 0; i < feeds.Length; i++)
					{
						if (!addClusteredHeadMarker)
						{
							sizeBefore = layout.size();
						}
						this.createFeedItems(layout, (object[])feeds[i], category, addClusteredHeadMarker, showArticles, loadingContent, i);
						if (!addClusteredHeadMarker && sizeBefore < layout.size())
						{
							addClusteredHeadMarker = categoryType != 2;
						}
					}
					if (categoryType == 2)
					{
						layout.addChild(new SpacerControl());
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Adds the row or rows for one feed, depending on the state: a toggle row in state 6, a
		/// header with a subscribe or unsubscribe row or a date line in feed views, a header or
		/// link row in the overview. With showArticles set, the headlines follow. A feed needs 11
		/// slots and a non-empty URL; an empty title falls back to the URL.
		/// </summary>
		private void createFeedItems(Layout layout, object[] feed, object[] category, bool addClusteredHeadMarker, bool showArticles, bool loadingContent, int feedIndex)
		{
			try
			{
				if (layout == null || feed == null || feed.Length != 11)
				{
					return;
				}
				NewsPanel2.initializeIcons();
				int headlineCount = 0;
				FTIControl control;
				object[] headlines = (object[])feed[4];
				string description = (string)feed[2];
				string feedTitle = (string)feed[1];
				string feedUrl = (string)feed[0];
				javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
				if (feedUrl == null || feedUrl.Length == 0)
				{
					return;
				}
				if (feedTitle == null || feedTitle.Length == 0)
				{
					feedTitle = feedUrl;
				}
				switch (this.m_currentState)
				{
				case 6:
				{
					object[] stateData = (object[])PanelController.smGetStateData();
					Vector currentSelection = (stateData == null) ? null : ((Vector)stateData[2]);
					bool subscribed;
					// Subscription is read from the working selection when one exists, otherwise
					// from the manager.
					if (currentSelection == null)
					{
						subscribed = this.m_manager.isSubscribedToWidget(this.m_widgetId, feed);
					}
					else
					{
						subscribed = currentSelection.contains(feedUrl);
					}
					ImageHolder imageHolder;
					if (subscribed)
					{
						imageHolder = NewsPanel2.s_icons[1];
					}
					else
					{
						imageHolder = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, 7);
					}
					if (imageHolder != null)
					{
						stringBuilder.append("\u001Bi:0\u001B");
					}
					stringBuilder.append(feedTitle);
					if (description != null && description.Length > 0)
					{
						stringBuilder.append("\n\u001BS:1\u001B");
						stringBuilder.append("\u001BF:0\u001B");
						stringBuilder.append(description);
						stringBuilder.append("\u001BS0\u001B");
					}
					if (feedIndex > 0)
					{
						layout.addChild(new SpacerControl());
					}
					object[] images = (imageHolder != null) ? new object[] { imageHolder } : null;
					control = new FTIControl(stringBuilder.ToString(), images, 2, -1, 1025);
					control.setActionId(9);
					control.setAttribute(new object[]
						{
							subscribed ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE,
							feed
						});
					if (imageHolder != null)
					{
						control.setImageMargins(0, 2, 2, 2);
					}
					control.setLinkCommand(subscribed ? PanelController.id2cmd(66207) : PanelController.id2cmd(66204));
					layout.addChild(control);
					break;
				}
				case 2:
				case 8:
				{
					// Feed views show at most 30 headlines from the page returned.
					headlineCount = Math.Min(30, (headlines == null) ? 0 : headlines.Length);
					bool showHeader = false;
					if (this.m_currentState == 8)
					{
						// In state 8 the header shows for subscribable feeds. In state 2 it shows
						// for type-1 categories, otherwise depending on the state below.
						if (this.m_manager.getFeedIsSubscribable(feed))
						{
							showHeader = true;
						}
					}
					else if (1 == this.m_manager.getCategoryType(this.m_widgetId, category))
					{
						showHeader = true;
					}
					else
					{
						int previousState = PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI());
						showHeader = (previousState != 0 && previousState != 0);
					}
					if (showHeader)
					{
						ImageHolder imageHolder2 = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, 6);
						if (imageHolder2 != null)
						{
							stringBuilder.append("\u001Bi:0\u001B");
						}
						stringBuilder.append("\u001BS:2\u001B");
						stringBuilder.append(feedTitle);
						stringBuilder.append("\u001BS0\u001B");
						if (description != null && description.Length > 0)
						{
							stringBuilder.append("\n\u001BF:0\u001B");
							stringBuilder.append("\u001BS:3\u001B");
							stringBuilder.append(description);
							stringBuilder.append("\u001BS0\u001B");
						}
						object[] images2 = (imageHolder2 != null) ? new object[] { imageHolder2 } : null;
						control = new FTIControl(stringBuilder.ToString(), images2, 2, -1, 1536);
						if (imageHolder2 != null)
						{
							control.setImageMargins(0, 2, 2, 2);
						}
						layout.addChild(control);
						bool subscribed;
						bool offerSubscribe;
						if (this.m_currentState == 8)
						{
							subscribed = false;
							offerSubscribe = false;
							if (this.m_manager.getFeedIsSubscribable(feed))
							{
								string[] widgetIds = NewsManager2.getWidgetIds();
								if (widgetIds != null)
								{
									int widgetIndex = widgetIds.Length;
									// Offers subscribing in state 8 when at least one widget does
									// not yet have the feed.
									while (widgetIndex-- > 0)
									{
										if (!this.m_manager.isSubscribedToWidget(widgetIds[widgetIndex], feed))
										{
											offerSubscribe = true;
										}
									}
								}
							}
						}
						else
						{
							object[] stateData = (object[])PanelController.smGetStateData();
							Vector subscribedFeeds = (stateData == null) ? null : ((Vector)stateData[6]);
							if (subscribedFeeds == null)
							{
								subscribed = this.m_manager.isSubscribedToWidget(this.m_widgetId, feed);
							}
							else
							{
								subscribed = subscribedFeeds.contains(feedUrl);
							}
							// In state 2, unsubscribing is offered when subscribed and subscribing
							// when the feed allows it. The row's action is 6 or 5 accordingly.
							offerSubscribe = (subscribed || this.m_manager.getFeedIsSubscribable(feed));
						}
						if (offerSubscribe)
						{
							AbstractManager.ImageItem1 imageItem = new AbstractManager.ImageItem1("yicon://action/add", (string)null);
							ImageHolder icon = this.getImageHolder(imageItem, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, -1);
							stringBuilder = new javaNet.lang.StringBuffer();
							if (icon != null)
							{
								stringBuilder.append("\u001Bi:0\u001B");
							}
							stringBuilder.append(subscribed ? Str.t[685] : Str.t[672]);
							object[] images3 = (icon != null) ? new object[] { icon } : null;
							control = new FTIControl(stringBuilder.ToString(), images3, 2, -1, 1025);
							control.setActionId(subscribed ? 6 : 5);
							control.setAttribute(feed);
							if (icon != null)
							{
								control.setImageMargins(0, 2, 2, 2);
								control.setVerticalAlignment(3);
							}
							layout.addChild(new SpacerControl());
							layout.addChild(control);
						}
						layout.addChild(new SpacerControl());
					}
					else if ("catalog".Equals(feed[9]))
					{
						if (feedTitle.Length > 0)
						{
							stringBuilder.append("{M}" + feedTitle + "{m}");
						}
						if (description != null && description.Length > 0)
						{
							stringBuilder.append("\n" + description);
						}
						control = new FTIControl(stringBuilder.ToString(), null, 0, -1, 768);
						layout.addChild(control);
					}
					else if (feed[5] is javaNet.lang.Long)
					{
						// A zero date means now.
						long timestamp = (((javaNet.lang.Long)feed[5]).longValue() == 0L) ? (javaNet.lang.System.currentTimeMillis() / 1000L) : ((javaNet.lang.Long)feed[5]).longValue();
						string date = Util.formatTimestamp(new javaNet.lang.Long(timestamp));
						if (date == null)
						{
							date = Util.formatTimestampAbsolute(timestamp);
						}
						control = new FTIControl(date, null, 0, ResolutionSkinData.panel_all_header_background_color, STATEFLAG_HIDE_ONESEARCH);
						layout.addChild(control);
					}
					break;
				}
				case 0:
				{
					// The overview shows at most 2 headlines per feed, followed by a "more" row.
					headlineCount = Math.Min(2, (headlines == null) ? 0 : headlines.Length);
					if (showArticles)
					{
						ImageHolder imageHolder3 = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, 6);
						if (imageHolder3 != null)
						{
							stringBuilder.append("\u001Bi:0\u001B");
						}
						stringBuilder.append("\u001BS:2\u001B");
						stringBuilder.append(feedTitle);
						stringBuilder.append("\u001BS0\u001B");
						object[] images4 = (imageHolder3 != null) ? new object[] { imageHolder3 } : null;
						control = new FTIControl(stringBuilder.ToString(), images4, 2, -1, 1536);
						control.setVerticalAlignment(3);
						if (addClusteredHeadMarker)
						{
							layout.addChildClusteredHeadMarker();
						}
						layout.addChild(control);
						if (imageHolder3 != null)
						{
							control.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
						}
						layout.addChild(new SpacerControl());
					}
					else
					{
						if (feedIndex > 0)
						{
							layout.addChild(new SpacerControl());
						}
						int categoryType2 = this.m_manager.getCategoryType(this.m_widgetId, category);
						if (categoryType2 == 1)
						{
							description = null;
						}
						ImageHolder imageHolder4 = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, -1);
						// Non-type-2 categories fall back to the small RSS icon. Type 1 hides the
						// description.
						if (imageHolder4 == null && categoryType2 != 2 && NewsPanel2.s_icons != null)
						{
							imageHolder4 = NewsPanel2.s_icons[6];
						}
						if (description == null || description.Length == 0)
						{
							stringBuilder.append("\u001BF:0\u001B");
						}
						if (imageHolder4 != null)
						{
							stringBuilder.append("\u001Bi:0\u001B");
						}
						stringBuilder.append("\u001BS:1\u001B");
						stringBuilder.append(feedTitle);
						stringBuilder.append("\u001BS0\u001B");
						if (description != null && description.Length > 0)
						{
							stringBuilder.append("\n\u001BF:0\u001B");
							stringBuilder.append("\u001BS:1\u001B");
							stringBuilder.append(description);
							stringBuilder.append("\u001BS0\u001B");
						}
						object[] images5 = (imageHolder4 != null) ? new object[] { imageHolder4 } : null;
						control = new FTIControl(stringBuilder.ToString(), images5, 2, -1, 1025);
						control.setVerticalAlignment(3);
						control.setActionId(4);
						control.setAttribute(new object[]
							{
								category,
								feed
							});
						control.setLinkCommand(PanelController.id2cmd(65558));
						if (imageHolder4 != null)
						{
							control.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
						}
						if (addClusteredHeadMarker)
						{
							layout.addChildClusteredHeadMarker();
						}
						layout.addChild(control);
					}
					break;
				}
				case 1:
					break;
				case 7:
					break;
				}
				if (!showArticles)
				{
					return;
				}
				if (headlines == null || headlines.Length == 0)
				{
					if (loadingContent)
					{
						layout.addChild(new FTIControl(Str.t[229], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					}
					else
					{
						string emptyText = null;
						if (this.m_manager.getFeedIsEditableWatchlist(feed))
						{
							emptyText = Str.t[236];
						}
						else
						{
							emptyText = Str.t[233];
						}
						layout.addChild(new FTIControl(emptyText, null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					}
					return;
				}
				for (int j = 0; j < headlineCount; j++)
				{
					this.createHeadlineItem(layout, (object[])headlines[j], feed, j);
				}
				if (this.m_currentState == 0 && headlineCount > 0)
				{
					layout.addChild(new SpacerControl());
					stringBuilder = new javaNet.lang.StringBuffer();
					stringBuilder.append(Str.t[677]);
					stringBuilder.append("\u001BI:3\u001B");
					control = new FTIControl(stringBuilder.ToString(), NewsPanel2.s_icons, 3, -1, 1025);
					control.setActionId(4);
					control.setAttribute(new object[]
						{
							category,
							feed
						});
					control.setHorizontalAlignment(2);
					layout.addChild(control);
					if (ResolutionSkinData.Display_Width > 128)
					{
						layout.addChild(new SpacerControl().setVisibility(false));
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Adds one headline row. A "group/header" style becomes a plain heading. Otherwise the
		/// text comes from getFormattedHeadline, and the icons are the unread bullet in slot 0 and
		/// the headline image in slot 1.
		/// </summary>
		private void createHeadlineItem(Layout layout, object[] headline, object[] feed, int headlineIndex)
		{
			NewsPanel2.initializeIcons();
			Hashtable styles = NewsManager2.getStyles();
			ImageHolder[] icons = new ImageHolder[2];
			icons[0] = NewsPanel2.s_icons[8];
			NewsPanel2.s_icons[8].requestImageAndTestChanges();
			string markup = null;
			ImageHolder imageHolder = null;
			string styleKey = (string)headline[7];
			if (Util.isEqual("group/header", styleKey))
			{
				layout.addHeadingText((string)headline[1]);
				return;
			}
			object[] formattedHeadline = NewsPanel2.getFormattedHeadline(feed, headline, styles, false, 1);
			if (formattedHeadline != null)
			{
				imageHolder = this.getImageHolder(formattedHeadline[1], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, -1);
				if (imageHolder != null)
				{
					icons[1] = imageHolder;
				}
				markup = (string)formattedHeadline[0];
			}
			if (markup == null)
			{
				return;
			}
			if (headlineIndex > 0)
			{
				SpacerControl spacer = new SpacerControl();
				layout.addChild(spacer);
			}
			object[] link = (object[])headline[5];
			string articleId = (string)headline[0];
			string linkType = (link == null) ? null : ((string)link[0]);
			string headlineTitle = (string)headline[1];
			// A headline without an article id and without a link gets the hide-search flag as
			// well.
			int controlFlags = 1025;
			if (articleId == null || articleId.Length == 0)
			{
				if (link == null)
				{
					controlFlags |= STATEFLAG_HIDE_ONESEARCH;
				}
			}
			FTIControl ftiControl = new FTIControl(markup, icons, 0, -1, controlFlags);
			ftiControl.setImageMargins(0, 2, 2, 2);
			// Link type "search" opens a search and "content" a landing page, both through action
			// 11. Anything else opens the article through action 8 with the 8-slot article state.
			if ("search".Equals(linkType))
			{
				ftiControl.setActionId(11);
				object attribute = new object[]
					{
						"search",
						link,
						headlineTitle
					};
				ftiControl.setAttribute(attribute);
				ftiControl.setLinkCommand(PanelController.id2cmd(65558));
			}
			else if ("content".Equals(linkType))
			{
				ftiControl.setActionId(11);
				object attribute = new object[]
					{
						"search.landingpage",
						link,
						headlineTitle
					};
				ftiControl.setAttribute(attribute);
				ftiControl.setLinkCommand(PanelController.id2cmd(65558));
			}
			else
			{
				string feedUrl = (string)feed[0];
				string feedTitle = (string)feed[1];
				ftiControl.setActionId(8);
				object[] attribute = new object[8];
				attribute[0] = feedTitle;
				attribute[1] = feedUrl;
				attribute[2] = articleId;
				attribute[3] = new javaNet.lang.Integer(this.m_manager.getFeedArticleViewType(feed));
				attribute[4] = headline[1];
				attribute[5] = headline[5];
				ftiControl.setAttribute(attribute);
				ftiControl.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_R);
				ftiControl.setLinkCommand(PanelController.id2cmd(65558));
			}
			layout.addChild(ftiControl);
		}
		
		/// <summary>
		/// Sends an add for the feed in the current feed state, using its URL and title, under
		/// ticket 45. A null widget means this widget. The interstitial's cancel target is the
		/// state below a feed view, or the current state otherwise.
		/// </summary>
		private void actionAddSource(string widgetId)
		{
			if (widgetId == null)
			{
				widgetId = this.m_widgetId;
			}
			AbstractManager.startPage(this.m_manager);
			Ticket userTicket = Ticket.getUserTicket(45, (ITicketListener)this);
			object[] array = (object[])PanelController.smGetStateData();
			this.m_addFeedTitle = (string)array[1];
			this.m_manager.addFeed(userTicket, widgetId, this.m_addFeedTitle, (string)array[0]);
			AbstractManager.endPage();
			if (this.m_currentState == 2)
			{
				this.showInterstitial(PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI()));
			}
			else
			{
				this.showInterstitial(this.m_currentState);
			}
		}
		
		/// <summary>
		/// Saves the scroll position before leaving. View type 2 with a 3-slot link opens the
		/// browser and persists under pseudo state 20. Any other article pushes state 3, with the
		/// URL as title when slot 0 is empty.
		/// </summary>
		private void actionOpenArticle(object[] data)
		{
			if (this.m_layoutCurrent != null)
			{
				int state = this.m_currentState;
				if (state == 0)
				{
					PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
				}
				else if ((state == 2 || state == 8) && PanelController.smGetStateData() is object[])
				{
					object[] feedState = (object[])PanelController.smGetStateData();
					feedState[4] = this.m_layoutCurrent.getBookmarkFromState();
				}
			}
			int viewType = ((javaNet.lang.Integer)data[3]).intValue();
			if (viewType == 2)
			{
				object[] link = (object[])data[5];
				if (link != null && link.Length == 3)
				{
					this.persistState(data, 20);
					this.actionOpenURL((string)link[1], (string)link[2], (string)data[4]);
					return;
				}
			}
			object[] articleState = new object[8];
			articleState[0] = ((data[0] == null) ? data[1] : data[0]);
			articleState[1] = data[1];
			articleState[2] = data[2];
			articleState[3] = data[3];
			articleState[4] = data[4];
			this.gotoState(3, articleState);
		}
		
		/// <summary>
		/// Sets the title and clears the moved flag. The state is pushed only when not already in
		/// state 6, so reopening does not stack a second copy.
		/// </summary>
		private void actionOpenEditSources(object[] category, string title)
		{
			this.m_title = title;
			this.m_bFeedPositionsChanged = false;
			if (this.isActivePanel())
			{
				RallaLin.setStatusBarTitle(this.ToString());
			}
			checked
			{
				if (this.m_currentState != 6)
				{
					this.m_blockEditSourcesContentUpdate = false;
					object[] stateData = new object[]
						{
							title,
							category,
							null,
							null,
							null
						};
					PanelController.smPushState(PanelController.smCreateUSI(this.m_panelId, 6, 0), -1, stateData);
				}
			}
		}
		
		private void actionOpenFeed(object[] attributes)
		{
			if (attributes != null && attributes.Length >= 2)
			{
				object[] category = (object[])attributes[0];
				object[] feed = (object[])attributes[1];
				if (this.m_currentState == 0 && this.m_layoutCurrent != null)
				{
					PanelController.smSetStateData(this.m_layoutCurrent.getBookmarkFromState());
				}
				if (feed != null && feed.Length == 11 && feed[0] is string)
				{
					this.actionOpenFeedView(category, (string)feed[1], (string)feed[0], null);
				}
				else
				{
					this.showMessage(1, Str.t[296], new int[]
						{
							-1
						});
				}
			}
		}
		
		/// <summary>
		/// Creates the 7-slot feed state at offset 0. An empty title falls back to the URL.
		/// </summary>
		private void actionOpenFeedView(object[] category, string title, string url, Vector subscribedFeeds)
		{
			object[] array = new object[]
				{
					url,
					(title == null || title.Length == 0) ? url : title,
					new javaNet.lang.Integer(0),
					category,
					null,
					null,
					subscribedFeeds
				};
			this.gotoState(2, array);
		}
		
		/// <summary>
		/// Opens the URL through the browser's internal scheme with the URL encoded. A signature
		/// adds two extra parameters. A null URL does nothing.
		/// </summary>
		private void actionOpenURL(string url, string signature, string loadingTitle)
		{
			if (url != null)
			{
				this.initBrowser();
				javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
				stringBuilder.append("rallalin://b?TYPE=N&URL=");
				stringBuilder.append(BrowserPanel.encodeURIParam(url));
				if (signature != null)
				{
					stringBuilder.append('&' + "TC" + '=' + "W");
					stringBuilder.append('&' + "YZ" + '=');
					stringBuilder.append(signature);
				}
				string[] array = new string[1];
				array[0] = loadingTitle;
				this.m_browserPanel.loadComponent(stringBuilder.ToString(), false, false, PanelController.buildLoadingText(0, array), true);
			}
		}
		
		/// <summary>
		/// Saves edit-sources changes. For the user category, the checked rows replace the list.
		/// For a catalogue category, they are merged into the user's current feeds. The
		/// interstitial appears only when actionUpdateFeeds returns true.
		/// </summary>
		private void actionSaveUserChanges(Layout layout)
		{
			if (layout != null && PanelController.smGetStateData() is object[])
			{
				object[] stateData = (object[])PanelController.smGetStateData();
				object[] editedCategory = (object[])stateData[1];
				if (editedCategory != null && "user".Equals(editedCategory[2]))
				{
					if (this.actionUpdateFeeds(layout, null))
					{
						this.showInterstitial(this.m_currentState);
					}
				}
				else
				{
					object[] category = this.m_manager.getCategory(this.m_widgetId, this.m_widgetId, "user");
					if (category != null && category.Length == 8)
					{
						if (this.actionUpdateFeeds(layout, (object[])category[4]))
						{
							this.showInterstitial(this.m_currentState);
						}
					}
					else
					{
						this.showMessage(1, Str.t[296], new int[]
							{
								0
							});
					}
				}
			}
		}
		
		/// <summary>
		/// Reports a change when the sizes differ or an original URL is missing from the current
		/// selection. Null vectors count as unchanged. Example: {a, b} versus {a, c} is a change.
		/// </summary>
		private bool isUserSelectionChanged(Vector subscribedFeeds, Vector userFeeds)
		{
			if (subscribedFeeds != null && userFeeds != null)
			{
				if (subscribedFeeds.size() != userFeeds.size())
				{
					return true;
				}
				Enumeration enumeration = userFeeds.elements();
				while (enumeration.hasMoreElements())
				{
					if (!subscribedFeeds.contains(enumeration.nextElement()))
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Adds the URLs of subscribed, well-formed feeds to the working selection. Only on the
		/// first call (slot 2 null) does it create both vectors, fill the original copy and store
		/// them in slots 2 and 3.
		/// </summary>
		private void actionCollectSources(object[] stateData, object[] category)
		{
			bool firstCall = false;
			Vector originalSelection = (Vector)stateData[3];
			Vector currentSelection = (Vector)stateData[2];
			if (currentSelection == null)
			{
				firstCall = true;
				currentSelection = new Vector();
				originalSelection = new Vector();
			}
			if (category != null && category.Length == 8)
			{
				object[] feeds = (object[])category[4];
				if (feeds != null)
				{
					int num = feeds.Length;
					while (--num >= 0)
					{
						object[] feed = (object[])feeds[num];
						if (feed != null && feed.Length == 11 && feed[0] is string && this.m_manager.isSubscribedToWidget(this.m_widgetId, feed))
						{
							if (!currentSelection.contains(feed[0]))
							{
								currentSelection.addElement(feed[0]);
							}
							if (firstCall && !originalSelection.contains(feed[0]))
							{
								originalSelection.addElement(feed[0]);
							}
						}
					}
					if (firstCall)
					{
						stateData[2] = currentSelection;
						stateData[3] = originalSelection;
					}
				}
			}
		}
		
		/// <summary>
		/// Switches state 6 between toggle mode 0 and move mode 1 by replacing the USI's mode. Lock
		/// 10 is released before the replace and taken after it only for mode 1, so it is held
		/// exactly while moving. Then icons, link commands, commands and the key listener are
		/// updated for the new mode.
		/// </summary>
		private void actionSetEditSourcesMode(int mode, bool reset)
		{
			try
			{
				SkinManager.inst().startUpdate();
				if (mode != 1)
				{
					PanelController.smUnlock(10);
				}
				PanelController.smReplaceState(PanelController.smSetModeId(PanelController.smGetUSI(), mode), -1, PanelController.smGetStateData());
				if (mode == 1)
				{
					PanelController.smLock(10);
				}
				if (this.m_layoutCurrent != null)
				{
					NewsPanel2.initializeIcons();
					for (int i = 0; i < this.m_layoutCurrent.size(); i++)
					{
						if (this.m_layoutCurrent.elementAt(i) is FTIControl)
						{
							FTIControl ftiControl = (FTIControl)this.m_layoutCurrent.elementAt(i);
							if (ftiControl.getActionId() == 9)
							{
								if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 0)
								{
									object[] feedToggle = (object[])ftiControl.getAttribute();
									if (feedToggle != null && feedToggle.Length >= 2)
									{
										bool isChecked = ((javaNet.lang.Boolean)feedToggle[0]).booleanValue();
										ImageHolder imageHolder = NewsPanel2.s_icons[7];
										if (feedToggle[1] is object[])
										{
											object[] feed = (object[])feedToggle[1];
											if (feed != null && feed.Length == 11)
											{
												imageHolder = this.getImageHolder(feed[3], ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, 7);
											}
										}
										object[] images;
										if (!isChecked)
										{
											images = new object[]
												{
													imageHolder
												};
										}
										else
										{
											images = new object[]
												{
													NewsPanel2.s_icons[1]
												};
										}
										ftiControl.setImages(images);
										ftiControl.setLinkCommand(isChecked ? PanelController.id2cmd(66207) : PanelController.id2cmd(66204));
									}
								}
								else if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 1)
								{
									// Move mode shows the move arrow on the selected row and the
									// blank icon on the others.
									ftiControl.setLinkCommand(PanelController.id2cmd(65557));
									if (ftiControl.isSelected())
									{
										ftiControl.setImages(new object[]
											{
												NewsPanel2.s_icons[4]
											});
									}
									else
									{
										ftiControl.setImages(new object[]
											{
												NewsPanel2.s_icons[0]
											});
									}
								}
							}
						}
					}
					// A reset puts the selected row back at the index remembered on entering move
					// mode. Example: [B, s, A, s, C] with B remembered at 2 removes B and the
					// spacer after it, then inserts B and a new spacer at 2 and 3, giving [A, s,
					// B, s, C].
					if (reset)
					{
						this.m_bFeedPositionsChanged = false;
						if (this.m_editSourcesCurrentItem > -1)
						{
							int selectedIndex = this.m_layoutCurrent.getSelectedIndex();
							Component selectedItem = this.m_layoutCurrent.getSelectedItem();
							if (selectedItem != null && selectedIndex >= 0 && selectedIndex != this.m_editSourcesCurrentItem)
							{
								this.m_layoutCurrent.removeChild(selectedItem);
								if (selectedIndex < this.m_layoutCurrent.size())
								{
									this.m_layoutCurrent.removeChild(selectedIndex);
								}
								else
								{
									this.m_layoutCurrent.removeChild(selectedIndex - 1);
								}
								SpacerControl spacer = new SpacerControl();
								if (this.m_editSourcesCurrentItem < this.m_layoutCurrent.size())
								{
									this.m_layoutCurrent.insertChild(selectedItem, this.m_editSourcesCurrentItem);
									this.m_layoutCurrent.insertChild(spacer, this.m_editSourcesCurrentItem + 1);
								}
								else
								{
									this.m_layoutCurrent.addChild(spacer);
									this.m_layoutCurrent.addChild(selectedItem);
								}
								this.m_layoutCurrent.selectItem(this.m_editSourcesCurrentItem);
							}
						}
					}
					if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 1)
					{
						this.m_editSourcesCurrentItem = this.m_layoutCurrent.getSelectedIndex();
						this.m_layoutCurrent.setCommands(PanelController.id2cmd(new int[]
							{
								65557,
								13
							}));
						SkinManager.inst().setKeyListener(this);
					}
					else
					{
						this.m_editSourcesCurrentItem = -1;
						object[] editState = (PanelController.smGetStateData() is object[]) ? ((object[])PanelController.smGetStateData()) : null;
						object[] category = (editState != null) ? ((object[])editState[1]) : null;
						if (category != null && "user".Equals(category[2]))
						{
							this.m_layoutCurrent.setCommands(PanelController.id2cmd(new int[]
								{
									26,
									669,
									(PhoneConstants.BBMenuStyle ? CID_BACK : 13)
								}));
						}
						else
						{
							this.m_layoutCurrent.setCommands(PanelController.id2cmd(new int[]
								{
									26,
									670,
									(PhoneConstants.BBMenuStyle ? CID_BACK : 13)
								}));
						}
						SkinManager.inst().setKeyListener(null);
					}
				}
				SkinManager.inst().invalidateCommands();
				RallaLin.s_navContent.redrawModifiedContent();
			}
			finally
			{
				SkinManager.inst().endUpdate();
			}
		}
		
		/// <summary>
		/// Splits the toggle rows into checked and unchecked feeds. Without a base list, the
		/// checked feeds become the new list. With one, it copies the base, removes the unchecked
		/// and adds the checked, deduplicated by URL. An empty result shows a dialog and returns
		/// false. Otherwise the list is sent under ticket 49. No toggle rows returns true without
		/// sending.
		/// </summary>
		private bool actionUpdateFeeds(Layout layout, object[] subscribedFeeds)
		{
			Vector checkedFeeds = new Vector(2, 2);
			Vector uncheckedFeeds = new Vector(2, 2);
			if (layout != null)
			{
				for (int i = 0; i < layout.size(); i++)
				{
					Component component = layout.elementAt(i);
					if (component.getActionId() == 9)
					{
						object[] feedToggle = (object[])component.getAttribute();
						if (feedToggle != null && feedToggle.Length == 2)
						{
							bool isChecked = ((javaNet.lang.Boolean)feedToggle[0]).booleanValue();
							object[] item = (object[])feedToggle[1];
							if (isChecked)
							{
								checkedFeeds.addElement(item);
							}
							else
							{
								uncheckedFeeds.addElement(item);
							}
						}
					}
				}
			}
			if (checkedFeeds.size() != 0 || uncheckedFeeds.size() != 0)
			{
				Vector newFeeds = null;
				if (subscribedFeeds == null)
				{
					newFeeds = checkedFeeds;
				}
				else
				{
					newFeeds = new Vector(subscribedFeeds.Length, 2);
					for (int i = 0; i < subscribedFeeds.Length; i++)
					{
						newFeeds.addElement(subscribedFeeds[i]);
					}
					for (int j = 0; j < uncheckedFeeds.size(); j++)
					{
						this.removeFeedFromVector((object[])uncheckedFeeds.elementAt(j), newFeeds);
					}
					for (int j = 0; j < checkedFeeds.size(); j++)
					{
						this.addFeedToVector((object[])checkedFeeds.elementAt(j), newFeeds);
					}
				}
				if (newFeeds.size() == 0)
				{
					DialogBox.Show(this, Str.t[221], 64);
					return false;
				}
				this.m_editSourcesCurrentSources = newFeeds.size();
				object[] feedArray = new object[newFeeds.size()];
				newFeeds.CopyTo(feedArray);
				AbstractManager.startPage(this.m_manager);
				Ticket userTicket = Ticket.getUserTicket(49, (ITicketListener)this);
				this.m_manager.updateFeeds(userTicket, this.m_widgetId, feedArray);
				this.setLoadingTitle(userTicket, Str.t[1366]);
				AbstractManager.endPage();
			}
			return true;
		}
		
		private void addFeedToVector(object[] feedToAdd, Vector feeds)
		{
			// Matches by URL in slot 0 and appends only when no entry has that URL.
			string strB = (string)feedToAdd[0];
			int num = feeds.size();
			while (num-- > 0)
			{
				object[] array = (object[])feeds.elementAt(num);
				if (array[0].Equals(strB))
				{
					return;
				}
			}
			feeds.addElement(feedToAdd);
		}
		
		private void removeFeedFromVector(object[] feedToRemove, Vector feeds)
		{
			// Removes every entry with the URL. Walking backward keeps the remaining indexes valid
			// after each removal.
			string strB = (string)feedToRemove[0];
			int num = feeds.size();
			while (num-- > 0)
			{
				object[] array = (object[])feeds.elementAt(num);
				if (array[0].Equals(strB))
				{
					feeds.removeElementAt(num);
				}
			}
		}
		
		/// <summary>
		/// Search state: slot 0 term, 1 context profile, 2 reference vector, 6 loading title. The
		/// other slots stay null.
		/// </summary>
		private object[] createSearchData(string searchTerm, string context, Vector reference, string loadingTitle)
		{
			object[] array = new object[8];
			array[1] = context;
			array[3] = null;
			array[2] = reference;
			array[0] = searchTerm;
			array[6] = loadingTitle;
			return array;
		}
		
		/// <summary>
		/// Accepts a non-empty byte array, a 3-slot array with an ImageItem1 first, or an
		/// ImageItem1, and sizes the result to width by height. Otherwise it returns the shared
		/// icon at fallbackIcon (0 to 8), or null for -1 or after any exception.
		/// </summary>
		private ImageHolder getImageHolder(object data, int width, int height, int fallbackIcon)
		{
			try
			{
				ImageHolder imageHolder = null;
				if (data != null)
				{
					if (data is byte[])
					{
						byte[] array = (byte[])data;
						if (array.Length > 0)
						{
							imageHolder = new ImageHolder(array);
						}
					}
					else if (data is object[])
					{
						object[] imageData = (object[])data;
						if (imageData.Length == 3 && imageData[0] is AbstractManager.ImageItem1)
						{
							AbstractManager.ImageItem1 imageItem = (AbstractManager.ImageItem1)imageData[0];
							imageHolder = IconManager.getImageHolder(imageItem.url, width, height);
						}
					}
					else if (data is AbstractManager.ImageItem1)
					{
						AbstractManager.ImageItem1 imageItem = (AbstractManager.ImageItem1)data;
						imageHolder = IconManager.getImageHolder(imageItem.url, width, height);
					}
				}
				if (imageHolder != null)
				{
					imageHolder.setWidth(width);
					imageHolder.setHeight(height);
					return imageHolder;
				}
				if (fallbackIcon > -1 && fallbackIcon < 9)
				{
					NewsPanel2.initializeIcons();
					NewsPanel2.s_icons[fallbackIcon].requestImageAndTestChanges();
					return NewsPanel2.s_icons[fallbackIcon];
				}
			}
			catch (Exception)
			{
			}
			return null;
		}
		
		/// <summary>
		/// Counts feeds with 11 slots and a non-empty string URL. Null or empty input gives 0.
		/// </summary>
		private int getNumOfValidFeeds(object[] feeds)
		{
			int result;
			if (feeds == null || feeds.Length == 0)
			{
				result = 0;
			}
			else
			{
				int validCount = 0;
				int index = feeds.Length;
				while (true)
				{
					index--;
					if (index < 0)
					{
						break;
					}
					if (feeds[index] is object[])
					{
						object[] feed = (object[])feeds[index];
						if (feed.Length == 11 && feed[0] is string && feed[0].ToString().Length > 0)
						{
							validCount++;
						}
					}
				}
				result = validCount;
			}
			return result;
		}
		
		private void setLoadingTitle(Ticket ticket, string title)
		{
			// Ticket.NETWORK marks a ticket still loading. Only then is the loading title shown.
			// ticketReturned clears it.
			if (ticket != null && title != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				this.m_loadingTitle = title;
				if (this.isActivePanel())
				{
					RallaLin.setStatusBarTitle(this.m_loadingTitle);
					SkinManager.inst().redrawScreen();
				}
			}
		}
		
		/// <summary>
		/// Builds headline markup from a style spec looked up by the headline's style key, falling
		/// back to "news/article". Ticker and panel use different spec and image slots. Returns
		/// {markup, ImageItem1 or null}, or null when no style exists.
		/// </summary>
		public static object[] getFormattedHeadline(object[] feed, object[] headline, Hashtable styles, bool forTicker, int iconIndex)
		{
			string styleKey = (string)headline[7];
			string title = (string)headline[1];
			string date = Util.formatTimestamp((javaNet.lang.Long)headline[3]);
			if (date == null)
			{
				date = Util.formatTimestampAbsolute(((javaNet.lang.Long)headline[3]).longValue());
			}
			string summary = (string)headline[2];
			string feedTitle = (string)feed[1];
			object headlineImage = headline[6];
			object feedImage = feed[3];
			object[] style = (object[])styles.get("news/article");
			if (styleKey != null && styles.containsKey(styleKey))
			{
				style = (object[])styles.get(styleKey);
			}
			if (style != null)
			{
				string styleSpec = null;
				string styleImage = null;
				if (forTicker)
				{
					styleSpec = (string)style[1];
					styleImage = (string)style[2];
				}
				else
				{
					styleSpec = (string)style[3];
					styleImage = (string)style[4];
				}
				javaNet.lang.StringBuffer stringBuilder = new javaNet.lang.StringBuffer();
				AbstractManager.ImageItem1 imageItem = null;
				int specLength = styleSpec.Length;
				if (specLength > 0)
				{
					switch (char.ToUpper(styleSpec[0]))
					{
					case 'I':
						if (headlineImage != null)
						{
							if (headlineImage is byte[])
							{
								imageItem = new AbstractManager.ImageItem1((byte[])headlineImage);
							}
							else
							{
								imageItem = (AbstractManager.ImageItem1)((object[])headlineImage)[0];
							}
						}
						else if (feedImage != null)
						{
							if (feedImage is byte[])
							{
								imageItem = new AbstractManager.ImageItem1((byte[])feedImage);
							}
							else
							{
								imageItem = (AbstractManager.ImageItem1)((object[])feedImage)[0];
							}
						}
						else if (styleImage != null)
						{
							imageItem = new AbstractManager.ImageItem1(styleImage);
						}
						break;
					case 'X':
						imageItem = new AbstractManager.ImageItem1(styleImage);
						break;
					case 'L':
						stringBuilder.append("\u001Bi:0\u001B");
						break;
					case 'O':
						if (headlineImage != null)
						{
							if (headlineImage is byte[])
							{
								imageItem = new AbstractManager.ImageItem1((byte[])headlineImage);
							}
							else
							{
								imageItem = (AbstractManager.ImageItem1)((object[])headlineImage)[0];
							}
						}
						break;
					}
					if (imageItem != null)
					{
						stringBuilder.append("\u001Bi:" + iconIndex + "\u001B");
					}
				}
				// The rest is groups of field letter, colour letter and an optional digit for
				// size. Example: "ITG2DB" renders the title with colour G and size 2, then a line
				// break and the date with colour B. Unknown field letters are skipped.
				int pos = 1;
				bool firstField = true;
				while (pos + 1 < specLength)
				{
					char fieldLetter = char.ToUpper(styleSpec[pos++]);
					char colourLetter = char.ToUpper(styleSpec[pos++]);
					char sizeDigit = '\0';
					if (pos < specLength)
					{
						sizeDigit = char.ToUpper(styleSpec[pos]);
						if (char.IsDigit(sizeDigit))
						{
							pos++;
						}
					}
					string fieldText = null;
					if (fieldLetter == 'F')
					{
						fieldText = feedTitle;
					}
					else if (fieldLetter == 'T')
					{
						fieldText = title;
					}
					else if (fieldLetter == 'S')
					{
						fieldText = summary;
					}
					else
					{
						if (fieldLetter != 'D')
						{
							continue;
						}
						fieldText = date;
					}
					if (fieldText != null && fieldText.Length != 0)
					{
						if (!firstField)
						{
							stringBuilder.append('\n');
						}
						if (colourLetter == 'G')
						{
							stringBuilder.append("\u001BF:0\u001B");
							stringBuilder.append("\u001BFC:").append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3))).append("\u001B");
						}
						else if (colourLetter == 'B')
						{
							stringBuilder.append("\u001BF:2\u001B");
							stringBuilder.append("\u001BFC:").append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(0))).append("\u001B");
						}
						else
						{
							stringBuilder.append("\u001BF:0\u001B");
							stringBuilder.append("\u001BFC:").append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(0))).append("\u001B");
						}
						if (char.IsDigit(sizeDigit))
						{
							stringBuilder.append("\u001BS:" + sizeDigit + "\u001B");
						}
						stringBuilder.append(fieldText);
						if (char.IsDigit(sizeDigit))
						{
							stringBuilder.append("\u001BS0\u001B");
						}
						firstField = false;
					}
				}
				// No rendered field still yields a single space, so the caller never gets empty
				// markup.
				if (firstField)
				{
					stringBuilder.append(' ');
				}
				object[] formatted = new object[2];
				formatted[0] = stringBuilder.ToString();
				formatted[1] = imageItem;
				return formatted;
			}
			return null;
		}
		
		/// <summary>
		/// An external feed view takes its search context from the controller in state slot 5, or
		/// "" without one. Other states use the widget's contextual search profile.
		/// </summary>
		public override string getOneSearchContext()
		{
			string result;
			if (this.m_currentState == 8)
			{
				PanelController panelController = null;
				if (PanelController.smGetStateData() is object[])
				{
					object[] array = (object[])PanelController.smGetStateData();
					panelController = (PanelController)array[5];
				}
				if (panelController != null)
				{
					result = panelController.getOneSearchContext();
				}
				else
				{
					result = "";
				}
			}
			else
			{
				result = (string)this.m_manager.getSearchProfileContextualSearch(this.m_widgetId);
			}
			return result;
		}
		
		/// <summary>
		/// Detaches the key listener, closes the browser and stops loading animations. The whole
		/// stack is cleared only when this panel is active.
		/// </summary>
		public override void back2WidgetPanel()
		{
			SkinManager.inst().setKeyListener(null);
			this.closeBrowser();
			PanelController.stopLoadingScreenAnim(this.currentLoadingScreen, this);
			if (this.isActivePanel())
			{
				PanelController.smFreeAllStates();
			}
		}
		
		public override string getCarouselImageName()
		{
			return this.m_widgetCarouselImageName;
		}
		
		public override string getSearchImageName()
		{
			if (this.m_currentState == 8)
			{
				PanelController panelController = null;
				if (PanelController.smGetStateData() is object[])
				{
					object[] array = (object[])PanelController.smGetStateData();
					panelController = (PanelController)array[5];
				}
				if (panelController != null)
				{
					return panelController.getCarouselImageName();
				}
			}
			return this.getCarouselImageName();
		}
		
		/// <summary>
		/// Shows a waiting dialog with action 14. Its Integer attribute is the state ticketReturned
		/// continues in if the request fails.
		/// </summary>
		private void showInterstitial(int onCancelState)
		{
			this.m_layoutDialog = DialogBox.Show(this, Str.t[1398], 2);
			this.m_layoutDialog.setActionId(14);
			this.m_layoutDialog.setAttribute(new javaNet.lang.Integer(onCancelState));
			this.m_layoutDialogHandle = ((DialogBox)this.m_layoutDialog).m_handle;
		}
		
		public override void switchResolution()
		{
			if (this.m_searchDropDown != null)
			{
				this.m_searchDropDown.collapseDropDown();
			}
		}
		
		public override void enteringState(object[] currentUSI, object data, object[] previousUSI, int returnValue, object returnData, int stateAction, int flags, bool visible)
		{
			if (this.m_currentState != 250)
			{
				if (PanelController.smGetUSIStateId(currentUSI) == 4)
				{
					string stateString = (data is string) ? ((string)data) : "http://";
					javax.microedition.lcdui.Display.getDisplay(RallaLin.s_rallalin).setCurrent(this.createScreenTextBox(Str.t[675], stateString, 4096, 0));
				}
				else if (PanelController.smGetUSIStateId(currentUSI) == 6 && stateAction == 1 && PanelController.smGetUSIPanelId(previousUSI) != this.m_panelId && YahooManager.isLoggedIn())
				{
					this.m_manager.removeCatalogueDataMyYahoo(this.m_widgetId);
				}
				// Return value 1 brings back a position: the overview takes it as its state data,
				// and a feed view stores it in bookmark slot 4.
				if (returnValue == 1)
				{
					if (PanelController.smGetUSIStateId(currentUSI) == 0)
					{
						PanelController.smSetStateData(returnData);
					}
					else if (PanelController.smGetUSIStateId(currentUSI) == 2)
					{
						object[] array = (object[])PanelController.smGetStateData();
						array[4] = returnData;
					}
				}
				// A state-21 entry pushed from another panel is replaced by a feed view of the
				// widget's editable watchlist.
				if (PanelController.smGetUSIPanelId(previousUSI) != this.m_panelId && stateAction == 0 && PanelController.smGetUSIStateId(currentUSI) == 21)
				{
					string editableWatchlistFeedURL = this.m_manager.getEditableWatchlistFeedURL(this.m_widgetId);
					string editableWatchlistFeedTitle = this.m_manager.getEditableWatchlistFeedTitle(this.m_widgetId);
					object[] usi = PanelController.smCreateUSI(this.m_panelId, 2, 0);
					object[] feedState = new object[7];
					feedState[0] = editableWatchlistFeedURL;
					feedState[1] = editableWatchlistFeedTitle;
					feedState[2] = new javaNet.lang.Integer(0);
					PanelController.smReplaceState(usi, -1, feedState, 0);
				}
			}
		}
		
		/// <summary>
		/// Builds the current state's layout and keeps it in m_layoutCurrent. Any unknown state
		/// gets an error layout tagged with action 17.
		/// </summary>
		public override Component getStateContent(object[] usi, object data)
		{
			PanelController.stopLoadingScreenAnim(this.currentLoadingScreen, this);
			int num = this.m_currentState;
			switch (num)
			{
			case 0:
				this.m_layoutCurrent = this.createLayoutWidgetCenter();
				return this.m_layoutCurrent;
			case 2:
			case 8:
				this.m_layoutCurrent = this.createLayoutFeedView();
				return this.m_layoutCurrent;
			case 3:
			case 7:
				this.m_layoutCurrent = this.createLayoutArticle();
				return this.m_layoutCurrent;
			// Keeps the typed search text across the rebuild, then persists state 5 with a cached
			// RSS icon for the widget bubble.
			case 5:
			{
				string text;
				if (this.m_searchDropDown == null)
				{
					text = "";
				}
				else
				{
					text = this.m_searchDropDown.getText();
				}
				this.m_layoutCurrent = this.createLayoutAddSources();
				if (this.m_searchDropDown != null)
				{
					this.m_searchDropDown.setText(text);
				}
				object[] array = new object[6];
				array[1] = IconManager.checkForCachedImageData("yicon://rss/rss", true, null, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, false);
				array[4] = Str.t[1441];
				WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smGetUSI(), PanelController.smGetStateData(), array);
				return this.m_layoutCurrent;
			}
			case 6:
				if (!this.m_blockEditSourcesContentUpdate || this.m_layoutCurrent == null)
				{
					this.m_layoutCurrent = this.createLayoutEditSources();
				}
				return this.m_layoutCurrent;
			case 251:
				this.m_layoutCurrent = this.createLayoutSettings();
				return this.m_layoutCurrent;
			}
			this.m_layoutCurrent = new Layout();
			this.m_layoutCurrent.setActionId(17);
			this.createErrorScreen(this.m_layoutCurrent, Util.buildString(Str.t[296], new object[]
				{
					"(SH)"
				}));
			return this.m_layoutCurrent;
		}
		
		public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
		{
		}
		
		/// <summary>
		/// Rebuilds the stack for a saved state by pushing the states below it first with no
		/// update. The saved state is pushed last, updating unless noUpdate is set. Unknown states
		/// return false.
		/// </summary>
		public override bool restoreState(object[] usi, object data, bool noUpdate)
		{
			int stateId = PanelController.smGetUSIStateId(usi);
			if (stateId == 0)
			{
				PanelController.smPushState(usi, -1, null, noUpdate ? 0 : 1);
				return true;
			}
			if (stateId == 2)
			{
				object[] usi3 = PanelController.smCreateUSI(this.m_panelId, 0, 0);
				PanelController.smPushState(usi3, -1, null, 0);
				PanelController.smPushState(usi, -1, data, noUpdate ? 0 : 1);
				return true;
			}
			// An article restores as overview, then feed, then article. When no offline copy
			// exists, it stops at the feed view.
			if (stateId == 3)
			{
				if (data is object[])
				{
					object[] articleState = (object[])data;
					string articleId = (string)articleState[2];
					string feedUrl = (string)articleState[1];
					string feedTitle = (string)articleState[0];
					object[] articleData = this.m_manager.getArticleData(Ticket.createOfflineTicket(), this.m_widgetId, feedUrl, articleId);
					object[] feedState = new object[7];
					feedState[0] = feedUrl;
					feedState[1] = feedTitle;
					feedState[2] = new javaNet.lang.Integer(0);
					object[] usi4 = PanelController.smCreateUSI(this.m_panelId, 0, 0);
					PanelController.smPushState(usi4, -1, null, 0);
					if (articleData == null)
					{
						object[] usi5 = PanelController.smCreateUSI(this.m_panelId, 2, 0);
						PanelController.smPushState(usi5, -1, feedState, noUpdate ? 0 : 1);
					}
					else
					{
						object[] usi6 = PanelController.smCreateUSI(this.m_panelId, 2, 0);
						PanelController.smPushState(usi6, -1, feedState, 0);
						PanelController.smPushState(usi, -1, articleState, (noUpdate ? 0 : 1) | 8);
					}
					return true;
				}
			}
			else
			{
				if (stateId == 5)
				{
					object[] usi7 = PanelController.smCreateUSI(this.m_panelId, 0, 0);
					PanelController.smPushState(usi7, -1, null, 0);
					PanelController.smPushState(usi, -1, data);
					return true;
				}
				// The browser pseudo state restores the overview, reopens the link, then pushes
				// the feed view.
				if (stateId == 20 && data is object[])
				{
					object[] linkState = (object[])data;
					object[] feedState = new object[7];
					feedState[0] = linkState[1];
					feedState[1] = linkState[0];
					feedState[2] = new javaNet.lang.Integer(0);
					object[] link = (object[])linkState[5];
					object[] usi8 = PanelController.smCreateUSI(this.m_panelId, 0, 0);
					PanelController.smPushState(usi8, -1, null, 0);
					this.actionOpenURL((string)link[1], (string)link[2], (string)linkState[4]);
					object[] usi9 = PanelController.smCreateUSI(this.m_panelId, 2, 0);
					PanelController.smPushState(usi9, -1, feedState, noUpdate ? 0 : 1);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Saves bubble data for the widget through WidgetManager. Nothing is saved while add
		/// sources (state 5) is on the stack, except in the overview. Arrays of 6 slots carry a
		/// title only; 8 slots add a date or summary.
		/// </summary>
		private void persistState(object[] data, int overrideState)
		{
			object stateData = PanelController.smGetStateData();
			if (overrideState == 20)
			{
				if (PanelController.smStackContains(PanelController.smCreateUSI(this.m_panelId, 5, 0), -1) == -1)
				{
					string loadingTitle = (string)data[4];
					string url = (string)((object[])data[5])[1];
					object[] bubbleData = new object[8];
					bubbleData[3] = loadingTitle;
					bubbleData[7] = url;
					WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smCreateUSI(this.m_panelId, overrideState, 0), data, bubbleData);
				}
			}
			else if (this.m_currentState == 0)
			{
				object[] headline = (object[])data[0];
				string dateString = (string)data[1];
				string title = (string)headline[1];
				if (!Util.isEmpty(title))
				{
					object[] bubbleData;
					if (Util.isEmpty(dateString))
					{
						bubbleData = new object[6];
						bubbleData[4] = title;
					}
					else
					{
						bubbleData = new object[8];
						bubbleData[3] = title;
						bubbleData[7] = dateString;
					}
					WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smGetUSI(), null, bubbleData);
				}
			}
			else if (this.m_currentState == 3)
			{
				if (PanelController.smStackContains(PanelController.smCreateUSI(this.m_panelId, 5, 0), -1) == -1)
				{
					string title = (string)data[1];
					string summary = (string)data[3];
					this.m_manager.persistArticle(this.m_widgetId, (string)((object[])stateData)[1], data);
					// Summaries longer than 100 characters are cut to 100 and trimmed.
					if (summary != null && summary.Length > 100)
					{
						summary = summary.Substring(0, 100).Trim();
					}
					object image = data[2];
					byte[] iconBytes = null;
					if (image is object[])
					{
						AbstractManager.ImageItem1 imageItem = (AbstractManager.ImageItem1)((object[])image)[0];
						iconBytes = IconManager.checkForCachedImageData(imageItem.url, true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
					}
					object[] bubbleData;
					if (Util.isEmpty(summary))
					{
						bubbleData = new object[6];
						bubbleData[1] = iconBytes;
						bubbleData[4] = title;
					}
					else
					{
						bubbleData = new object[8];
						bubbleData[2] = iconBytes;
						bubbleData[3] = title;
						bubbleData[7] = summary;
					}
					WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smGetUSI(), stateData, bubbleData);
				}
			}
			else if (this.m_currentState == 2 && PanelController.smStackContains(PanelController.smCreateUSI(this.m_panelId, 5, 0), -1) == -1)
			{
				string title = (string)data[1];
				string summary = (string)data[2];
				if (Util.isEmpty(summary))
				{
					object[] bubbleData = new object[6];
					bubbleData[4] = title;
					WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smGetUSI(), stateData, bubbleData);
				}
				else
				{
					object[] bubbleData = new object[8];
					bubbleData[3] = title;
					bubbleData[7] = summary;
					WidgetManager.getInstance().setPersistentState(this.m_panelId, PanelController.smGetUSI(), stateData, bubbleData);
				}
			}
		}
		
		/// <summary>
		/// After an image loads, the article is persisted again from offline data so the bubble can
		/// use the cached image.
		/// </summary>
		public override void updatePersistedStateAfterImageLoad()
		{
			if (this.m_currentState == 3)
			{
				object[] array = (object[])PanelController.smGetStateData();
				object[] articleData = this.m_manager.getArticleData(Ticket.createOfflineTicket(), this.getWidgetID(), (string)array[1], (string)array[2]);
				if (articleData != null)
				{
					this.persistState(articleData, -1);
				}
			}
		}
		
		public override string getWidgetId()
		{
			return this.m_panelId;
		}
		
		/// <summary>
		/// Sets the panel id bound and builds the two external USIs for state 7 and 8 of panel
		/// "rallalin-news".
		/// </summary>
		static NewsPanel2()
		{
			NewsPanel2.MAXIMUM_PANEL_ID = 25;
			NewsPanel2.EXT_USI_ARTICLE_VIEW = PanelController.smCreateUSI("rallalin-news", 7, 0);
			NewsPanel2.EXT_USI_FEED_VIEW = PanelController.smCreateUSI("rallalin-news", 8, 0);
		}
	}
}
