/*
 * Carries out the search panel's user actions and builds several of its screens. Most actions fill
 * an object array whose slots follow a fixed layout, then push a state with smCreateUSI and
 * smPushState, either on this widget or on another panel such as Flickr, Local, Weather or Yahoo.
 * Other actions open a popup layout and keep it in m_popup and m_popup_handle. The front-page
 * builders fetch content between AbstractManager.startPage and AbstractManager.endPage. If a
 * network fetch is still pending they store the returned ticket in m_currentJob, and they show a
 * loading animation while the page is empty. Shared state includes m_manager, m_currentState,
 * m_currentPage and m_dropEdit.
 */
using System;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.browser.client;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app {
	public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver {
		// The names of this piece, on this version's widgets, states and ids. The other
		// panels' states are the ones they take external calls in.
		private const string _ID_SECTION_YAHOO = YahooPanel.WIDGET_ID;
		private const string _ID_SECTION_LOCAL = LocalPanel2.WIDGET_ID;
		private const string _ID_SECTION_FLICKR = FlickrPanel.WIDGET_ID;
		private const string _ID_SECTION_WEATHER = WeatherPanel.WIDGET_ID;
		private const int STATE_FLICKR_DETAIL = FlickrPanel.EXT_STATE_FULL_SCREEN;
		private const int STATE_FLICKR_RESULTS_PAGE = FlickrPanel.EXT_STATE_SEARCH_RESULTS;
		private const int STATE_WEATHER_DETAIL = WeatherPanel.STATE_CONTEXT_DETAIL;
		// YahooPanel's share page (its STATE_SEND_INVITATION_VIEW)
		private const int STATE_BUILD_SHARE_PAGE = 182;
		private const int VIEW_OVERVIEW = STATE_SHOW_OVERVIEW;
		private const int VIEW_ALL_ITEMS_FROM_CLUSTER = STATE_SHOW_CLUSTER;
		/// <summary>
		/// Same value as VIEW_ALL_ITEMS_FROM_CLUSTER. One name is used when pushing this state and
		/// the other when testing m_currentState.
		/// </summary>
		private const int STATE_VIEW_ALL_ITEMS_FROM_CLUSTER = STATE_SHOW_CLUSTER;
		private const int STATE_VIEW_DETAILS_FROM_CLUSTER = STATE_SHOW_ITEM;
		private const int VIEW_DETAILS_FROM_ALL_ITEMS = STATE_SHOW_ITEM;
		private const int VIEW_CLUSTER_DETAILS_FROM_OVERVIEW = STATE_SHOW_LANDINGPAGE;
		private const int VIEW_DETAILS_FROM_CLUSTER = STATE_SHOW_ITEMPAGE;
		private const int STATE_ME_SAFE_SEARCH = STATE_SEARCH_SAFE_SEARCH;
		private const int STATE_NO_SEARCH_TERM_FOUND = STATE_NO_SEARCH_TERM;
		private const int RESULTS_PER_PAGE = LIST_RESULTS_PER_PAGE;
		// a cluster page starts at its first item
		private const int VIEW_ALL_START_INCREMENT = 1;
		// form field types (parseField)
		private const int FORM_ITEM_DISPLAY_TYPE_TEXT_EDIT = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_INPUT;
		private const int FORM_ITEM_DISPLAY_TYPE_TEXT_EDIT_WITH_DEFAULT = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_TEXTAREA;
		private const int FORM_ITEM_DISPLAY_TYPE_CHECK_CHECKBOX = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_SELECT;
		private const int FORM_ITEM_DISPLAY_TYPE_CHECK_RADIOTUNEDOWN = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_SELECT1;
		private const int FORM_ITEM_DISPLAY_TYPE_REGULAR_DROPDOWN = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_SUB_SELECT;
		private const int FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_HIDDEN;
		/// <summary>
		/// The three hidden field types take their answer from the control's m_UserData rather than
		/// from its text or selection (see actionChangeLocationForForm).
		/// </summary>
		private const int FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE_2 = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_SECRET;
		private const int FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE_3 = com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_LOCATION;
		// a settings entry that is selected to act
		private const int STATEFLAG_INACTIVE = FTIControl.ENABLE_SELECT;
		// command ids are string ids: search, about, refresh
		private const int CID_OPTIONS = Str.CMD_SEARCH;
		private const int CID_HELP = Str.YAHOO_CMD_ABOUT3;
		private const int CID_VOICE_RECOGNITION = Str.CMD_REFRESH;
		// the refresh entry while a page loads, as SearchPanel2.TableAndActionTypes.cs draws it
		private const int SOLO_PANEL_REFRESH_QUESTION = Str.SEARCH_LOADING;
		/// <summary>
		/// Used as the action id of the update entry that the front-page builders add when content
		/// is missing and a network fetch is pending.
		/// </summary>
		private const int ACTION_UPDATE = MESSAGE_BACK;
		private const int ADDWATCH_TITLE = Str.NEWS_ADDTOWATCHLIST_HEADER;


		/// <summary>
		/// An empty url does nothing. Otherwise ad data for the current page, if there is any, is
		/// tracked first. The link then opens in the inline browser only when the caller asks for
		/// it and the manager has that browser enabled; in every other case it goes to the external
		/// opener.
		/// </summary>
		private void actionOpenURL(string url, string sig, bool useInlineBrowser, bool isWAPPage) {
			if (!Util.isEmpty(url)) {
				object[] ad = smCurrentAdData();
				if (ad != null) AdManager.getInstance().trackAdEvent(ad, 3594);
				if (useInlineBrowser && m_manager.inlineBrowserEnabled()) {
					initBrowser();

					// Builds the inline browser request. The target url is URI-encoded, the TC
					// parameter is added only for non-WAP pages, and the signature is appended as
					// given.
					javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
					sb.append("rallalin://b?TYPE=S&URL=");
					sb.append(BrowserPanel.encodeURIParam(url));
					if (!isWAPPage) sb.append((char) '&' + "TC" + '=' + "W");
					sb.append((char) '&' + "YZ" + '=');
					sb.append(sig);
					m_browserPanel.loadComponent(sb.ToString(), false, false, BrowserPanel.getWebPageLoadingText(url), true);
				} else {
					RallaLin.s_rallalin.openURL(url, false, null);
				}
			}
		}

		/// <summary>
		/// Opens a text-capture popup for the link. Its handle is kept so that a later action can
		/// pop it.
		/// </summary>
		private void actionOpenLinkCaptureUserText(Vector linkParams) {
			Layout l = createLayoutCaptureUserText(linkParams, "");
			l.setActionId(SearchPanel2.ACTION_CAPTURE_USER_TEXT);
			m_popup = new RallaLinWeakReference(l);
			m_popup_handle = RallaLin.s_rallalin.pushComponent(l, 1);
		}

		/// <summary>
		/// Does nothing unless both the cluster and the indices are given. indices[1] is the item
		/// index, and -1 stands for the whole cluster.
		/// </summary>
		private void actionCallExternal(object[] cluster, int[] indices) {
			if (cluster != null && indices != null) {
				int index = indices[1];
				bool reqServer = false;
				// A server request is asked for only when the whole cluster is chosen and the
				// panel is in state 1.
				if (index == -1 && m_currentState == 1) reqServer = true;

				object[] externalCallData = SearchManager2.buildExternalCallStructure(m_manager, cluster, index, reqServer);

				string categoryString = (string)cluster[0];
				// For a special category, the tag lookup uses the chosen item's own category (item
				// slot 0), but only when the index points inside the item array.
				if (m_manager.getCategoryIsSpecial(categoryString)) {
					object[] items = (object[])cluster[5];
					if (index != -1 && items != null && index < items.Length) {
						object[] item = (object[])items[index];
						categoryString = (string)item[0];
					}
				}	

				// The tag is looked up with one type for a whole cluster and with another type
				// when an item index is given.
				string topsTag = m_manager.getCategoryStringByType(categoryString, 16);
				if (index != -1) topsTag = m_manager.getCategoryStringByType(categoryString, 14);

				// With no tag, nothing is tracked and nothing opens.
				if (topsTag != null) {
					object[] items = (object[])cluster[5];
					object[] item = null;
					if (index != -1 && items != null && index < items.Length) {
						item = (object[])items[index];
					}

					string[] trackingData;
					// The item id (item slot 1) goes into the tracking data only when a valid item
					// with a non-null id exists. Slot 8 of the cluster is passed in both cases.
					if (item != null && item[1] != null) {
						trackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster[8], (string)item[1], null, m_widgetSpaceID);
					} else {
						trackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster[8], null, null, m_widgetSpaceID);
					}
					DataTracking.newFunction(11, 2, trackingData);

					// Both sides are upper-cased, so the tag match ignores case. A tag that
					// matches none of the branches is still tracked but opens nothing.
					Vector reference = getReferenceData(externalCallData);
					if ("news_article".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						actionOpenLinkRSSItem(reference);
					} else if ("news_add_feed".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						actionOpenLinkRSSFeed(reference);
					} else if ("mail.compose".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						actionOpenLinkSendMail(reference);
					} else if ("mail.detailpage".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						actionOpenLinkViewMail(reference);
					} else if ("flickr.detail".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						object[] ush = smCreateUSI(_ID_SECTION_FLICKR, STATE_FLICKR_DETAIL, 1);
						smPushState(ush, -1, externalCallData);						
					} else if ("flickr.results".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						object[] ush = smCreateUSI(_ID_SECTION_FLICKR, STATE_FLICKR_RESULTS_PAGE, 0);
						smPushState(ush, -1, externalCallData);
					} else if ("map".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						// With Local available, a map tag plots the reference on a map. Without
						// it, a Yahoo panel state is pushed with no data.
						if (LocalManager.isEnabled()) {
							actionOpenLinkPlot(reference, null, true);
						} else {
							object[] ush = smCreateUSI(_ID_SECTION_YAHOO, 30, 0);
							smPushState(ush, -1);
						}
					} else if ("weather".ToUpper().Equals(WMUtils.SafeToUpper(topsTag))) {
						object[] ush = smCreateUSI(_ID_SECTION_WEATHER, STATE_WEATHER_DETAIL, 0);
						smPushState(ush, -1, externalCallData);					
					}
				}
			}
		}

		/// <summary>
		/// Returns slot 0 of the first entry in slot 3 of the call structure. It returns null
		/// unless the structure has exactly 12 slots and that list is non-empty.
		/// </summary>
		private Vector getReferenceData(object[] externalCallData) {
			if (externalCallData != null && externalCallData.Length == 12) {
				Vector l1 = (Vector)externalCallData[3];
				if (l1 != null && !l1.isEmpty()) {
					object[] l2 = (object[])l1.elementAt(0);
					return (Vector)l2[0];
				}
			}

			return null;
		}

		/// <summary>
		/// Opens the full list of a cluster at the page that holds the chosen item. A cluster index
		/// of -1 does nothing.
		/// </summary>
		private void actionOpenCluster(int[] indices) {
			int clusterIndex = indices[0];
			int itemIndex = indices[1];
			if (clusterIndex != -1) {
				object[] cluster = (object[])m_currentPage.elementAt(clusterIndex);
				string categoryString = (string)cluster[0];
				int viewType = m_manager.getCategoryViewType(categoryString);
				object[] items = (object[])cluster[5];
				long itemCount = 0L;
				// A chosen item sets the position. With no chosen item, a grid view starts at 0
				// and other views use the item count.
				if (itemIndex != -1) {
					itemCount = itemIndex;
				} else if (viewType == SearchManager2.TYPE_GRID) {
					itemCount = 0L;
				} else {
					itemCount = (items == null ? 0 : items.Length);
				}

				int resultsPerPage = (viewType == SearchManager2.TYPE_LIST ? RESULTS_PER_PAGE : GRID_RESULTS_PER_PAGE);
				// Rounds down to a page boundary, then moves to the 1-based first item. With a
				// per-page count of 5 and an item index of 7: 7/5=1, 1*5=5, plus 1 gives 6.
				long pageEnd = itemCount / resultsPerPage * resultsPerPage;
				pageEnd += 1;

				// The pushed state data uses slot 0 for search params, slots 1 and 2 for cluster
				// slots 0 and 1, slot 7 for cluster slot 2 and slot 8 for the page start. The
				// remaining slots stay null.
				object[] arrayPushStateData = new object[9];
				arrayPushStateData[0] = smCurrentSearchParams();
				arrayPushStateData[1] = cluster[0];
				arrayPushStateData[2] = cluster[1];
				arrayPushStateData[7] = cluster[2];
				arrayPushStateData[8] = new javaNet.lang.Long(pageEnd);

				object[] rs;
				rs = smCreateUSI(m_widgetID, STATE_VIEW_ALL_ITEMS_FROM_CLUSTER, 0);
				PanelController.smPushState(rs, -1, arrayPushStateData);
			}
		}

		/// <summary>
		/// Opens item details. Slot 7 defaults to -1 and slot 8 to the first item; slot 9 holds the
		/// item index.
		/// </summary>
		private void actionOpenItem(int[] indices) {
			int clusterIndex = indices[0];
			int itemIndex = indices[1];

			if (clusterIndex != -1) {
				object[] cluster = (object[])m_currentPage.elementAt(clusterIndex);

				object[] arrayPushStateData = new object[10];
				arrayPushStateData[0] = smCurrentSearchParams();
				arrayPushStateData[1] = cluster[0];
				arrayPushStateData[2] = cluster[1];
				arrayPushStateData[7] = new javaNet.lang.Long(-1);
				arrayPushStateData[8] = new javaNet.lang.Long(VIEW_ALL_START_INCREMENT);
				arrayPushStateData[9] = new javaNet.lang.Integer(itemIndex);

				// When the item is opened from a cluster list, slots 5 to 8 of that list's state
				// are copied over. This keeps the list's page start (slot 8) and cluster value
				// (slot 7) in the detail state.
				if (m_currentState == VIEW_ALL_ITEMS_FROM_CLUSTER) {
					object[] ss = (object[])PanelController.smGetStateData();
					arrayPushStateData[5] = ss[5];
					arrayPushStateData[6] = ss[6];
					arrayPushStateData[7] = ss[7];
					arrayPushStateData[8] = ss[8];
				}

				object[] rs = PanelController.smCreateUSI(m_widgetID, STATE_VIEW_DETAILS_FROM_CLUSTER, 0);
				PanelController.smPushState(rs, -1, arrayPushStateData);
			}
		}

		/// <summary>
		/// Skin updates are bracketed, and endUpdate runs in finally, so the update is closed even
		/// if building the popup throws. The refine flag selects both the popup variant and its
		/// action id.
		/// </summary>
		private void actionNewSearch(bool refine) {
			SkinManager.inst().startUpdate();
			try {
				Layout popup = createLayoutContextualSearch(m_manager.getCurrentSearchTerm(), refine);
				popup.setActionId(refine ? SearchPanel2.ACTION_REFINE_SEARCH : SearchPanel2.ACTION_NEW_SEARCH);
				m_popup = new RallaLinWeakReference(popup);
				m_popup_handle = RallaLin.s_rallalin.pushComponent(popup);			
			} finally {
				SkinManager.inst().endUpdate();
			}
		}

		/// <summary>
		/// Passes slot 5 of the manager's locations to the Local panel, or null when there are no
		/// locations.
		/// </summary>
		private void actionChangeLocation() {
			object[] rs = null;
			object[] locations = m_manager.getLocations();
			if (locations != null) {
				rs = (object[])(locations[5]);
			}

			PanelController.smPushState(PanelController.smCreateUSI(_ID_SECTION_LOCAL, 19, 4), -1, rs);
		}

		/// <summary>
		/// Saves the answers of every submit-form sibling of the item into the current state data,
		/// so the form can be filled again later. It then opens the Local panel.
		/// </summary>
		private void actionChangeLocationForForm(Component item) {
			Layout layoutFilter = (Layout)item.getParent();
			Hashtable storedAnswers = new Hashtable(layoutFilter.size());
			string askAgainParam = null;
			int size = layoutFilter.size();
			// Children are walked from last to first. When two forms share a parameter name, the
			// answer from the earlier child is written last and so it wins.
			while (size-- > 0) {
				Component child = layoutFilter.elementAt(size);
				// A form's attribute holds its questions in slot 1. Each question is a pair of a
				// descriptor and the control that answers it; the descriptor gives the field type
				// in slot 3 and the parameter name in slot 4.
				if (child != null && child.getActionId() == ACTION_SUBMIT_FORM) {
					object[] data = (object[])child.getAttribute();
					Vector questions = (Vector)data[1];
					javaNet.util.Enumeration enumQuestions = questions.elements();
					while (enumQuestions.hasMoreElements()) {
						object[] question = (object[])enumQuestions.nextElement();
						object[] desc = (object[])question[0];
						Component questionComponent = (Component)question[1];
						int formItemDisplayType = ((javaNet.lang.Integer)desc[3]).intValue();
						string paramName = (string)desc[4];
						object value = null;
						// Records which parameter the pressed control belongs to, so that field
						// can be asked again.
						if (questionComponent == item) {
							askAgainParam = paramName;
						}
						if (formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_TEXT_EDIT
							|| formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_TEXT_EDIT_WITH_DEFAULT) {
							value = questionComponent.getText();
						} else if (formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_CHECK_CHECKBOX
							|| formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_CHECK_RADIOTUNEDOWN) {
							value = ((ButtonControl)questionComponent).getCheck() ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
						} else if (formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_REGULAR_DROPDOWN) {
							Component subitem = ((DropDownControl2)questionComponent).getCurrentSelectedItem();
							if (subitem != null) {
								value = (string)subitem.getAttribute();
							}
						} else if (formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE
							|| formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE_2
							|| formItemDisplayType == FORM_ITEM_DISPLAY_TYPE_HIDDEN_VALUE_3) {
							value = questionComponent.m_UserData;
						}
						// Unanswered fields, such as a dropdown with no selection or an unknown
						// type, are left out.
						if (value != null) {
							storedAnswers.put(paramName, value);
						}
					}
				}
			}

			// When there are no answers, the state data is left unchanged.
			if (!storedAnswers.isEmpty()) {
				object[] todpanelNewData = (object[])PanelController.smGetStateData();
				todpanelNewData[3] = storedAnswers;
				todpanelNewData[4] = askAgainParam;
			}

			// Slot 2 holds the widget descriptor and slot 3 the is-Yahoo flag. These attributes
			// are passed only in the non-Yahoo branch.
			object[] todp_launchAttr = new object[4];
			todp_launchAttr[3] = m_widgetIsYahoo ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
			todp_launchAttr[2] = WidgetManager.getInstance().getWidgetDescriptor(smCurrentWidgetID());
			if (m_widgetIsYahoo) {
				PanelController.smPushState(PanelController.smCreateUSI(_ID_SECTION_LOCAL, 19, 4), -1);
			} else {
				PanelController.smPushState(PanelController.smCreateUSI(_ID_SECTION_LOCAL, 19, 10), -1, todp_launchAttr);
			}
		}

		/// <summary>
		/// Searches again with the given location. The search term is taken from the reference when
		/// it has one, and the manager's current term is used otherwise.
		/// </summary>
		private void actionChooseLocation(object[] location, Vector reference) {
			string searchTerm = m_manager.getCurrentSearchTerm();
			if (reference != null) {
				string term = SearchManager2.getValueForKey(SearchManager2.KEY_SEARCH_TERM, reference);
				if (term != null) searchTerm = term;
			}

			// Slot 0 gets the term, slot 3 the location and slot 4 TRUE.
			object[] rs = m_manager.getCurrentSearchParameters(false);
			rs[3] = location;
			rs[4] = javaNet.lang.Boolean.TRUE;
			rs[0] = searchTerm;
			actionStartSearch(rs, false);
		}

		/// <summary>
		/// Pushes the safe search state with the center-menu-only stack hint and no data.
		/// </summary>
		private void actionOpenSafeSearch() {
			object[] rs = smCreateUSI(m_widgetID, STATE_ME_SAFE_SEARCH, 0);
			smPushState(rs, -1, null, (int)ViewManager.StackHint.CENTER_MENU_ONLY);
		}

		private void actionNoSearchTerm() {
			object[] rs = smCreateUSI(m_widgetID, STATE_NO_SEARCH_TERM_FOUND, 0);
			smPushState(rs, -1, null);
		}

		/// <summary>
		/// Builds a reference list of key/value pairs, the same shape as the RSS feed action reads.
		/// Nothing opens when the manager has no top-searches feed url.
		/// </summary>
		private void actionOpenTopSearches() {
			string topSearchFeedUrl = m_manager.getFeedURLTopSearches();
			if (topSearchFeedUrl != null && topSearchFeedUrl.Length != 0) {
				Vector reference = new Vector(2, 1);
				reference.addElement(new string[] {"feed_url", topSearchFeedUrl});
				reference.addElement(new string[] {"feed_title", Str.t[802]});
				actionOpenLinkRSSFeed(reference);
			}
		}

		/// <summary>
		/// Signed-out users are sent to sign-in. Signed-in users get a search with an empty term
		/// and "calendar" in slot 1; the remaining six slots stay null.
		/// </summary>
		private void actionOpenCalendar() {
			if (RallaLin.loggedIn()) {
				object[] data = new object[] { /* 0*/ "", "calendar", /* 2*/ null, /* 3*/ null, /* 4*/ null,
											   /* 5*/ null, /* 6*/ null, /* 7*/ null };
				actionStartSearch(data, true);
			} else {
				this.actionSignIn();
			}
		}

		/// <summary>
		/// Gets the share params from the current view. The overview and cluster views build them
		/// through the manager, and the detail views take them from the item's attribute.
		/// </summary>
		private void actionShareThisPage(Component item) {

			object[] todpanelNewData = (object[])PanelController.smGetStateData();

			Object shareParams = null;
			if (m_currentState == VIEW_OVERVIEW) {
				shareParams = m_manager.buildShareParamsForOverview();
			} else if (m_currentState == VIEW_ALL_ITEMS_FROM_CLUSTER) {
				// Slot 8 of the cluster list's state is its page start, as actionOpenCluster
				// stores it.
				shareParams = m_manager.buildShareParamsForCluster(smCurrentCategory(), smCurrentSubCategory(), ((javaNet.lang.Long)(todpanelNewData[8])).longValue());
			} else if (m_currentState == VIEW_DETAILS_FROM_ALL_ITEMS) {
				shareParams = item.getAttribute();
			} else if (m_currentState == VIEW_CLUSTER_DETAILS_FROM_OVERVIEW) {
				shareParams = item.getAttribute();
			} else if (m_currentState == VIEW_DETAILS_FROM_CLUSTER) {
				shareParams = item.getAttribute();
			}

			// The share page opens only when the params are a Vector. In any other state they stay
			// null, and nothing happens.
			if (shareParams is Vector) {
				object[] todp_launchAttr = new object[5];
				todp_launchAttr[0] = "onesearch";
				todp_launchAttr[1] = shareParams;
				PanelController.smPushState(PanelController.smCreateUSI(_ID_SECTION_YAHOO, STATE_BUILD_SHARE_PAGE, 0), -1, todp_launchAttr, (int)ViewManager.StackHint.CENTER_MENU_ONLY);
			}
		}

		/// <summary>
		/// Switches an item to one of its alternates. The selected link url carries the alternate's
		/// index as text.
		/// </summary>
		private void actionSelectAlternate(Component item) {
			if (item is FTIControl) {
				FTIControl cItem = (FTIControl)item;
				string itemString = cItem.getSelectedLinkURL();

				// Text that is not a number leaves the index at -1, and the check below then
				// ignores it.
				int alternateIndex = -1;
				try {
					alternateIndex = javaNet.lang.Integer.parseInt(itemString);
				} catch (FormatException) {
				}

				object[] cData = (object[])cItem.getAttribute();
				Vector fallbackParams = (Vector)cData[9];
				// Slot 9 of the item's data lists the alternates, and slot 10 records the chosen
				// one. For example, "2" with three alternates stores 2, while "3" is out of range
				// and changes nothing.
				if (fallbackParams != null && alternateIndex > -1 && alternateIndex < fallbackParams.size()) {
					cData[10] = new javaNet.lang.Integer(alternateIndex);
					RallaLin.s_rallalin.updateContent();
				}
			}
		}

		/// <summary>
		/// Runs an alternate search with the item's attribute as the new term. A null item does
		/// nothing.
		/// </summary>
		private void actionTryAlso(Component item) {
			if (item != null) {
				try {
					// The popup references are cleared in finally, so the old handle is dropped
					// even when the pop throws.
					RallaLin.s_rallalin.popComponent(m_popup_handle);
				} finally {
					m_popup = null;
					m_popup_handle = 0;
				}
				object[] data = m_manager.getCurrentSearchParameters(true);
				data[0] = item.getAttribute();
				// reset search parameters we don't want to keep.
				data[2] = null;
				data[5] = null;
				// only keep refine search on alternates.
				if (!m_manager.contextSupportsRefineSearch()) {
					data[1] = null;
				}

				actionStartSearch(data, true);
			}
		}

		/// <summary>
		/// Drops the current page and its cached copy, then rebuilds the content, which fetches the
		/// page again.
		/// </summary>
		private void actionRefresh() {
			object[] data = (object[])PanelController.smGetStateData();

			Vector items = null;
			Vector alternates = null;
			// The page's items come from slot 5 in states 9 and 4. Alternates come from slot 9
			// only in state 4, and in other states both stay null.
			if (m_currentState == 9) {
				items = (Vector)(data[5]);
			} else if (m_currentState == 4) {
				items = (Vector)(data[5]);
				alternates = (Vector)(data[9]);

			}

			DataTracking.newFunction(11, 4, null);
			m_manager.removeCurrentPage();
			SearchManager2.removeCachedPage(smCurrentCategory(), smCurrentSubCategory(), items, alternates);

			RallaLin.s_rallalin.updateContent();
		}

		/// <summary>
		/// Builds the search settings screen. The general-settings variant adds a title and omits
		/// the spacers. Safe search and clear-history entries appear only for this panel's own
		/// widget id.
		/// </summary>
		private Layout createLayoutSearchCustomization(bool isGeneralSettingsScreen) {
			// Stays -1 unless a title is shown; the section header under the title then gets the
			// header background.
			int firstChildBackgroundColor = -1;
			Layout l = new Layout();
			l.setLayoutListener(this);
			l.setCommandListener(this);
			l.setCommands(id2cmd(new int[]{CID_BACK}));
			// The title text sits between style markers. It uses a string-table title for this
			// widget and a plain "Settings" for any other.
			if (isGeneralSettingsScreen) {
				javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer("{S:1}");
				if (Util.isEqual(m_widgetID, WIDGET_ID)) {
					sb.append(Str.t[1272]);
				} else {
					sb.append("Settings");
				}
				sb.append("{S0}");

				FTIControl screenTitle = new FTIControl(sb.ToString(), null, 1, SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top), FTIControl.DEFAULT_FTI_FLAGS | FTIControl.DFTI_SKIP_HEADER);
				screenTitle.setHorizontalAlignment(3);
				l.addChild(screenTitle);

				firstChildBackgroundColor = ResolutionSkinData.panel_all_header_background_color;
			}

			if (Util.isEqual(m_widgetID, WIDGET_ID)) {
				FTIControl safeSearchSection = new FTIControl(Str.t[273], null, -1, firstChildBackgroundColor, STATEFLAG_HIDE_ONESEARCH);
				l.addChild(safeSearchSection);
			}

			if (!isGeneralSettingsScreen) {
				l.addChild(new SpacerControl());
			}

			if (Util.isEqual(m_widgetID, WIDGET_ID)) {
				// The safe search entry is hidden when the setting is disabled. Its label fills
				// the status format string with the current on or off text.
				if (!SearchManager2.safeSearchSettingDisabled()) {
					string statusString = (SearchManager2.getSafeSearchSetting() ? Str.t[694] : Str.t[693]);
					statusString = Util.buildString(Str.t[535], new object[]{statusString});
					FTIControl safeSearch = new FTIControl(statusString, null, 0, -1, STATEFLAG_INACTIVE);
					safeSearch.setActionId(EXT_ACTION_SAFE_SEARCH);
					safeSearch.setCommands(id2cmd(new int[]{CID_OKSELECT, CID_BACK}));
					l.addChild(safeSearch);
					l.addChild(new SpacerControl());
				}

				FTIControl clearRecentHistory = new FTIControl(Str.t[533], null, 0, -1, STATEFLAG_INACTIVE);
				clearRecentHistory.setActionId(EXT_ACTION_CLEAR_RECENT);
				clearRecentHistory.setCommands(id2cmd(new int[]{CID_OKSELECT, CID_BACK}));
				l.addChild(clearRecentHistory);
			}

			if (!isGeneralSettingsScreen) {
				l.addChild(new SpacerControl());
			}

			return l;
		}

		/// <summary>
		/// Builds the safe search choice as two checkboxes that mirror the current setting, so
		/// exactly one of them starts checked.
		/// </summary>
		private Layout createLayoutSearchSafeSearch() {
			Layout l = new Layout();
			l.setLayoutListener(this);
			l.setCommandListener(this);
			l.setCommands(id2cmd(new int[]{26, 13}));
			bool sSStatus = SearchManager2.getSafeSearchSetting();

			FTIControl title = new FTIControl(Str.t[536], null, 0, -1, 0);
			l.addChild(title);

			ButtonControl enable = new ButtonControl(Str.t[25], ButtonControl.CHECKBOX);
			enable.setCheck(sSStatus);
			enable.setActionId(EXT_ACTION_SAFE_SEARCH_ON);
			enable.setCommands(id2cmd(new int[]{26, CID_OKSELECT, 13}));
			l.addChild(enable);

			ButtonControl disable = new ButtonControl(Str.t[537], ButtonControl.CHECKBOX);
			disable.setCheck(!sSStatus);
			disable.setActionId(EXT_ACTION_SAFE_SEARCH_OFF);
			disable.setCommands(id2cmd(new int[]{26, CID_OKSELECT, 13}));
			l.addChild(disable);

			return l;
		}

		/// <summary>
		/// Builds the front page of the panel: a search box with its label, then the landing-page
		/// content or an update entry.
		/// </summary>
		private Layout createLayoutWidgetCenter() {
			Layout l = new Layout();
			l.ignoreSpacingOnFirstItem(true);
			FTIControl l_siBoxLabel;
			l_siBoxLabel= new FTIControl(Str.t[1216], null, 5, ResolutionSkinData.panel_SearchLabel_BoxBG_color, FTIControl.DEFAULT_FTI_FLAGS | FTIControl.DFTI_SKIP_HEADER);
			l_siBoxLabel.setVerticalAlignment(3);


			// Copies the text of the previous search box, so typed text survives a rebuild. The
			// new box then replaces the weak reference.
			string defaultSearchValue = "";
			DropDownControl2 currentDEC = m_dropEdit.@get() as DropDownControl2;
			if (currentDEC != null) {
				defaultSearchValue = currentDEC.getText();
			}

			DropDownControl2 newDEC = new DropDownControl2(defaultSearchValue, DropDownControl2.DIC_SEARCH|DropDownControl2.DIC_OPEN_ON_EMPTY_INPUT, 2, l_siBoxLabel, LineEditControl.INPUT_STANDARD | 16 | 2048);

			Command[] cmds;
			// When the center soft key label is hidden, the options command carries this layout as
			// its owner.
			if (SkinMenuBar.isCSKLabelHidden()) {
				CommandEx cmd = (CommandEx)(id2cmdEx(CID_OPTIONS,0));
				cmd.m_owner_layout = l;
				cmds = new Command[]{cmd};
			} else {
				cmds = id2cmd(new int[]{CID_OPTIONS});
			}
			cmds = addCmdToArr(cmds, id2cmd(CID_BACK));
			cmds = addCmdToArr(cmds, id2cmdEx(CID_VOICE_RECOGNITION, 80));

			// BlackBerry-style menus get no extra command. Otherwise, the command's arguments
			// depend on whether native input is used.
			if (!PhoneConstants.BBMenuStyle) {
				if (!Fonts.useNativeInput()) {
					cmds = addCmdToArr(cmds, new CommandEx(Str.t[13], 4, 2, 0));
				} else {
					cmds = addCmdToArr(cmds, new CommandEx(Str.t[13], 1, 2, -1));
				}
			}

			newDEC.setCommandHandling(cmds, this);
			l.addChild(newDEC);
			m_dropEdit = new RallaLinWeakReference(newDEC);

			// Collects commands from the rendered landing page. The panel's fixed commands are
			// added after them, and the result becomes the layout's command set.
			Vector eventStorage = new Vector(10, 5);
			Ticket t = Ticket.getUserTicket(m_currentState, this);
			// The fetch must sit between startPage and endPage. endPage returns the ticket that
			// tells whether network work is still pending.
			AbstractManager.startPage(m_manager);
			Vector landingPageContent = m_manager.getFrontpage(t);
			// No content and a pending network fetch give an update entry. No content without a
			// fetch adds nothing.
			if (landingPageContent == null) {
				if ((t.flags & Ticket.NETWORK) != 0) {
					FTIControl fc = FTIControl.getUpdateControl(Str.t[SOLO_PANEL_REFRESH_QUESTION]);
					fc.setActionId(ACTION_UPDATE);
					l.addChild(fc);
				}
			} else {
				// The ad item goes in first, and the child added after it is flagged not to take
				// focus.
				l.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
				l.m_nextChildReceivesFocus = false;
				renderLandingPage(l, landingPageContent, eventStorage, null, null, null);
				m_currentTrackingData = createTrackingData(null, null, null, null, m_widgetSpaceID);
			}

			l.setLayoutListener(this);
			l.setCommandListener(this);
			eventStorage.addElement(id2cmd(CID_HELP));
			eventStorage.addElement(id2cmdEx(CID_VOICE_RECOGNITION, 80));
			eventStorage.addElement(id2cmd(CID_BACK));
			eventStorage.addElement(s_cmdGoToTopOfPage);
			eventStorage.addElement(s_cmdGoToEndOfPage);
			cmds = new Command[eventStorage.size()];
			eventStorage.CopyTo(cmds);

			// A pending network ticket gets this panel as its listener and is kept weakly in
			// m_currentJob.
			t = AbstractManager.endPage();
			if (t != null && (t.flags & Ticket.NETWORK) != 0) {
				t.setTicketListener(this);
				m_currentJob = new RallaLinWeakReference(t);
			}
			// While the page is empty and still loading, the loading animation replaces the
			// layout, and the state is not persisted.
			if (isEmptyLandingPageAndLoading(l)) {
				l = showLoadingAnimation(false, false);
			} else {
				setStateFlagsForOneSearchMenuItem(false, false);
				l.setCommands(cmds);
				persistState();
			}
			return l;
		}

		/// <summary>
		/// Builds the front page from the search params in slot 5 of the state data. It follows the
		/// same fetch, ticket and loading pattern as createLayoutWidgetCenter.
		/// </summary>
		private Layout createLayoutWidgetCenterYMDL() {
			object[] todpanelNewData = (object[])smGetStateData();
			Vector searchParams = (Vector)todpanelNewData[5];

			Layout l = new Layout();
			Vector eventStorage = new Vector();
			Ticket t = Ticket.getUserTicket(m_currentState, this);
			AbstractManager.startPage(m_manager);
			Vector landingPageContent = m_manager.getContent(t, "", "", searchParams, null, true, true);

			// Without content the page has only the help and back commands, plus an update entry
			// when a fetch is pending.
			if (landingPageContent == null) {

				if ((t.flags & Ticket.NETWORK) != 0) {
					FTIControl fc = FTIControl.getUpdateControl(Str.t[SOLO_PANEL_REFRESH_QUESTION]);
					fc.setActionId(ACTION_UPDATE);
					l.addChild(fc);
				}
				l.setCommands(id2cmd(new int[]{CID_HELP, CID_BACK}));
			} else {
				renderLandingPage(l, landingPageContent, eventStorage, null, null, null);
				renderLandingPageCommands(l, eventStorage);
				m_currentTrackingData = createTrackingData(null, null, null, null, m_widgetSpaceID);
			}
			l.setLayoutListener(this);
			l.setCommandListener(this);

			t = AbstractManager.endPage();
			if (t != null && (t.flags & Ticket.NETWORK) != 0) {
				t.setTicketListener(this);
				m_currentJob = new RallaLinWeakReference(t);
			}
			if (isEmptyLandingPageAndLoading(l)) {
				l = showLoadingAnimation(false, false);
			} else {
				persistState();
			}
			return l;
		}

		/// <summary>
		/// Builds a menu of content options from the link's url params in slot 6: an optional
		/// x_header title and x_count numbered entries.
		/// </summary>
		private Layout createLayoutSetContentOptions(object[] link) {
			Layout l = new Layout();
			l.enableScrolling(false);
			l.setStyle(Layout.STYLE_CONTROLCENTER);
			initializeIcons();

			Vector urlParams = (Vector)link[6];
			string menuTitle = SearchManager2.getValueForKey("x_header", urlParams);
			if (menuTitle != null) {
				l.addChild(new FTIControl(menuTitle, null, 0, -1, 0));
			}
			string lastInd = SearchManager2.getValueForKey("x_count", urlParams);
			int lastInt = javaNet.lang.Integer.parseInt(lastInd);

			// Entries are numbered from 1. With an x_count of "2", the keys read are x_label_1,
			// x_key_1, x_label_2 and x_key_2; a missing label skips that entry.
			for (int ind = 1; ind <= lastInt; ind++) {
				object[] index = new object[1];
				index[0] = javaNet.lang.Integer.ToString(ind);

				string labelKey  = Util.buildString("x_label_%1", index);
				string valueKey  = Util.buildString("x_key_%1", index);

				string labelValue = SearchManager2.getValueForKey(labelKey, urlParams);

				if (labelValue != null) {
					string valueValue = SearchManager2.getValueForKey(valueKey, urlParams);
					FTIControl item = new FTIControl(labelValue, null, 0, -1, STATEFLAG_INACTIVE);
					// Each entry carries the link, its value and its label, and the layout keeps
					// the link as its own attribute.
					item.setAttribute(new object[] { link, valueValue, labelValue });
					item.setActionId(ACTION_SET_CONTENT_OPTIONS);
					l.addChild(item);
				}
			}

			l.setCommands(id2cmd(new int[]{CID_OKSELECT, CID_BACK}));

			l.setCommandListener(this);
			l.setLayoutListener(this);

			l.setAttribute(link);
			return l;
		}

		/// <summary>
		/// Builds the add-to-watchlist menu. Each option gives a parameter value in slot 0, a label
		/// in slot 1 and an optional icon item in slot 2.
		/// </summary>
		private Layout createLayoutAddWatchlist(Vector params_Renamed, Vector options) {
			Layout l = new Layout();
			l.enableScrolling(false);
			l.setStyle(Layout.STYLE_CONTROLCENTER);
			initializeIcons();

			l.addChild(new FTIControl(Str.t[ADDWATCH_TITLE], null, 0, -1, 0));
			javaNet.util.Enumeration enumOptions = options.elements();

			//iterate through items
			while (enumOptions.hasMoreElements()) {
				object[] option = (object[])enumOptions.nextElement();
				string labelValue = (string)option[1];
				string paramValue = (string)option[0];
				AbstractManager.ImageItem1 indicatorItem = (AbstractManager.ImageItem1)(option[2]);
				ImageHolder img = null;
				javaNet.lang.StringBuffer l_sb = new javaNet.lang.StringBuffer();
				// The icon marker goes before the label only when an image holder was obtained.
				// The image array is passed either way, and it holds null when there is no icon.
				if (indicatorItem != null) {
					img = IconManager.getImageHolder(indicatorItem.url, indicatorItem.sig, null, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML, false, true);
					if (img != null) {
						l_sb.append("\u001Bi:0\u001B");
					}
				}
				l_sb.append(labelValue);
				// The entry's attribute holds the params, the option's value and its label, for
				// the add-to-watchlist action.
				FTIControl item = new FTIControl(l_sb.ToString(), new ImageHolder[] { img }, 0, -1, STATEFLAG_INACTIVE);
				item.setVerticalAlignment(3);
				item.setAttribute(new object[] { params_Renamed, paramValue, labelValue });
				item.setActionId(ACTION_ADD_TO_WATCHLIST);
				l.addChild(item);
			}

			l.setCommands(id2cmd(new int[]{CID_OKSELECT, CID_BACK}));

			l.setCommandListener(this);
			l.setLayoutListener(this);

			return l;
		}
	}
}
