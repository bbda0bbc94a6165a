/*
 * Routes activations of controls on the search results panel to their handlers, and builds the
 * list controls that later produce those activations. componentAction first lets the base class
 * handle the item, then turns dialog results into commands, and then dispatches on the item's
 * action id. Each render method tags its control with an action id and an attribute, often a
 * {cluster index, item index} pair or link data, which componentAction reads back. Clusters and
 * items are positional object arrays shared with m_manager and m_currentPage, and several branches
 * read the attribute differently depending on m_currentState.
 */
using System;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.skinui;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using DataTracking = com.yahoo.go.util.DataTracking;
using Util = com.yahoo.go.util.Util;
using RallaLinWeakReference = com.yahoo.go.util.RallaLinWeakReference;
using YHttp = com.yahoo.go.net.YHttp;
using StringBuffer = javaNet.lang.StringBuffer;

namespace com.yahoo.go.app
{
	public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
	{
		/// <summary>
		/// Every path returns true, so the caller always treats an activation as consumed. The
		/// order matters: the base class gets first refusal, then the dialog results are checked,
		/// and only then the action-id switch runs.
		/// </summary>
		public override bool componentAction(Layout layout, Component item)
		{
			if (base.componentAction(layout, item)) {
				return true;
			}
			// A custom dialog result carries the command to run as its attribute.
			if (item == DialogBox.RESULT_CUSTOM) {
				commandAction((javax.microedition.lcdui.Command)item.getAttribute(), null);
				return true;
			}
			if (item == DialogBox.RESULT_YES) {
				commandAction(DialogBox.COMMAND_YES, null);
				return true;
			}
			if (item == DialogBox.RESULT_OK) {
				commandAction(DialogBox.COMMAND_OK_CENTER, null);
				return true;
			}
			if (item == DialogBox.RESULT_NO) {
				commandAction(DialogBox.COMMAND_NO, null);
				return true;
			}
			if (item == DialogBox.RESULT_CANCEL) {
				commandAction(DialogBox.COMMAND_CANCEL, null);
				return true;
			}
			// A dialog timeout in state 7 pops that state, then continues into the action-id
			// dispatch below for the same item.
			if (item == DialogBox.RESULT_TIMEOUT && m_currentState == 7) {
				smPopState();
				// Don't 'return true' - Intentional fall through here
			}
			
			// The component held by m_dropEdit is deliberately swallowed, so it never reaches the
			// action-id switch.
			if (item == this.m_dropEdit.get())
			{
				// Nothing should happen here!!!
				return true;
			}
			if (item.getActionId() != -1) {
				// The state data is fetched once here, but only the ACTION_NEXT_PAGE case reads
				// it, at slots 7 and 8.
				object[] data = (object[])smGetStateData();
				switch (item.getActionId()) {
					case 2:
						this.actionOpenCluster(getIndicesFromAttribute(item.getAttribute()));
						break;
					
					case 1:
						this.actionOpenItem(getIndicesFromAttribute(item.getAttribute()));
						break;
					
					case 4:
					case ACTION_OPEN_AD:
						// Before an ad or link opens, an open popup of the multiple-link kind is
						// removed. The finally block clears the popup reference and handle even if
						// popComponent throws.
						if (m_popup != null)
						{
							Layout l = m_popup.get() as Layout;
							if (l != null && l.getActionId() == ACTION_OPEN_LINK_MULTIPLE)
							{
								try
								{
									RallaLin.s_rallalin.popComponent(m_popup_handle);
								}
								finally
								{
									m_popup = null;
									m_popup_handle = 0;
								}
							}
						}
						
						// In states 1 and 2 the attribute is the {cluster, item} index pair built
						// by the render methods. In other states it is a {link, reference vector}
						// pair, handled after this block.
						if (m_currentState == 1 || m_currentState == 2) {
							// Get the indices from the attributes
							int[] indices = getIndicesFromAttribute(item.getAttribute());
							
							// Cluster index, Item index
							int indexCluster = indices[0];
							int indexItem = indices[1];
							
							// It is citation - no click
							if (indexItem == -1)
							{
								break;
							}
							
							// A cluster index of -1 means the advertisement list from m_manager.
							// For example, indices {-1, 0} resolve to getAds()[5][0][4][7], the
							// target of the first ad.
							object[] cluster = null;
							if(indexCluster == -1) {
								cluster = this.m_manager.getAds();
							} else {
								// Get the cluster
								cluster = (object[])this.m_currentPage.elementAt(indexCluster);
							}
							
							if (cluster == null)
							{
								break;
							}
	
							// Get the item
							object[] cluster_items = (object[])cluster[5];
							object[] cluster_item  = (object[])cluster_items[indexItem];
								
							// Get the link
							object[] link = (object[])cluster_item[4];
								
							// Get the target
							object[] target = (object[])link[7];
							// If the link has no target, nothing happens.
							if (target == null)
							{
								break;
							}
									
							// Open the target - with tracking overrides
							actionOpenLink(target, (javaNet.util.Vector)cluster_item[3]);
							break;
						}
						
						// Get the link
						object[] attribute = (object[])item.getAttribute();
						object[] link1 = (object[])attribute[0];
						
						// Get the reference
						Vector reference = (Vector)attribute[1];
						
						// Open the link
						this.actionOpenLink(link1, reference);
						break;
					
					case 1028: //- Generic Link
						this.actionOpenLink((object[])item.getAttribute(), null);
						break;
					
					case ACTION_OPEN_LINK_MULTIPLE:
						this.actionOpenLinkMultiple((object[])item.getAttribute());
						break;
					
					case 1039:
						this.actionSwitcherHeader((object[])item.getAttribute());
						break;
					
					case 1040:
						this.actionSwitcherHeaderShort((FTIControl)item, (object[])item.getAttribute());
						break;

					case 1041:
						this.actionPaginate((object[])item.getAttribute());
						break;
						
					case ACTION_OPEN_NAVIGATION:
						this.actionOpenNavigation(item);
						break;
						
					case 1033:
						this.actionSubmitForm(item);
						break;
						
					case 1044:
						this.actionOpenMap((object[])item.getAttribute());
						break;
					
					case ACTION_ADD_TO_WATCHLIST:
						// While a popup is showing, this action acts as the OK/select command on
						// that popup instead of opening a link.
						if (this.m_popup != null)
						{
							this.commandAction(RallaLin.s_cmdOKSelect, null);
							break;
						}
						
						// Open the tracked link
						object[] input = (object[])item.getAttribute();
						object[] link2 = null;
						Vector preference2 = null;
						
						// Determine the structure
						if (m_currentState == 1 || m_currentState == 2) {
							link2 = input;
						}
						else {
							link2 = (object[])input[0];
							preference2 = (Vector)input[1];
						}//- m_currentState/input.length
						this.actionOpenLink(link2, preference2);
						break;
					
					case 5:
						// Validate for Quick/Detailed page
						if (m_currentState != 1 && m_currentState != 2) {
							break;
						}
						
						// Get the indices from the attributes
						int[] indices2 = getIndicesFromAttribute(item.getAttribute());
						
						// Cluster index, Item index
						int indexCluster2 = indices2[0];
						int indexItem2 = indices2[1];
						
						// Get the cluster
						object[] cluster2 = (object[])this.m_currentPage.elementAt(indexCluster2);
						
						// Handle special cases
						Vector reference2 = null;
						// An item index of -1 means the cluster itself was chosen. Its reference
						// comes from cluster[3], and the tracking event carries only the cluster's
						// cluster[8] value. For an item, item[1] is added to the tracking data
						// when present. The search opens only when the reference vector is
						// non-empty.
						if (indexItem2 == -1) {
							reference2 = (Vector)cluster2[3];
							string[] status = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster2[8], null, null, m_widgetSpaceID);
							DataTracking.newFunction(11, 3, status);
						}
						else {
							object[] cluster_items = (object[])cluster2[5];
							object[] cluster_item  = (object[])cluster_items[indexItem2];
							reference2 = (Vector)cluster_item[3];
							if (cluster_item[1] != null)
							{
								string[] status = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster2[8], (string)cluster_item[1], null, m_widgetSpaceID);
								DataTracking.newFunction(11, 3, status);
							}
							else
							{
								string[] status = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster2[8], null, null, m_widgetSpaceID);
								DataTracking.newFunction(11, 3, status);
							}
						}
						
						if (reference2 == null || reference2.size() == 0) {
							break;
						}

						// Open the target
						this.actionOpenSearchFromReference(reference2);
						break;
					
					case 3:
						// The index pair selects the cluster. The whole pair is passed on so
						// actionCallExternal can pick the item itself.
						int[] indices4 = getIndicesFromAttribute(item.getAttribute());
						object[] cluster4 = (object[])this.m_currentPage.elementAt(indices4[0]);
						this.actionCallExternal(cluster4, indices4);
						break;
						
					case 1013:
						// Opens the map with the point of interest only when LocalManager is
						// enabled. Otherwise it pushes a new state built by smCreateUSI.
						if (LocalManager.isEnabled()) {
							this.actionOpenMapWithPOI(item);
						}
						else
						{
							smPushState(smCreateUSI("rallalin-yahoo", 30, 0), -1);
						}
						break;

					case ACTION_DID_YOU_MEAN: //- Did you Mean
						// Reuses the current search parameters and replaces slot 0 with the
						// suggestion string that renderDidYouMean stored as the attribute.
						object[] data3 = m_manager.getCurrentSearchParameters(true);
						data3[0] = item.getAttribute();
						this.actionStartSearch(data3, true);
						break;

					case 1003:
						actionTryAlso(item);
						break;
					
					case ACTION_NEXT_PAGE:
						// Slot 7 of the state data is the total cluster count and slot 8 is the
						// first cluster shown. The step is 9 for view type 1, otherwise
						// GRID_RESULTS_PER_PAGE. Example with a step of 9: total 20 and current 9
						// advance to 18. Then 20 < 27 returns early, without updating the content.
						long totalClusters = ((javaNet.lang.Long)data[7]).longValue();
						long currentCluster = ((javaNet.lang.Long)data[8]).longValue();
						int increment = this.m_manager.getCategoryViewType(smCurrentCategory()) == 1 ? 9 : GRID_RESULTS_PER_PAGE;
						if (totalClusters < (currentCluster + increment)) //- Reached the end
						{
							return true;
						}//- Reached end
						data[8] = new javaNet.lang.Long(currentCluster + increment);
						RallaLin.s_rallalin.updateContent();
						break;
						
					case 1010:
						actionNewSearch(true);
						break;
					
					case 1022:
						actionNewSearch(false);
						break;
						
					case 1011: //- Change Location
						actionChangeLocation();
						break;

					case 1017:
						commandAction(RallaLin.s_cmdOKSelect, null);
						break;

					case 240:
						actionOpenSafeSearch();
						break;
					
					case 242:
						DialogBox.Wait(this, Str.t[271], 12);
						break;
					
					case EXT_ACTION_SAFE_SEARCH_ON:  // ON
					case 246: // OFF
					
						// Enforce group behavior
						if (item is ButtonControl) 
						{
							ButtonControl button = (ButtonControl)item;
							if (button.getCheck() == true)
							{
								RallaLin.updateRadiobuttons((Layout)RallaLin.s_navContent.getContent(), item.getActionId(), (button.getCheck() == false));
								SkinManager.inst().redrawScreen();
							}
						}
						break;
					
					
					case 1016:
						object[] data2 = (object[])smGetStateData();
						// Slot 6 of the state data holds the term for the home search. It prefills
						// the text box, which replaces the current display.
						string term = (string)data2[6]; //- Get the search term for home search
						Display.getDisplay(RallaLin.s_rallalin).setCurrent(createScreenTextBox(Str.t[1204], term, STATEFLAG_HIDE_ONESEARCH, 0));
						break;
						
					case 1037:
						// The item's m_UserData string prefills a text box that has an empty
						// title.
						Display.getDisplay(RallaLin.s_rallalin).setCurrent(createScreenTextBox("", (string)item.m_UserData, STATEFLAG_HIDE_ONESEARCH, 0));
						break;

					case 1045:
						this.actionChangeLocationForForm(item);
						break;
						
					case 1015:
						checkRatingValidity((Layout)RallaLin.s_navContent.getContent(), true);
						break;
						
					case 1025: //- add to address book
						actionOpenAddressBook();
						break;
					
					case 1029:
						actionSelectAlternate(item);
						break;
					
					case 1034:
						actionOpenRecentItem((object[])item.getAttribute());
						break;
					
					case 1021:
						actionOpenTopSearches();
						break;
						
					case ACTION_SHARE_THIS_PAGE:
						actionShareThisPage(item);
						break;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Builds one horizontal FTIControl that lists the titles (link[0]) of at most
		/// s_thumbsInRow items from cluster[5], between left and right arrow images. Each title is
		/// tagged with its loop index, and the same index is the item's slot in the attribute
		/// array, which holds each item's reference vector. Activating the control goes to
		/// actionOpenNavigation. Example: with 5 items and s_thumbsInRow of 3, three titles and two
		/// separators are written.
		/// </summary>
		private void renderClusterAsNavigation(Layout l, object[] cluster, int indexCluster)
		{
			// Loads the arrow icons used below. Without this call the image array could hold unset
			// icons.
			initializeIcons();

      // Render the component as a horitzontal line edit with the data keeping
	    StringBuffer builder = new StringBuffer(TICKET_SET_PREFERENCES);
			builder.append("\u001BI:0\u001B");
      object[] data = (object[])cluster[5];
      int length = Math.Min(data.Length, RallaLin.s_thumbsInRow);
      object[] attribute = new object[length];
      for (int index = 0; index < length; index++)
      {
        object[] item = (object[])data[index];
        object[] content = (object[])item[4];
        Vector preference = (Vector)item[3];
        
        // Render the display
        	builder.append("\u001BA:");
					builder.append(index);
					builder.append("\u001B");
					builder.append(content[0]);
					builder.append("\u001BA0\u001B");
					// A separator goes only between entries. It switches to skin color 3 for " | "
					// and back to skin color 0 afterwards.
					if ((index+1) < length) {
						builder.append("\u001BFC:").append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3))).append("\u001B");
						builder.append(" | ");
						builder.append("\u001BFC:").append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(0))).append("\u001B");
					}

        // Add the Attribute
        attribute[index] = preference;
      }
      builder.append("\u001BI:1\u001B");
      string markup = builder.ToString();
      FTIControl control = new FTIControl(markup, new ImageHolder[]{sm_arrowLeftIcon, sm_arrowRightIcon}, 0, -1, 0);
			control.setHorizontalAlignment(3);
			control.setLinkColors(-1, -1, -1, -1, 0, 0);
      control.setActionId(ACTION_OPEN_NAVIGATION);
      control.setAttribute(attribute);
      l.addChild(control);
		}//- Render directions
		
		/// <summary>
		/// Adds a "did you mean" header and then one clickable row per suggestion string from
		/// data[5]. Each row carries ACTION_DID_YOU_MEAN and its own string, which componentAction
		/// puts into slot 0 of new search parameters. Nothing is added when there is no data or no
		/// suggestions.
		/// </summary>
		private void renderDidYouMean(Layout l)
		{
			// Get the data
			object[] data = m_manager.getDidYouMean();
			if (data == null) {
				return;
			}//- Validate items
			object[] data_items = (object[])data[5];
			if (data_items == null || data_items.Length == 0) {
				return;
			}//- Validate the items (Regardless of where)
			
			// Create the tooltip
			string markup = (string)data[0];
			// The header icon comes from the category named by data[0]. It may be null, so the
			// inline image tag and the image margins are added only when an icon was built.
			ImageHolder icon = buildImageHolder(this.m_manager.getCategoryItemIcon(markup), ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, null, true, false, false);
			
			StringBuffer builder = new StringBuffer();
			if (icon != null) {
				builder.append("\u001Bi:0\u001B");
			}
			builder.append(Str.t[1194]);
			string add_markup = builder.ToString();
			FTIControl control = new FTIControl(add_markup, new ImageHolder[]{icon}, 0, -1, 0);
			if (icon != null) {
				control.setImageMargins(0, ResolutionSkinData.WP_ImgMargin_R, -1, -1);
			}
			l.addChild(control);
			
			// Render the elements
			for (int index = 0; index < data_items.Length; index++) {
				FTIControl item_control = new FTIControl((string)data_items[index], null, 2, -1, 1);
				// The suggestions are indented by the icon width plus its right margin, so they
				// line up with the header text.
				item_control.setListStyle("",ResolutionSkinData.Icon_Width + ResolutionSkinData.WP_ImgMargin_R); //- Margin is for devices with icons
				item_control.setActionId(ACTION_DID_YOU_MEAN);
				item_control.setAttribute(data_items[index]);
				l.addChild(item_control);
			}//- For each item
		}
		
		/// <summary>
		/// Renders a whole cluster as a single clickable row. Its text comes from cluster[4][0] and
		/// its image from cluster[4][6], with that image's slot 7 as alt text. Missing parts fall
		/// back to the category icon and the category's type-5 string for the cluster total. The
		/// attribute {indexCluster, -1} marks the cluster rather than an item. The row is added
		/// only when the built markup is non-empty.
		/// </summary>
		private void renderCategoryItem(Layout l, object[] cluster, int indexCluster)
		{
        string category 	 = (string)cluster[0];      
        object[] clusterData = (object[])cluster[4];
		long clusterTotal    = ((javaNet.lang.Long)cluster[2]).longValue();
				 
        // Decruft
				string text   = null;
				ImageHolder image = null;
				string altText = null;
				
				if (clusterData != null)
				{
					text 		  = (string)clusterData[0];
					object[] img  = (object[])clusterData[6];

					if (img != null)
					{
				    altText = (string)img[7];
						image = buildImageHolder(img, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, altText, true, false, false);
					}
				}
				
				if (image == null) //- Fall back to the category icon
				{
					image = buildImageHolder(this.m_manager.getCategoryItemIcon(category), ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, null, true, false, false);
				}
        if (text == null || text.Length == 0)
        {
          text   = this.m_manager.getCategoryConfigStringByType(category, clusterTotal, 5);
        }
        
        // Create the control
        object[] item_parameter = SearchManager2.buildItemMarkup(4, text, null, null, null, null, null, false);
	      string markup = (string)item_parameter[0];
	      ImageHolder[] icons = (ImageHolder[])item_parameter[1];
	      
	      // Add the body if valid
	      if (markup.Length > 0)
	      {
          int[] attribute = new int[2];
          attribute[0] = indexCluster;
          attribute[1] = -1;

	        FTIControl control = this.createListStyleFTI(markup, 2, image, icons, altText, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, true, -1, -1);
	        control.setActionId(this.m_manager.getCategoryActionOpenCluster(category));
	        control.setAttribute(attribute);
	        control.setLinkCommand(id2cmd(65558));
	        l.addChild(control);
	      }//- Text not empty
		}

		/// <summary>
		/// Returns true only when a control was added. The category of a special cluster is
		/// replaced by the item's own category in item[0]. Watchlist items are handed to
		/// renderWatchlistItem.
		/// </summary>
		private bool renderItem(Layout l, object[] cluster, object[] item, int indexCluster, int indexItem) {
			if (item == null) {
				return false;
			}//- Validate Index
			
			// Get the cluster's category
			string category  = (string)cluster[0];
			if (this.m_manager.getCategoryIsSpecial(category))
			{
			  category = (string)item[0];
			}
			
			// Special case for Watchlist
			if (this.m_manager.getCategoryIsWatchlist(category)) {
				return this.renderWatchlistItem(l, cluster, item, indexCluster, indexItem);
			}//- Categorty

			// Decruft the item
			object[] itemLink = (object[])item[4];
			
			// Intialization 
			ImageHolder itemImage = null;
			string itemImageText  = null;
			
			// Items
			string itemTextPrimary    = null;
			string itemTextSecondary  = null;
			string itemTextTertiary	  = null;
			object[] itemActionOut = null;
			string itemTextRating	  = null;
			string itemTextExtra	  = null;
			
			// Metrics
			int itemIconWidth  = this.m_manager.getCategoryIconWidth(category);
			int itemIconHeight = this.m_manager.getCategoryIconHeight(category);
			
			if (itemLink != null)
			{
				// Link layout as read here: 0 primary text, 2 rating, 3 extra, 4 secondary, 5
				// tertiary, 6 image metadata (alt text at image[7]), and 7 an action-out array.
				itemTextPrimary    = (string)itemLink[0];
				itemTextSecondary  = (string)itemLink[4];
				itemTextTertiary   = (string)itemLink[5];
				itemActionOut	   = (object[])itemLink[7];
				itemTextRating     = (string)itemLink[2];
				itemTextExtra      = (string)itemLink[3];
				
				// Attempt to create for Actual Image (then Icon)
				object[] image = (object[])itemLink[6];
				
				// Integrity checking
				if (image != null) {
					
					// Extract the data
					itemImageText = (string)image[7];
					
					// Create the image
					itemImage     = buildImageHolder(image, itemIconWidth, itemIconHeight, itemImageText, true, false, false);
				}
			}
			
			if (itemImage == null) {
				itemImage = buildImageHolder(this.m_manager.getCategoryItemIconByType(category, 10), itemIconWidth, itemIconHeight, null, true, false, false);
			}

            // Override the configuration string
            long clusterTotal = ((javaNet.lang.Long)cluster[2]).longValue();
      		// Empty primary and secondary texts fall back to the category's type-5 and type-7
      		// strings for the cluster's total in cluster[2].
      		if (itemTextPrimary == null || itemTextPrimary.Length == 0) {
      			itemTextPrimary = this.m_manager.getCategoryConfigStringByType(category, clusterTotal, 5);
      		}
      		if (itemTextSecondary == null || itemTextSecondary.Length == 0) {
      			itemTextSecondary = this.m_manager.getCategoryConfigStringByType(category, clusterTotal, 7);
      		}
			
			string itemTextDist    = null;
			if (itemActionOut != null) {
			  // The distance text is the "label" value in the action-out array's slot 6 vector,
			  // when there is an action out.
			  itemTextDist = SearchManager2.getValueForKey("label", (Vector)itemActionOut[6]);
			}
			
      int itemStyle = this.m_manager.getCategoryItemStyleID(category); // Style to render the item (Default is TEXT/TEXT)
      object[] item_parameter = SearchManager2.buildItemMarkup(itemStyle, itemTextPrimary, itemTextSecondary, itemTextTertiary, itemTextDist, itemTextRating, itemTextExtra, false);
	    string itemMarkup = (string)item_parameter[0];
	    ImageHolder[] itemIcons = (ImageHolder[])item_parameter[1];
	      
			if (itemMarkup.Length > 0) {
			
				// Attributes
				int[] itemAttribute = new int[2];
				itemAttribute[0] = indexCluster;
				itemAttribute[1] = indexItem;
				
				// ReadOnly short circut
          bool isReadOnly = m_manager.getCategoryIsReadOnly(category);
          int itemActionLink = m_manager.getCategoryActionOpenItem(category);
          
          // Resolve NULL URL/Phone
          if (!isReadOnly) //- Only process for actionable items
          {
            // Disable phone -AND- sms
            if (itemActionLink == 1) 
            {
              if ((item[5] == null) && (item[3] == null)) //- No Phone -AND- No URL
              {
                if (itemActionOut != null)
                {
                  itemActionLink = 4; //- Final chance to get out
                }
                else
                {
                  isReadOnly = true; //- No map - read only 
                }
              }
            }//- PhoneOrMap
            else if (itemActionLink == 4)
            {
              if (itemActionOut == null) //- No action out - read only
              {
                isReadOnly = true;
              }//- Reset
            }//- Only map if available
          }//- Resolution				

				
				// Create the control
				FTIControl control = this.createListStyleFTI(itemMarkup, 2, itemImage, itemIcons, itemImageText, itemIconWidth, itemIconHeight, !isReadOnly, -1, -1);
				control.setActionId(itemActionLink);
				control.setAttribute(itemAttribute);
	            
				// Apply a link
				if (!isReadOnly)
				{
				  control.setLinkCommand(id2cmd(65558));
				}//- clickable
	            
				// Add to the UI and Render
				l.addChild(control);
				return true;
			}//- Has content
			
			return false;
		}//- Render item
		
		/// <summary>
		/// Renders a watchlist entry from the x_classification, x_title and x_data values in
		/// item[3], and returns false when there is no title. getWatchlistInfo returns {states,
		/// symbols}. When both are empty, the lookup is retried with the "misc/default"
		/// classification. With symbols, an add row is shown. With only states, a non-clickable row
		/// lists them.
		/// </summary>
		private bool /*bool*/renderWatchlistItem(Layout l, object[] cluster, object[] item, int indexCluster, int indexItem) {
			// Get the identification key and the name of the cluster and filter out if invalid
			Vector data_item = (Vector)item[3];
			string classification = SearchManager2.getValueForKey("x_classification", data_item);
			string name = SearchManager2.getValueForKey("x_title", data_item);
			string data = SearchManager2.getValueForKey("x_data", data_item);
			
			// Get the Watchlist Info
			if (name == null || name.Length == 0) {
				return false;
			}//- Valid item
			
			//- First pass to get watchlist info
			object[] result = NewsManager2.getWatchlistInfo(classification, data);
			Vector states = (Vector)result[0];
			Vector symbols = (Vector)result[1];
			
			//- Try Misc
			if (symbols.size() == 0 && states.size() == 0) {
				result = NewsManager2.getWatchlistInfo("misc/default", data);
				states = (Vector)result[0];
				symbols = (Vector)result[1];
			}//- Watchlist misc
			
			if (symbols.size() != 0)
			{
				// Render Menu option to indicate pending
				object[] link = (object[])item[4];
				ImageHolder image = IconManager.getImageHolder("yicon://action/add", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
				name = Str.t[1186];
				if (link != null)
				{
				  name = (string)link[0];
				}
	          StringBuffer builder = new StringBuffer();
	          builder.append("\u001BS:2\u001B");
	          builder.append(name);
	          builder.append("\u001BS0\u001B");
	
	          if (builder.Length > 0)
	          {
							// The attribute is shaped like a link array. Slot 0 is 4, slot 3 is
							// 2085 and slot 6 holds a clone of the item's parameters. In states 1
							// and 2, the ACTION_ADD_TO_WATCHLIST case passes it straight to
							// actionOpenLink.
							object[] _5 = new object[13];
							_5[0] = new javaNet.lang.Integer(4);
							_5[6] = cloneParams(data_item);
							_5[3] = new javaNet.lang.Integer(2085);
							
							FTIControl control = createListStyleFTI(builder.ToString(), 2, image, null, null, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, true, -1, -1);
							control.setActionId(ACTION_ADD_TO_WATCHLIST);
							control.setAttribute(_5);
							l.addChild(control);
							return true;
			        }
			}
			else if (states.size() != 0)
			{
				StringBuffer stateList = new StringBuffer();
				int count = states.size();
				// The states are joined in reverse order. For example, states [A, B, C] produce
				// "C, B, A".
				while (count-- > 0) {
					stateList.append((string)states.elementAt(count));
					if (count > 0) {
						stateList.append(", ");
					}
				}//- States
				
				ImageHolder image = IconManager.getImageHolder("yicon://misc/selected", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
				string text = Util.buildString(Str.t[1358], new object[] {stateList});
				FTIControl control = createListStyleFTI(text, 2, image, null, null, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, false, -1 , -1);
				l.addChild(control);
				return true;
			}
			
			return false;
		}//- Render watchlist call
		
		/// <summary>
		/// Adds a two-line "share this page" row, but only for a logged-in user. It is skipped for
		/// address-book or calendar special searches and for the "flickr" and "mail" contexts. When
		/// a link is given, its slot 6 becomes the attribute read by actionShareThisPage.
		/// </summary>
		private void renderShareThisPage(Layout l, object[] link, bool addClusterMarker) {
			// Special Case "Address Book" - Users may only email themselves an AB card.
			string current_category = m_manager.getCurrentSearchContext();
			if(m_manager.isSpecialSearchAddressBook() || m_manager.isSpecialSearchCalendar())
          return;
          
			// Flickr
			if(Util.isEqual(current_category, "flickr"))
				return;
			
			// Mail
			if(Util.isEqual(current_category, "mail"))
				return;
				
			if (YHttp.isLoggedIn()) {
				ImageHolder image = IconManager.getImageHolder("yicon://action/send_to_friend", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
				StringBuffer builder = new StringBuffer();
				builder.append("\u001BF:"+ 2 + "\u001B");
				builder.append("\u001BS:1\u001B");
				builder.append(Str.t[1300]);
				builder.append("\u001BS0\u001B");
				builder.append("\n"); // Ignored if not using singleline
				builder.append("\u001BF:"+ 0 + "\u001B");
				builder.append("\u001BS:1\u001B");
				builder.append(Str.t[1207]);
				builder.append("\u001BS0\u001B");
				
				// The row height allows two lines of font 2 plus its line spacing, so both text
				// lines fit next to the icon.
				int height = Fonts.getLineSpacing(2) + 2*Fonts.getHeight(2);
				
				FTIControl control = createListStyleFTI(builder.ToString(), 2, image, null, null, ResolutionSkinData.Icon_Width, height, true, -1, -1);
				control.setActionId(ACTION_SHARE_THIS_PAGE);
        control.setVerticalAlignment(3);

				if (link != null)
				{
					control.setAttribute(link[6]);
				}
				
				// The optional cluster marker goes before the spacer, so the spacer and the row
				// follow it.
				if (addClusterMarker) {
					l.addChildClusteredHeadMarker();
				}
				
				l.addChild(new SpacerControl());
				l.addChild(control);
			}
		}
		
		/// <summary>
		/// Returns true whenever the category is special, even when the cluster has no items and
		/// nothing is drawn. False means the cluster was not handled here.
		/// </summary>
		private bool /*bool*/renderClusterAsSpecial(Layout l, object[] cluster, int indexCluster) {
			string category = (string)cluster[0];
			if (this.m_manager.getCategoryIsSpecial(category))
			{
				object [] clusterItems = (object[])cluster[5];
				if(clusterItems != null && clusterItems.Length!=0)
				{
	      		this.renderClusterTitle(l, cluster);
	      		this.renderClusterAsList(l, cluster, indexCluster);
	      		l.addChild(new SpacerControl());
				}
				return true;
			}//- Validate is special was before list
  			return false;
		}//-Special
		
		/// <summary>
		/// For an advertisement category, the items are tried in order and only the first one that
		/// renders is shown. Because renderAdvertisementItem fails only when item[4] is null, items
		/// [no link, ad2, ad3] show only ad2. Returns false for a null cluster or a category that
		/// is not an advertisement.
		/// </summary>
		private bool /*bool*/renderClusterAsAdvertisement(Layout l, object[] cluster, int indexCluster) {
			if (cluster == null) {
				return false;
			}//- validate
			string category = (string)cluster[0];
			if (this.m_manager.getCategoryIsAdvertisement(category)) {
				object[] clusterItems = (object[])cluster[5];
				for (int indexItem = 0; indexItem < clusterItems.Length; indexItem++) {
					if (this.renderAdvertisementItem(l, cluster, indexCluster, (object[])clusterItems[indexItem], indexItem)) {
						break; //- Rendered one - exit
					}//- Adding ad
				}//- For all ad servers until an ad is found
				return true;
			}//- Special
			return false;
		}//- Render Advertisement
		
		/// <summary>
		/// The image comes from link[6], or else from slot 5 of the sponsor header in link[7]. With
		/// an image, a display ad is shown. Otherwise a text ad is shown. Both carry the {cluster,
		/// item} pair, which ACTION_OPEN_AD resolves in states 1 and 2.
		/// </summary>
		private bool /*bool*/renderAdvertisementItem(Layout l, object[] cluster, int indexCluster, object[] item, int indexItem) {
			object[] itemLink = (object[])item[4];
			if (itemLink == null) {
				return false;
			}//- Null item
			int[] attribute = new int[2];
			attribute[0] = indexCluster;
			attribute[1] = indexItem;
			object[] imageLink = (object[])itemLink[6];
            
			//- First check for sponsor link
			if (imageLink == null)
			{
			  object[] linkHeader = (object[])itemLink[7];
			  if (linkHeader != null)
			  {
			    imageLink = (object[])linkHeader[5];
			  }//- actionLink
			}//- imageLink == null

			//- Sponsor or Display
			if (imageLink != null)
			{
				// buildImageHolder may return null here, for example when the image data is
				// neither bytes nor a string. That null is passed on to the IconControl as it is.
				ImageHolder image = buildImageHolder(imageLink, SearchManager2.getAdvertisementImageWidth(), SearchManager2.getAdvertisementImageHeight(), null, true, false, false);
				renderAdvertisementAsDisplay(l, item, attribute, image);
				return true;
			}//- Display
      renderAdvertisementAsP4P(l, item, attribute);
			return true;
		}//- Render an item
		
		private void renderAdvertisementAsDisplay(Layout l, object[] item, int[] attribute, ImageHolder image) {
			IconControl control = new IconControl(image, 8);
			control.setActionId(ACTION_OPEN_AD);
			control.setAttribute(attribute);
			l.addChild(control);
		}//- Display ad
    
		/// <summary>
		/// The text is the prefix string followed by the title from item[4][0]. A second, styled
		/// line with item[4][4] is added only when that review text is non-empty. The row uses the
		/// advertisement background color.
		/// </summary>
		private void renderAdvertisementAsP4P(Layout l, object[] item, int[] attribute) {
			object[] tracker = (object[])item[4];
			string text       = (string)tracker[0];
      string textReview = (string)tracker[4];
      bool show_review = (textReview != null && textReview.Length != 0);

      StringBuffer builder = new StringBuffer();
      builder.append(Str.t[1151]);
      builder.append(' ');
      builder.append(text);
      if (show_review)
      {
        builder.append('\n');
        builder.append("\u001BS:1\u001B");
        builder.append("\u001BF:"+ 0 + "\u001B");
        builder.append(textReview);
        builder.append("\u001BS0\u001B");
      }

			FTIControl control = new FTIControl(builder.ToString(), null, 2, ResolutionSkinData.general_advertisement_background_color, 1);
			control.setActionId(ACTION_OPEN_AD);
			control.setAttribute(attribute);
			l.addChild(control);
		}//- Render ad as sponsored link
		
		/// <summary>
		/// The text is the category's type-8 string in the overview and the type-9 string
		/// otherwise, both for the given total. A sub-category replaces it with fixed strings. In
		/// the overview the button opens the cluster. Otherwise it is ACTION_NEXT_PAGE, which reads
		/// the paging state data and ignores the attribute.
		/// </summary>
		private void renderMoreButton(Layout l, string category, string subCategory, int indexCluster, bool overview, bool incompletePage, long total)
		{
		    // Loads sm_arrowRightIcon, which is used in the button's image array.
		    initializeIcons();
			string buttonText = this.m_manager.getCategoryConfigStringByType(category, total, 8);
			
			if (!overview)
			{
				buttonText = this.m_manager.getCategoryConfigStringByType(category, total, 9);
			}
			
			if (subCategory != null)
			{
			  if (overview)
			  {
			    buttonText = Str.t[1187];
			  }
			  else
			  {
			    buttonText = Str.t[1200];
			  }
			} //-subCategory
			
			StringBuffer builder = new StringBuffer();
			builder.append(buttonText);
			builder.append(" \u001BI:0\u001B ");
			int[] attr = new int[2];
			attr[0] = indexCluster;
			attr[1] = -1;
			
			FTIControl control = new FTIControl(builder.ToString(), new ImageHolder[]{sm_arrowRightIcon}, 3, -1, 1);
			control.setHorizontalAlignment(2);
			control.setActionId(overview ? m_manager.getCategoryActionOpenCluster(category) : ACTION_NEXT_PAGE);
			control.setAttribute(attr);
			l.addChild(control);
		}//- Render 'See more' button
		
		/// <summary>
		/// Accepts three kinds of input: icon metadata as an object array (data 4, preview 5,
		/// signature 6, preview overlay 13), an ImageItem1 (inline data, or else a URL with its
		/// signature), or the raw value itself. Byte data becomes an ImageHolder directly, and
		/// size, overlay and preview are then ignored. A string goes through IconManager. Anything
		/// else returns null.
		/// </summary>
		private ImageHolder buildImageHolder(object icon, int width, int height, string overlay, bool isIcon, bool crop, bool preview) {
            object data=null; // byte[] or String
            object preview_data=null; // byte[] or String
            string sig = null;
            string previewOverlay = null;

			if(icon is object[])
			{
				object[] icon_meta = (object[])icon;
				data = icon_meta[4];
        preview_data = icon_meta[5];
				sig  = (string)icon_meta[6];
		        previewOverlay = (string)icon_meta[13];
			}
			else if(icon is AbstractManager.ImageItem1)
			{
				AbstractManager.ImageItem1 icon_meta = (AbstractManager.ImageItem1)icon;
				if(icon_meta.data != null)
					data = icon_meta.data;
				else
				{
					data = icon_meta.url;
					sig = icon_meta.sig;
				}
			}
			else
				data = icon;
			if(data is byte[])
			{
				return new ImageHolder((byte[])data);
			}
			else if(data is string)
			{
			     ImageHolder holder = com.yahoo.go.app.IconManager.getImageHolder((string)data, sig, overlay, previewOverlay, width, height, crop, isIcon, null, false);
                 // Preview data is set only on the string path when it is requested. It falls back
                 // to the main data when no separate preview was given.
                 if(preview)
                 {
                   if(preview_data == null) holder.setPreviewData(data);
                   else holder.setPreviewData(preview_data);
                 }
				 return holder;
			}
			return null;
		}
		
		/// <summary>
		/// Only in state 7 can there be unsaved changes. They exist when the safe-search checkbox
		/// in the current content differs from the stored safe-search setting.
		/// </summary>
		public override bool hasUnsavedChanges() {
			if(m_currentState == 7) {
				bool enableSafeSearch = RallaLin.checkBoxValue((Layout)RallaLin.s_navContent.getContent(), EXT_ACTION_SAFE_SEARCH_ON); 
				return !(enableSafeSearch == SearchManager2.getSafeSearchSetting());
			}
			return false;
		}
	}
}
