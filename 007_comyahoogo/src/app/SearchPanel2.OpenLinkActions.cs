/*
 * Routes taps on server-described links in the search panel to the right screen, popup or network
 * job. actionOpenLink reads the link array: slot 3 holds the integer link type, slot 6 the
 * key/value parameter Vector, slot 8 a tracking string and slot 12 an https flag. It logs a
 * tracking event and then either calls a helper or pushes a named widget state through
 * smPushState. Helpers read values by key with SearchManager2.getValueForKey and build positional
 * Object[] payloads whose slot order the target state reads. Popups are pushed with pushComponent
 * and stored in m_popup/m_popup_handle, and each new popup overwrites the previous reference.
 */
using System;

using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

using javaNet.io;
using javaNet.lang;
using javaNet.util;

using javax.microedition.lcdui;
using Command = javax.microedition.lcdui.Command;

namespace com.yahoo.go.app
{
	/// <summary> The panel controller for the front page</summary>
	public partial class SearchPanel2 : PanelController, com.yahoo.go.skinui.IKeyListener, ITicketListener, com.yahoo.go.skinui.ILineEditControlObserver
	{
		/// <summary>
		/// data[0] is the "next" link array, whose slots 5, 4 and 3 hold the previous, first and
		/// last links. data[1] is a parameter Vector that is attached unchanged to every row. Rows
		/// are added in the order previous, last, first, under a title and a 2 px spacer.
		/// </summary>
		private void  actionPaginate(System.Object[] data)
		{
			System.Object[] link_next = (System.Object[]) (data[0]);
			Vector params_Renamed = (Vector) (data[1]);
			System.Object link_prev = link_next[5];
			System.Object link_first = link_next[4];
			System.Object link_last = link_next[3];
			
			Layout popup = new Layout();
			popup.setCommands(PanelController.id2cmd(new int[]{13}));
			popup.setLayoutListener(this);
			popup.setCommandListener(this);
			popup.setMargin(0);
			popup.setSpacing(ResolutionSkinData.MENU_ITEM_SPACING);
			popup.setActionId(ACTION_OPEN_LINK_MULTIPLE);
			
			FTIControl title = new FTIControl(Str.t[1442], null, 5, - 1, 520);
			popup.addChild(title);
			popup.addChild(new SpacerControl(2, - 1)); // --- 2 px spacer
			
			// The type test skips a slot that is null or not an array, so a missing neighbour link
			// adds no row.
			if (link_prev is System.Object[])
			{
				System.Object[] data1 = (System.Object[]) link_prev;
				// The label comes from the "label" key of the neighbour link's own parameters in
				// its slot 6, not from the shared data[1] Vector.
				System.String label_Renamed = SearchManager2.getValueForKey("label", (Vector)data1[6]);
				FTIControl ftic = buildComponentFromBlocksOrLabel(label_Renamed, false, true);
				// buildComponentFromBlocksOrLabel may return null, and then the row is silently
				// left out.
				if (ftic != null)
				{
					ftic.setActionId(4);
					// The attribute pairs the chosen link with the shared parameters, so the
					// layout listener receives both when action id 4 fires.
					ftic.setAttribute(new System.Object[]{data1, params_Renamed});
					popup.addChild(ftic); 
				}
			}
			
			if (link_last is System.Object[])
			{
				System.Object[] data2 = (System.Object[]) link_last;
				System.String label_Renamed = SearchManager2.getValueForKey("label", (Vector)data2[6]);
				FTIControl ftic = buildComponentFromBlocksOrLabel(label_Renamed, false, true);
				if (ftic != null)
				{
					ftic.setActionId(4);
					ftic.setAttribute(new System.Object[]{data2, params_Renamed});
					popup.addChild(ftic); 
				}
			}
			
			if (link_first is System.Object[])
			{
				System.Object[] data3 = (System.Object[]) link_first;
				System.String label_Renamed = SearchManager2.getValueForKey("label", (Vector)data3[6]);
				FTIControl ftic = buildComponentFromBlocksOrLabel(label_Renamed, false, true);
				if (ftic != null)
				{
					ftic.setActionId(4);
					ftic.setAttribute(new System.Object[]{data3, params_Renamed});
					popup.addChild(ftic); 
				}
			}
			
			// The weak reference and handle replace any earlier popup reference held by this
			// panel.
			m_popup = new RallaLinWeakReference(popup);
			m_popup_handle = RallaLin.s_rallalin.pushComponent(popup, 1);
		}
		
		/// <summary>
		/// itemReference is the parameter Vector of the enclosing item. Only the location cases
		/// 2070 and 2069 read it, as a fallback position. A link type that matches no case still
		/// gets tracked and may be added to the recent list, but otherwise does nothing.
		/// </summary>
		private void  actionOpenLink(System.Object[] data, Vector itemReference)
		{
			int linkType = ((javaNet.lang.Integer) data[3]).intValue();
			Vector params_Renamed = (Vector) (data[6]);
			
			// Tracking runs before the switch, so it is logged for every link type, including ones
			// the switch ignores.
			string[] misc_data = createTrackingData(null, null, null, (System.String)data[8], m_widgetSpaceID);
			DataTracking.newFunction(11, 1, misc_data);
			
			// The current page goes into the recent list before navigating away. Type 2076 is
			// excluded, and a null m_pageId skips the step.
			if (m_pageId != null && linkType != 2076)
			{
				addPageToRecentList(false, null);
			}
			
			switch (linkType)
			{
				
				case 2072:
					// The "render" and "x_format" values become flags through case-sensitive
					// Equals. For example, "Inline" gives false and "inline" gives true.
					System.String url = SearchManager2.getValueForKey("link_url", params_Renamed);
					System.String signature = SearchManager2.getValueForKey("signature", params_Renamed);
					System.String render = SearchManager2.getValueForKey("render", params_Renamed);
					System.String x_format = SearchManager2.getValueForKey("x_format", params_Renamed);
					
					System.String uc_tos = SearchManager2.getValueForKey("tos", params_Renamed);
					
					// Whenever a "tos" key is present, even with an empty value, link_url is
					// ignored and the browser loads a fixed internal address instead.
					if (uc_tos == null)
						this.actionOpenURL(url, signature, "inline".Equals(render), "wap".Equals(x_format));
					else
					{
						// initBrowser is called first so that m_browserPanel exists before
						// loadComponent uses it.
						this.initBrowser();
						this.m_browserPanel.loadComponent(YahooPanel.addFTUTOSParams("rallalin://YUser/YTOSPP/Main"), false, false, null, true);
					}
					
					break;
				
				
				case 2068:
					
					this.actionOpenLinkPhone(params_Renamed);
					
					break;
				
				
				case 2071:
					
					actionOpenSearchFromReference(params_Renamed);
					break;
				
				
				case 2070:
					
					// Local features are gated by LocalManager. When they are off, the user is
					// sent to the "rallalin-yahoo" state 30 error screen.
					if (com.yahoo.go.app.LocalManager.isEnabled())
					{
						actionOpenLinkDD(params_Renamed, itemReference);
					}
					else
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 30, 0), - 1);  // error
					}
					
					break;
				
				
				case 2069:
					if (com.yahoo.go.app.LocalManager.isEnabled())
					{
						// Same LocalManager gate as case 2070, but the location is plotted.
						// useAsCenter is false, so the position lands in slot 4 of the plot
						// payload.
						actionOpenLinkPlot(params_Renamed, itemReference, false);
					}
					else
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 30, 0), - 1);  // error
					}
					
					break;
				
				
				case 2080:
					// The whole link array is passed because the set-content path reads its target
					// from slot 4 as well as its parameters from slot 6.
					actionOpenLinkSetContent(data);
					break;
				
				
				case 2076:
					// Have to search this when using connector
					actionOpenLinkGetContent(data, false);
					break;
				
				
				case 2134:
					// Just search for params given in server response
					actionOpenLinkGetContent(data, true);
					break;
				
				//
				// RSS related command
				
				
				case 2083:
					actionOpenLinkRSSItem(params_Renamed);
					break;
				
				
				case 2084:
					actionOpenLinkRSSFeed(params_Renamed);
					break;
				
				
				case 2085:
					actionOpenLinkWatchlist(params_Renamed);
					break;
				
				
				//
				// PIM related commands
				
				case 2090:
					
					actionOpenLinkSendMail(params_Renamed);
					break;
				
				
				case 2089:
					
					actionOpenLinkViewMail(params_Renamed);
					break;
				
				
				case 2095:
					actionOpenLinkVideo(params_Renamed);
					break;
				
				
				case 2105:
					actionOpenLinkCaptureUserText(params_Renamed);
					break;
				
				
				case 2099:
					actionOpenLinkFlickrStream(params_Renamed);
					break;
				
				case 2113:
					
					actionOpenAddressBook();
					break;
				
				case 2118:
					
					if (com.yahoo.go.app.LocalManager.isEnabled())
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 0, 0), - 1);
					else
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 30, 0), - 1); // error
					break;
				
				case 2119:
					
					// The mail state is pushed only when logged in. Otherwise the sign-in state is
					// pushed instead.
					if (RallaLin.loggedIn())
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-mail", 0, 0), - 1);
					}
					else
					{
						actionSignIn();
					}
					break;
				
				
				//
				// Weather
				
				case 2136:
					
					System.String x_location = SearchManager2.getValueForKey("location", params_Renamed);
					// A missing or empty location makes this case do nothing. Otherwise the
					// location string itself becomes the state data for sub-state 80.
					if (!Util.isEmpty(x_location))
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-weather", 80, 0), - 1, x_location);
					}
					break;
				
				
				case 2125:
					
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-weather", 0, 0), - 1);
					break;
				
				
				//
				// Flickr
				
				case 2117:
					
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 0, 0), - 1);
					break;
				
				
				case 2128:
					
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 101, 0), - 1, null);
					break;
				
				
				case 2129:
					
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 102, 0), - 1, null);
					break;
				
				
				case 2139:
					actionOpenLinkFlickrPhoto(params_Renamed);
					break;
				
				
				case 2114:
					
					actionOpenCalendar();
					break;
				
				
				case 2115:
					
					if (com.yahoo.go.app.LocalManager.isEnabled())
					{
						// When local features are enabled, the pushed local state depends on
						// login: 7 when logged in, 8 when not.
						if (YahooManager.isLoggedIn())
							PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 7, 0), - 1);
						else
							PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 8, 0), - 1);
					}
					else
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 30, 0), - 1); // error
					break;
				
				case 2120:
					
					if (com.yahoo.go.app.LocalManager.isEnabled())
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 3, 0), - 1);
					else
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 30, 0), - 1); // error
					break;
				
				
				// user channels
				case 2116:
				// Six channel link types share one call and pass the link type itself, so
				// NewsManager2 picks the view from that number.
				case 2122:
				case 2123:
				case 2124:
				case 2126:
				case 2127:
					NewsManager2.openNewsView(linkType);
					break;
				
				// react on search
				case 2132:
					// The payload has the usual current search context in slots 0 to 2 and the
					// link parameters in slot 5. It is pushed as state 9 of this panel's widget.
					System.Object[] newData = new System.Object[]{
						smCurrentSearchParams(), smCurrentCategory(),
						smCurrentSubCategory(), null, null, params_Renamed};
					PanelController.smPushState(PanelController.smCreateUSI(m_widgetID, 9, 0), - 1, newData);
					break;
				
				
				// Image gallery
				case 2137:
					
					actionOpenGallery();
					break;
				
				
				case 2141:
					
					actionOpenLinkWidgetSubscribe(params_Renamed);
					break;
				
				
				case 2142:
					
					actionOpenLinkWidgetUnsubscribe(params_Renamed);
					break;
				
				
				// open home panel
				case 2146:
					
					actionViewHome(params_Renamed);
					break;
				
				
				// open sign in panel
				case 2147:
					
					actionSignIn();
					break;
				
				
				// open anchor
				case 2143:
					actionOpenLinkAnchor(params_Renamed);
					break;
				
				
				// open vc widget or snippet
				
				case 2148:
					
					// Util.isEqual against Boolean.TRUE turns slot 12 into a bool, so a null or
					// any non-TRUE value gives false.
					actionOpenLinkWidget(data, params_Renamed, null, com.yahoo.go.util.Util.isEqual(javaNet.lang.Boolean.TRUE, data[12]));
					break;
				
				case 2149:
					
					actionOpenLinkSnippet(data, params_Renamed, null, com.yahoo.go.util.Util.isEqual(javaNet.lang.Boolean.TRUE, data[12]));
					break;
				
				
				case 6:
					
					// Slot 11 is cast to Object[], so a value of another type throws
					// InvalidCastException here.
					actionOpenMap((System.Object[]) data[11]);
					break;
				}
		}


        /// <summary>
        /// The 15-slot payload carries only the owner id in slot 4 and the photo id in slot 11. All
        /// other slots are null, and the target state reads the slots by position.
        /// </summary>
        private void actionOpenLinkFlickrPhoto(Vector params_Renamed)
        {
            System.String pid = SearchManager2.getValueForKey("pid", params_Renamed);
            System.String oid = SearchManager2.getValueForKey("oid", params_Renamed);
            
            PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 95, 0), - 1, new System.Object[]{null, null, null, null, oid, null, null, null, null, null, null, pid, null, null, null});
        }
		
		
		/// <summary>
		/// Only the exact value "true" for "refresh" drops the cached front page.
		/// smFreeAllStates(0) then runs before the home widget state is pushed at sub-state 0.
		/// </summary>
		private void  actionViewHome(Vector params_Renamed)
		{
			System.String refresh = SearchManager2.getValueForKey("refresh", params_Renamed);
			if (Util.isEqual("true", refresh))
			{
				m_manager.removeCachedFrontpage();
			}
			
			smFreeAllStates(0);
			smPushState(smCreateUSI(SearchPanel2.WIDGET_ID, 0, 0), - 1);
		}
		
		
		/// <summary>
		/// An empty id skips the subscription check and opens directly. A known but unsubscribed
		/// widget gets a yes/no prompt instead, with no name (so the generic text is used) and
		/// popOnNo false.
		/// </summary>
		private void  actionOpenLinkWidget(System.Object[] link, Vector params_Renamed, Vector formValues, bool https)
		{
			System.String id = SearchManager2.getValueForKey("id", params_Renamed);
			
			// Check that if this is a known VC, user has subscribed to it
			if (Util.isEmpty(id) || WidgetManager.getInstance().isWidgetSubscribed(id))
			{
				actionOpenLinkWidgetOrSnippet(link, params_Renamed, formValues, https, false);
			}
			else
			{
				actionAskForWidgetSubscription(id, null, false);
			}
		}
		
		
		/// <summary>
		/// With no widget name, the fixed Str.t[389] text is used. Otherwise Str.t[388] is
		/// formatted with the name. The attribute order {name, id, popOnNo as a boxed Boolean} is
		/// what the ACTION_WIDGET_SUBSCRIBE handler receives.
		/// </summary>
		private void  actionAskForWidgetSubscription(System.String widgetID, System.String widgetName, bool popOnNo)
		{
			System.String text = null;
			if (Util.isEmpty(widgetName))
			{
				text = Str.t[389];
			}
			else
			{
				text = Util.buildString(Str.t[388], new System.Object[]{widgetName});
			}
			
			DialogBox db = new DialogBox(this, Str.t[1008], text, new Command[]{DialogBox.COMMAND_YES, DialogBox.COMMAND_NO}, 0);
			db.setActionId(ACTION_WIDGET_SUBSCRIBE);
			db.setAttribute(new System.Object[]{widgetName, widgetID, popOnNo?javaNet.lang.Boolean.TRUE:javaNet.lang.Boolean.FALSE});
			m_popup = new RallaLinWeakReference(db);
			m_popup_handle = RallaLin.s_rallalin.pushComponent(db, 1);
		}
		
		
		private void  actionOpenLinkSnippet(System.Object[] link, Vector params_Renamed, Vector formValues, bool https)
		{
			actionOpenLinkWidgetOrSnippet(link, params_Renamed, formValues, https, true);
		}
		
		
		/// <summary>
		/// The parameters are copied into a new Vector, with room for up to five more entries. The
		/// "id", "usecrosspoint" and "dgw_snippet" entries appended below therefore never alter the
		/// caller's Vector. The entry objects themselves are shared, not copied.
		/// </summary>
		private void  actionOpenLinkWidgetOrSnippet(System.Object[] link, Vector params_Renamed, Vector formValues, bool https, bool snippet)
		{
			// An empty parameter list opens nothing.
			if (Util.isEmpty(params_Renamed))
			{
				return ;
			}
			
			// URL's widget uses "as-is" to access store areas, not as fallback (like in original search query)
			Vector vcParams = new Vector(params_Renamed.size() + 5);
			Enumeration enum_Renamed = params_Renamed.elements();
			while (enum_Renamed.hasMoreElements())
			{
				System.Object entry = enum_Renamed.nextElement();
				vcParams.addElement((System.Object)entry);
			}
			
			System.String widgetID = SearchManager2.getValueForKey("id", vcParams);
			// A link without an "id" falls back to the current widget. If there is none, nothing
			// opens. Otherwise the id is appended as a two-element key/value String array, the
			// same shape as the other entries.
			if (widgetID == null)
			{
				widgetID = smCurrentWidgetID();
				if (widgetID == null)
				{
					return ;
				}
				vcParams.addElement((System.Object)(new System.String[]{"id", widgetID}));
			}
			
			vcParams.addElement((System.Object)(new System.String[]{"usecrosspoint", "true"}));
			if (snippet)
			{			
				vcParams.addElement((System.Object)(new System.String[]{"dgw_snippet", "true"}));
			}
			
			// The payload is 12 slots: search context in slots 0 to 2, parameters in 5, TRUE in 8,
			// form values in 9, the https flag (TRUE or null) in 10 and the widget id in 11.
			// actionOpenLinkGetContent builds the same layout, but there slot 8 may be the
			// front-page flag.
			System.Object[] data = new System.Object[]{
				smCurrentSearchParams(),
				smCurrentCategory(),
				smCurrentSubCategory(),
				null,
				null,
				vcParams,
				null,
				null,
				javaNet.lang.Boolean.TRUE,
				formValues,
				(https ? javaNet.lang.Boolean.TRUE : null),
				widgetID};
			
			// If this is "extra" widget, track it to widget chain
			if (!snippet && !Util.isEqual(widgetID, smCurrentWidgetID()))
			{
				newDataTrackingWidget(smCurrentWidgetID(), null);
			}
			
			// A "reset" target in link slot 4 increments the reset counter, frees all states and
			// pushes sub-state 2 of state 4. Any other value pushes sub-state 0 on top of the
			// current states.
			if (Util.isEqual(link[4], "reset"))
			{
				
				m_manager.increaseResetCounter();
				
				smFreeAllStates(0);
				smPushState(smCreateUSI(m_widgetID, 4, 2), - 1, data);
			}
			else
			{
				smPushState(smCreateUSI(m_widgetID, 4, 0), - 1, data);
			}
		}

        private void actionSignIn()
        {
            smPushState(PanelController.smCreateUSI("rallalin-yahoo", 207, 0), -1);
        }

        /// <summary>
        /// The "ref" token is looked up in m_currentAnchorElements. Both that map and the current
        /// navigation layout must be present, and a selectable anchor is selected directly.
        /// </summary>
        private void actionOpenLinkAnchor(Vector params_Renamed)
        {
            System.String token = SearchManager2.getValueForKey("ref", params_Renamed);
            if (token != null && m_currentAnchorElements != null)
            {
                Component comp = (Component)m_currentAnchorElements.get(token);
                Layout layout = (Layout)RallaLin.s_navContent.getContent();
                if (comp != null && layout != null)
                {
                    if (comp.isSelectable())
                    {
                        layout.selectItem(comp);
                    }
                    else
                    {
                        // move to next selectable element
                        int selIndex = -1;
                        // The anchor's index is found by scanning backwards from the end. If the
                        // component is not in the layout, selIndex stays -1.
                        int i = layout.size();
                        while (i-- > 0)
                        {
                            if (comp == layout.elementAt(i))
                            {
                                selIndex = i;
                                break;
                            }
                        }
                        int index = layout.getNextSelectableItem(selIndex);
                        // The next selectable item must come before selIndex + 3. For example,
                        // with the anchor at index 10, items 11 and 12 are accepted but 13 is not.
                        // With selIndex -1, only indexes 0 and 1 pass.
                        if (index > -1 && index < selIndex + 3)
                        {
                            // Don't jump more than 3 steps forwards to prevent wild jumps
                            layout.selectItem(index);
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// show_on_carousel is true unless the value is exactly "false". The ticket's userdata
		/// {name, null} is set before subscribeWidget issues the request, so it is already in place
		/// for the ticket listener.
		/// </summary>
		private void  actionOpenLinkWidgetSubscribe(Vector params_Renamed)
		{
			System.String id = SearchManager2.getValueForKey("widget_id", params_Renamed);
			System.String wname = SearchManager2.getValueForKey("widget_name", params_Renamed);
			System.String show_on_carousel = SearchManager2.getValueForKey("show_on_carousel", params_Renamed);
			
			Ticket t = Ticket.getUserTicket(SearchPanel2.TICKET_SUBSCRIBE_WIDGET, this);
			t.userdata = new System.Object[]{wname, null};
			YahooManager.getInstance(true).subscribeWidget(t, id, !Util.isEqual(show_on_carousel, "false"));
			
            // Ticket.NETWORK appears to mean the job is still pending, so a cancellable progress
            // dialog holding the ticket is shown.
            if ((t.flags & Ticket.NETWORK) == Ticket.NETWORK)
            {
                System.String message = Util.buildString(Str.t[386], new System.Object[]{wname});
                DialogBox db = new DialogBox(this, Str.t[1008], message, new Command[]{DialogBox.COMMAND_CANCEL}, 0);
                db.setActionId(ACTION_CANCEL_JOB);
                // The cancel dialog's attribute is the ticket itself, which is what the
                // ACTION_CANCEL_JOB handler is handed.
                db.setAttribute(t);
                m_popup = new RallaLinWeakReference(db);
                m_popup_handle = RallaLin.s_rallalin.pushComponent(db, 1);
            }
		}
		
		
		/// <summary>
		/// Asks for confirmation first. The name and id go to the ACTION_WIDGET_UNSUBSCRIBE
		/// handler, in the order it reads them.
		/// </summary>
		private void  actionOpenLinkWidgetUnsubscribe(Vector params_Renamed)
		{
			System.String id = SearchManager2.getValueForKey("widget_id", params_Renamed);
			System.String wname = SearchManager2.getValueForKey("widget_name", params_Renamed);
			
			System.String message = Util.buildString(Str.t[484], new System.Object[]{wname});
			DialogBox db = new DialogBox(this, Str.t[1138], message, new Command[]{DialogBox.COMMAND_YES, DialogBox.COMMAND_NO}, 0);
			db.setActionId(ACTION_WIDGET_UNSUBSCRIBE);
			db.setAttribute(new System.String[]{wname, id});
			m_popup = new RallaLinWeakReference(db);
			m_popup_handle = RallaLin.s_rallalin.pushComponent(db, 1);
		}

        private void actionOpenLinkEditRelations(Vector params_Renamed)
        {
        }

        private void actionOpenLinkContactCard(Vector params_Renamed)
        {
        }

        /// <summary>
        /// Opens a conversation with the user id built from "x_yid" when logged in. Otherwise the
        /// sign-in state is pushed.
        /// </summary>
        private void actionOpenLinkSendMessage(Vector params_Renamed)
        {
            if (RallaLin.loggedIn())
            {
                System.String x_yid = SearchManager2.getValueForKey("x_yid", params_Renamed);

                MessengerPanel.pushInsideConversationState(0, UID.fromYID(x_yid));
            }
            else
            {
                actionSignIn();
            }
        }

        /// <summary>
        /// A ContactItem1 is used as the carrier: the "x_nsid" value goes in its email field with
        /// an empty nick, and the item becomes the data of state 97.
        /// </summary>
        private void actionOpenLinkFlickrStream(Vector params_Renamed)
        {
            System.String x_nsid = SearchManager2.getValueForKey("x_nsid", params_Renamed);
            ContactsManager.ContactItem1 item = new ContactsManager.ContactItem1();
            item.email = x_nsid;
            item.nick = "";
            PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 97, 0), -1, item);
        }
		
		/// <summary>
		/// Requires login, otherwise the sign-in state is pushed. The recipient comes from "x_to",
		/// and an absent value leaves the To list empty. A null subject or body becomes "".
		/// </summary>
		private void  actionOpenLinkSendMail(Vector params_Renamed)
		{
			if (RallaLin.loggedIn())
			{
				System.String x_to = SearchManager2.getValueForKey("x_to", params_Renamed);
				System.String x_subject = SearchManager2.getValueForKey("x_subject", params_Renamed);
				System.String x_body = SearchManager2.getValueForKey("x_body", params_Renamed);
				
				// The "x_cc" value is split on commas, and each non-null piece becomes its own
				// contact. For example, "a@b,c@d" yields two CC entries.
				System.String[] x_ccs = Util.split(SearchManager2.getValueForKey("x_cc", params_Renamed), ',');
				
				
				Vector to = new Vector();
				if (x_to != null)
					to.addElement((System.Object) ContactsManager.createContactItem(null, null, null, null, x_to));
				
				if (x_subject == null)
					x_subject = "";
				if (x_body == null)
					x_body = "";
				
				Vector cc = new Vector();
				if (x_ccs != null)
					for (int i = 0; i < x_ccs.Length; i++)
						if (x_ccs[i] != null)
							cc.addElement((System.Object) ContactsManager.createContactItem(null, null, null, null, x_ccs[i]));
				
				// Composer payload slots: 0 To, 1 CC, 3 subject, 4 body, 5 an empty string. The
				// remaining slots of the 15 are null.
				System.Object[] data = new System.Object[]{to, cc, null, x_subject, x_body, "", null, null, null, null, null, null, null, null, null};
				smPushState(MailPanel.EXT_USI_EMAIL_COMPOSER, - 1, data);
			}
			else
			{
				actionSignIn();
			}
		}
		

		
		private void  actionOpenLinkViewMail(Vector params_Renamed)
		{
			if (RallaLin.loggedIn())
			{
				System.String x_mid = SearchManager2.getValueForKey("x_mid", params_Renamed);
				System.String x_fid = SearchManager2.getValueForKey("x_fid", params_Renamed);
				
				// The message and folder ids travel in a nested array in slot 0. The other slots
				// are fixed values that the detail view reads by position.
				System.Object[] data = new System.Object[]{new System.Object[]{x_mid, x_fid, new javaNet.lang.Integer(0), null}, null, new javaNet.lang.Integer(3000), javaNet.lang.Boolean.FALSE, null, new javaNet.lang.Integer(0)};
				smPushState(MailPanel.EXT_USI_EMAIL_DETAIL_VIEW, - 1, data);
			}
			else
			{
				actionSignIn();
			}
		}
		

		
		private void  actionOpenLinkVideo(Vector params_Renamed)
		{
			System.String link_url = SearchManager2.getValueForKey("link_url", params_Renamed);
			
			// When PhoneConstants.INCLUDE_ExternalVideo is false, a video link does nothing.
			if (PhoneConstants.INCLUDE_ExternalVideo)
			{
				RallaLin.s_rallalin.openURL(link_url, false, null);
			}
		}

        /// <summary>
        /// When the current state carries ad data, an ad event is tracked first. The page is then
        /// added to the recent list together with the dialled number, and only after that is the
        /// call started.
        /// </summary>
        private void actionOpenLinkPhone(Vector params_Renamed)
        {
            System.Object[] adData = smCurrentAdData();
            if (adData != null)
            {
                AdManager.getInstance().trackAdEvent(adData, 3595);
            }

            System.String x_number = SearchManager2.getValueForKey("number", params_Renamed);
            if (m_pageId != null)
            {
                addPageToRecentList(false, x_number);
            }

            RallaLin.s_rallalin.startPhoneCall(x_number);
        }
		
		/// <summary>
		/// A null parameter Vector does nothing. An empty or missing feed title falls back to the
		/// feed URL. This payload puts the title before the URL, the reverse of
		/// actionOpenLinkRSSFeed.
		/// </summary>
		private void  actionOpenLinkRSSItem(Vector params_Renamed)
		{
			if (params_Renamed != null)
			{
				System.String feed_url = SearchManager2.getValueForKey("feed_url", params_Renamed);
				System.String feed_title = SearchManager2.getValueForKey("feed_title", params_Renamed);
				System.String item_id = SearchManager2.getValueForKey("item_id", params_Renamed);
				System.String item_title = SearchManager2.getValueForKey("item_title", params_Renamed);
				
				if (feed_title == null || feed_title.Length == 0)
				{
					feed_title = feed_url;
				}
				
				System.Object[] data = new System.Object[]{feed_title, feed_url, item_id, new javaNet.lang.Integer(0), item_title, null, null, null};
				
				// freeResources(2) runs before the article view state is pushed.
				m_manager.freeResources(2);
				
				smPushState(com.yahoo.go.app.NewsPanel2.EXT_USI_ARTICLE_VIEW, - 1, data);
			}
		}
		
		
		private void  actionOpenLinkRSSFeed(Vector params_Renamed)
		{
			if (params_Renamed != null)
			{
				System.String feed_url = SearchManager2.getValueForKey("feed_url", params_Renamed);
				System.String feed_title = SearchManager2.getValueForKey("feed_title", params_Renamed);
				
				if (feed_title == null || feed_title.Length == 0)
				{
					feed_title = feed_url;
				}
				
				// The feed payload puts the URL first and the title second, and passes this panel
				// in slot 5.
				System.Object[] data = new System.Object[]{feed_url, feed_title, new javaNet.lang.Integer(0), null, null, this, null};
				m_manager.freeResources(2);
				
				smPushState(com.yahoo.go.app.NewsPanel2.EXT_USI_FEED_VIEW, - 1, data);
			}
		}
		
		
		private void  actionOpenLinkWatchlist(Vector params_Renamed)
		{
			System.String x_classification = SearchManager2.getValueForKey("x_classification", params_Renamed);
			System.String x_data = SearchManager2.getValueForKey("x_data", params_Renamed);
			
			// ----- STOCK/FACAST WATCHLIST ADDING -----
			
			System.Object[] info = NewsManager2.getWatchlistInfo(x_classification, x_data);
			// getWatchlistInfo returns existing entries in slot 0 and possible additions in slot
			// 1.
			Vector existing = (Vector) info[0];
			Vector possible = (Vector) info[1];
			
			// Add misc/default info to list if there wasn't other information...
			if (possible.size() == 0 && existing.size() == 0)
			{
				// Only when both lists are empty is "misc/default" tried with the same data. Only
				// its possible list is kept.
				info = NewsManager2.getWatchlistInfo("misc/default", x_data);
				possible = (Vector) info[1];
			}
			
			// With no possible watchlist to add to, no popup is shown and the link does nothing.
			if (possible.size() != 0)
			{
				Layout popup = createLayoutAddWatchlist(params_Renamed, possible);
				popup.setActionId(ACTION_ADD_TO_WATCHLIST);
				m_popup = new RallaLinWeakReference(popup);
				m_popup_handle = RallaLin.s_rallalin.pushComponent(popup, 1);
			}
		}
		
		
		private void  actionOpenLinkGetContent(System.Object[] data, bool forceSearchConnector)
		{
            // data is the tapped link. Its parameters in slot 6 become slot 5 of the pushed
            // payload, and its slot 4 "reset" target works as in actionOpenLinkWidgetOrSnippet.
            bool https = Util.isEqual(javaNet.lang.Boolean.TRUE, data[12]);

			System.Object[] data2 = new System.Object[]{
				smCurrentSearchParams(),
				smCurrentCategory(),
				smCurrentSubCategory(),
				null,
				null,
				data[6],
				null,
				null,
				(forceSearchConnector ? javaNet.lang.Boolean.FALSE : smCurrentViaFrontpage()),
				null,
				(https ? javaNet.lang.Boolean.TRUE : null),
				smCurrentWidgetID()
            };

			if (Util.isEqual(data[4], "reset"))
			{
				
				m_manager.increaseResetCounter();
				
				smFreeAllStates(0);
				smPushState(smCreateUSI(m_widgetID, 4, 2), - 1, data2);
			}
			else
			{
				smPushState(smCreateUSI(m_widgetID, 4, 0), - 1, data2);
			}
		}
		
		
		/// <summary>
		/// Targets map to sub-states of state 8: "rating" 0, "review" 1, "rating_review" 2, "input"
		/// 3. For example, "review" pushes sub-state 1. "options" and "confirm" open popups
		/// instead, and a null or unrecognised target sends the content at once through
		/// doSendSetContent.
		/// </summary>
		private void  actionOpenLinkSetContent(System.Object[] link)
		{
			System.String target = (System.String) link[4];
			Vector params_Renamed = (Vector) link[6];
			
			
			if (target != null)
			{
				int temp = - 1;
				if (target.Equals("rating"))
				{
					temp = 0;
				}
				else if (target.Equals("review"))
				{
					temp = 1;
				}
				else if (target.Equals("rating_review"))
				{
					temp = 2;
				}
				else if (target.Equals("input"))
				{
					temp = 3;
				}
				
				if (temp != - 1)
				{
					System.Object[] data = new System.Object[]{smCurrentSearchParams(), smCurrentCategory(), smCurrentSubCategory(), null, null, cloneParams(params_Renamed), null};
					if (temp == 3)
					{
						// For "input", the text box title comes from the "title" parameter, or
						// from Str.t[68] when absent. The display switches to the text box before
						// the state push, which passes an extra 0 argument.
						System.String x_title = SearchManager2.getValueForKey("title", params_Renamed);
						if (x_title == null)
						{
							x_title = Str.t[68];
						}
						Display.getDisplay(RallaLin.s_rallalin).setCurrent(createScreenTextBox(x_title, "", 4096, 0));
						smPushState(smCreateUSI(m_widgetID, 8, 3), - 1, data, 0);
					}
					else
					{
						smPushState(smCreateUSI(m_widgetID, 8, temp), - 1, data);
					}
					return ;
				}
				
				
				if (target.Equals("options"))
				{
					Layout popup = createLayoutSetContentOptions(link);
					popup.setActionId(ACTION_SET_CONTENT_OPTIONS);
					m_popup = new RallaLinWeakReference(popup);
					m_popup_handle = RallaLin.s_rallalin.pushComponent(popup, 1);
					return ;
				}
				
				if (target.Equals("confirm"))
				{
					// "confirm" asks only when the "text" value is non-empty. An empty message
					// returns without sending anything.
					System.String x_message = SearchManager2.getValueForKey("text", params_Renamed);
					if (!Util.isEmpty(x_message))
					{
						DialogBox db = new DialogBox(this, x_message, new Command[]{DialogBox.COMMAND_YES, DialogBox.COMMAND_NO}, 0);
						db.setActionId(ACTION_SET_CONTENT_CONFIRM);
						db.setAttribute(params_Renamed);
						m_popup = new RallaLinWeakReference(db);
						m_popup_handle = RallaLin.s_rallalin.pushComponent(db, 1);
					}
					return ;
				}
			}
			
			// Else...
			doSendSetContent(params_Renamed, null);
		}
		
		
		/// <summary>
		/// chosenLabel is stored with the ticket only. The parameters remembered in slot 5 of the
		/// state data are added only when the current state is 4, the content state that
		/// actionOpenLinkGetContent and actionOpenLinkWidgetOrSnippet push with parameters in slot
		/// 5.
		/// </summary>
		private void  doSendSetContent(Vector params_Renamed, System.String chosenLabel)
		{
			// Add memorized parameters if this is refresh
			Vector rememberedParams = null;
			System.Object[] state = (System.Object[]) PanelController.smGetStateData();
			if (m_currentState == 4)
			{
				rememberedParams = (Vector) state[5];
			}
			
			
			Ticket t = Ticket.getUserTicket(TICKET_SET_CONTENT, this);
			m_manager.setContent(t, smCurrentCategory(), smCurrentSubCategory(), params_Renamed, rememberedParams);
			
			// Unlike the widget subscription, userdata is attached after the request and only when
			// the ticket reports NETWORK.
			if ((t.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				t.userdata = new System.Object[]{params_Renamed, chosenLabel};
			}
		}
		
		
		/// <summary>
		/// Uses the link's own location first and the enclosing item's location as a fallback. If
		/// neither is valid, nothing is freed or pushed. The payload holds the current search
		/// location in slot 0 and the target position in slot 1.
		/// </summary>
		private void  actionOpenLinkDD(Vector linkReference, Vector itemReference)
		{
			System.Object[] position = Util.parseLOC(linkReference);
			
			if (!Util.isLocationValid(position, false))
			{
				position = Util.parseLOC(itemReference);
			}
			
			if (!Util.isLocationValid(position, false))
			{
				return ;
			}
			
			System.Object[] newData = new System.Object[5];
			newData[1] = position;
			newData[0] = m_manager.getCurrentSearchLocation();
			
			m_manager.freeResources(2);
			
			PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 1, 0), - 1, newData);
		}
		
		/// <summary>
		/// Uses the same location fallback as actionOpenLinkDD. With useAsCenter the position goes
		/// in slot 6. Otherwise it is wrapped in a one-element array in slot 4, as a list of points
		/// to plot.
		/// </summary>
		private void  actionOpenLinkPlot(Vector linkReference, Vector itemReference, bool useAsCenter)
		{
			
			System.Object[] position = Util.parseLOC(linkReference);
			
			if (!Util.isLocationValid(position, false))
			{
				//plot with position parameters
				position = Util.parseLOC(itemReference);
			}
			
			if (!Util.isLocationValid(position, false))
			{
				return ;
			}
			m_manager.freeResources(2);
			
			System.Object[] newData = new System.Object[7];
			
			if (useAsCenter)
				newData[6] = position;
			else
				newData[4] = new System.Object[]{position};
			
			PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 25, 0), - 1, newData);
		}
	}
}
