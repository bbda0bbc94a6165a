using javaNet.io;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.browser;
using com.yahoo.go.browser.client;
using com.yahoo.go.net;
using com.yahoo.go.util;
using com.yahoo.go.skinui;


namespace com.yahoo.go.app
{
public partial class FlickrPanel:PanelController ,ILayoutListener ,ITicketListener ,IKeyListener ,IIdleTimeListener
{
    #region Fields

        private void onFlickrSignupCompleted()
        {
			myFlickrManager.setForceCheckForPCChanges(true);
			m_signUpMode = 0;
			string displayText = Str.t[164];
			string[] args = new string[] {m_currentSignUpFlickrUsername};
			displayText = Util.buildString(displayText, args);
			smFreeAllStates(0);
			m_statedata_manualRefresh = true;
			smPushFlickrState(0,-1,getCurrentStateData());
			showMessage(TYPE_NOTIFY ,displayText,new int[]{0});
        }

		//////////////////////////////
		// Loading title (status bar)
		
		private void resetStatusBarTitle()
        {
			if (m_loadingTitle != null)
			{
				m_loadingTitle = null;
				if (isActivePanel())
				{
					RallaLin.setStatusBarTitle(ToString());
				}
			}
		}
		#endregion Fields

    #region Methods

        public override void  errorHandler(int state)
        {
			bool bResetFlickrState = true;
			
			try {
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            removeMessage();
            
            if (m_currentState == EXT_STATE_SEARCH_RESULTS)
            {
				bool bSuccess = setPreviousScreen(-1);
				if (!bSuccess)
	            {
		            smFreeAllStates();
                }
            }


			switch (state) {
				case 29:
				{
					smPushFlickrState(STATE_PHOTO_DETAIL, -1, 0, getCurrentStateData());
				}break;
				
				case STATE_ERROR:
				{
					if (m_currentState != 0) // if not widget.center
					{
						smPopCurrentWidget();
					}
					m_loadingTitle = null;
					RallaLin.setStatusBarTitle(getTitle());
					bResetFlickrState = false;
				}break;
				
				default:
                    if (state == -1)
                    {
						smFreeAllStates();
                    }
                    else
                    {
                        smResetFlickrState(state, 0);
                    }
				break;
			}
			m_waitingScreenId = 0;
            if (isActivePanel())
            {
                if (bResetFlickrState)
                    RallaLin.s_rallalin.updateContent();
            }
			} catch (System.Exception t) {
				#if DEBUG
				myFlickrManager.writeDebugLog(t);
				#endif
			}
        }

        public override void  selectionChanged(Layout layout, Component item)
        {
            switch (m_currentState)
            {
                case STATE_VIEW_COMMENTS: // comments
                {
					#region Landscape
                    #if !PORTRAIT_UI
                    try
                    {
						if (layout != null && layout.getAttribute() != null 
						    && item != null)
						{
							bool bICanDelete = ((Boolean)layout.getAttribute()).booleanValue();
							Vector v = new Vector();
							Command[] cmds = layout.getCommands();
							if (cmds != null)
							{
								Command cmdTag = PanelController.id2cmd(CMD_FLICKR_COMMENT_NEXT_DETAIL_PAGE);
								Command cmdDesc = PanelController.id2cmd(CMD_FLICKR_COMMENT_PREV_DETAIL_PAGE);
								for (int i = 0; i < cmds.Length; i++)
								{
									if ((cmds[i] == cmdTag) || (cmds[i] == cmdDesc))
									{
										v.addElement(cmds[i]);
									}
								}
							}
							
							if (item != null && item.getAttribute() != null && item.getActionId() == ACTION_COMMENTS_CONTACTS)
							{
								bool bCanDelete = false;
								object[] item_data = (object[])item.getAttribute();
                                string myId = myFlickrManager.getUserId();
                                if (myId != null && myFlickrManager.getUserLoginStatus(Ticket.createOfflineTicket(), false) == FlickrManager.USER_STATUS_LOGGED_IN_YAHOO_FLICKR)
                                {
                                    if (myFlickrManager.isMyOwnerId(m_statedata_pOid))
                                    {
                                        bCanDelete = true;
                                    }else if (myFlickrManager.getUserId().Equals(item_data[1]))
                                    {
                                        bCanDelete = true;
                                    }

                                    if (bICanDelete)
                                    {
                                        v.addElement(PanelController.id2cmd(CMD_FLICKR_DELETE_PHOTO));
                                    }

                                    if (bCanDelete)
                                    {
                                        v.addElement(PanelController.id2cmd(CMD_FLICKR_COMMENT_DELETE_COMMENT));
                                    }
                                }
								m_statedata_commentId = (string)((object[])item.getAttribute())[0]; 
							}
							v.addElement(PanelController.id2cmd(MYPHOTOS_ADD_COMMENT));
							v.addElement(PanelController.id2cmd(PanelController.CID_BACK));
							cmds = new Command[v.size()];
							v.CopyTo(cmds);
							layout.setCommands(cmds);
						}
                    }catch (System.Exception t)
                    {
						#if DEBUG
						myFlickrManager.writeDebugLog(t);
						#endif
                    }
                    #endif
					#endregion Landscape
                    break;
                }
                case FlickrPanel.STATE_WIDGET_CENTER: // widget center 
                    if (layout.getSelectedIndex() >= 0)
                        m_selectedWidgetCenterIdx = layout.getSelectedIndex();
                    break;
                case FlickrPanel.STATE_INVITE: // invite
					
                    #region Landscape
					if (PhoneConstants.Landscape_UseCSKSolution)
					{
						if (item != null && item.getActionId() == ACTION_REMOVE_RECIPIENT)
						{
							layout.setCommands(PanelController.id2cmd(new int[]{606, 595, 13}));
						}
						else if ((m_recipient != null) && m_recipient.size() > 0)
						{
							layout.setCommands(PanelController.id2cmd(new int[]{595, 13}));
						}
						else
						{
							layout.setCommands(PanelController.id2cmd(new int[]{13}));
						}
					}
                    #endregion Landscape
                    break;
            }
        }

        public override void  selectionExceeds(Layout layout, bool bTop)
        {
			if ((m_ContSearchPopup != null) && ((RallaLin.s_rallalin.peekComponent() == m_ContSearchPopup) && (layout != null) && !bTop))
            {
                layout.selectItem(layout.getPrevSelectableItem(layout.size() - 1));
            }
        }

        private string getDisplayName(string filePath)
        {
            if (filePath != null)
            {
                return filePath.Substring(filePath.LastIndexOf('/', filePath.Length - 1) + 1);
            }
            return null;
        }

        private void startPhotoUpload()
        {
            if (m_upload_num_selected_images <= 0)
            {
                DialogBox.Show(this, Str.t[Str.PLEASE_SELECT_ONE_MORE_PHOTOS_FOR_UPLOAD], new Command[] {RallaLin.s_cmdOK}, false);
                return ;
            }
            askManagerToUploadData();
            smPushFlickrState(STATE_UPLOAD_METADATA_LIST, -1, 0, getCurrentStateData());
            if (isActivePanel())
            {
                RallaLin.s_rallalin.updateContent();
            }
        }

        private void askManagerToUploadData()
        {
            m_upload_InProgress = true;
            if (m_upload_grid_layout != null)
            {
                Vector items = new Vector(2, 2);
			
                resetUploadCounts(false, false, false);
			
                if (m_upload_grid_layout.elementAt(0) is ImageWidget)
                {
                    ImageWidget imageHolder = (ImageWidget)m_upload_grid_layout.elementAt(0);
                    byte[] imageStates = imageHolder.getImageStates();
                    if (imageStates != null)
                    {
                        for (int i = imageStates.Length - 1; i >= 0; i--)
                        {
                            if ((imageStates[i] & 1) != 0)
                            {
                                m_upload_num_of_items++;
                                try 
                                {
									string file_name = (string)imageHolder.getAttribute(i);
									// keep the items in the same order as they are in the grid
									items.addElement(new object[]{ imageHolder.getImageHolder(i).getImage(), getDisplayName(file_name),
                                                        null, file_name, null, new Integer(1), null});
                                    Ticket ut = Ticket.getUserTicket(STATE_UPLOAD_DONE);
                                    ut.flags |= STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT;
									myFlickrManager.uploadPhoto(ut, file_name, "image/jpeg; charset=utf-8");
								}
								catch (System.Exception t)
								{
									#if DEBUG
									myFlickrManager.writeDebugLog(t);
									#endif
									m_upload_num_of_items--;
								}
                            }
                        }
                        m_upload_items = new object[items.size()];
                        items.CopyTo(m_upload_items);
                    }
                }
            }
            m_upload_grid_layout = null;
        }

        private void handleTicketUpdateUploadStatus(Ticket ticket, int errorCode)
        {
            lock (this)
            {
                
                if (!PhoneConstants.NoLocalPhotoSupport)
                {
                    int ticketStateId = Ticket.getTicketStateID(ticket);
                    if (ticketStateId == STATE_UPLOAD_DONE)       /* file upload */
                    {
                        m_upload_num_processed++;
                        if (errorCode == com.yahoo.go.app.protocol.AbstractManager.TICKET_RC_SUCCESS)
                        {
                            m_upload_num_completed++;
                        }
                        if (m_upload_num_processed == m_upload_num_of_items)
                        {
                            /* all items uploaded */
                            if (m_currentState == FlickrPanel.STATE_UPLOAD_PROGRESS || m_currentState == FlickrPanel.STATE_UPLOAD_METADATA_LIST)
                            {
                                setUploadStatusBar();
                            }
                            if (m_upload_metadataDoneClicked)
                            {
                                if (m_currentState == FlickrPanel.STATE_UPLOAD_PROGRESS || m_currentState == FlickrPanel.STATE_UPLOAD_METADATA_LIST)
                                {
                                    RallaLin.setStatusBarTitle(Str.t[Str.UPLOAD_DONE]);
                                }
                                m_sWaitMessage = Str.t[155];
                                if (isActivePanel() && m_currentState == FlickrPanel.STATE_UPLOAD_PROGRESS)
                                {
                                    RallaLin.s_rallalin.updateContent();
                                }
                                return ;
                            }
                        }
                        else
                        {
                            m_sWaitMessage = Util.buildString(Str.t[Str.UPLOADING_PHOTOS_COUNT], new object[] {Integer.ToString(m_upload_num_completed), Integer.ToString(m_upload_num_of_items)});
                            if (m_currentState == FlickrPanel.STATE_UPLOAD_PROGRESS)
                            {
                                RallaLin.setStatusBarTitle(Str.t[Str.UPLOAD_DONE]);
                            }
                            else if (m_currentState == FlickrPanel.STATE_UPLOAD_METADATA_LIST)
                            {
                                RallaLin.setStatusBarTitle(m_sWaitMessage);
                            }
                            if (isActivePanel() && m_currentState == FlickrPanel.STATE_UPLOAD_PROGRESS)
                            {
                                RallaLin.s_rallalin.updateContent();
                            }
                            return ;
                        }
                    }
                    else if (ticketStateId == STATE_UPLOAD_METADATA_DONE)     /* last step */
                    {
                        m_upload_meta_num_processed++;
                        if (errorCode == com.yahoo.go.app.protocol.AbstractManager.TICKET_RC_SUCCESS)
                        {
                            m_upload_meta_num_completed++;
                        }
                        else if (errorCode == com.yahoo.go.app.protocol.AbstractManager.TICKET_RC_SERVER_ERROR_USAGE)
                        {
                            m_upload_meta_quotaError = true;
                        }
                        if (m_upload_meta_num_processed == m_upload_num_of_items)
                        {
                            m_sWaitMessage = null;
                            if (m_upload_meta_num_processed > m_upload_meta_num_completed)
                            {
                                int failedCount = (m_upload_meta_num_processed - m_upload_meta_num_completed);
                                string msg = Util.buildString((m_upload_meta_quotaError ? Str.t[Str.FAILED_TO_ADD_DETAILS_OVER_QUOTA] : Str.t[Str.FAILED_TO_ADD_DETAILS]), new object[] {Integer.ToString(failedCount)});
                                showMessage(TYPE_NOTIFY, msg, new int[] {STATE_WIDGET_CENTER});
                            }
                            else
                            {
                                myFlickrManager.setForceCheckForPCChanges(true);
                                showMessage(TYPE_NOTIFY, Str.t[Str.FLICKR_PHOTOS_UPLOADED], new int[] {STATE_WIDGET_CENTER});
                            }
                            resetUploadCounts(true, true, true);
                            m_upload_InProgress = false;
                        }
                        return ;
                    }
                }
            }
        }

        private void setUploadStatusBar()
        {
            RallaLin.setStatusBarTitle(Str.t[Str.UPLOAD_DONE]);
        }

        private void resetUploadCounts(bool aResetLayout, bool aResetItems, 
			bool aResetTarget)
        {
            m_upload_num_of_items = 0;
            m_upload_num_completed = 0;
            m_upload_num_processed = 0;
            m_upload_meta_num_completed = 0;
            m_upload_meta_num_processed = 0;
            m_upload_meta_quotaError = false;
            m_upload_metadataDoneClicked = false;
            if (aResetItems)
            {
                m_upload_items = null;
                m_upload_num_selected_images = 0;
            }
            if (aResetTarget)
            {
                m_upload_target = null;
            }
            if (aResetLayout)
            {
                m_upload_meta_item_idx = 0;
            }
        }

        private void handleUploadDoneCommand()
        {
            if (!PhoneConstants.NoLocalPhotoSupport)
            {
                m_upload_metadataDoneClicked = true;
                if (m_upload_num_processed == m_upload_num_of_items)
                {
                    RallaLin.setStatusBarTitle(Str.t[Str.UPLOAD_DONE]);
                }
                m_sWaitMessage = null;
                for (int i = 0; i < m_upload_items.Length; i++)
                {
                    myFlickrManager.addPhotoDetailsAfterUpload(Ticket.getUserTicket(STATE_UPLOAD_METADATA_DONE), (string)((object[])m_upload_items[i])[3], m_upload_target, (string)((object[])m_upload_items[i])[1], (string)((object[])m_upload_items[i])[2], (string)((object[])m_upload_items[i])[4], ((Integer)((object[])m_upload_items[i])[5]).intValue());
                }
                m_sWaitMessage = Str.t[160];
                PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, FlickrPanel.STATE_UPLOAD_PROGRESS, 0), -1, getCurrentStateData(), 0);
                RallaLin.s_rallalin.updateContent();
            }
        }
		
		/// <summary>
		/// Shows the loading title (status bar) if a ticket is created
        /// with the loading screen flag set.
		/// </summary>
		private void setLoadingTitleForOutgoingTicket(Ticket ticket, string title)
		{
            if ((ticket.flags & Ticket.NETWORK) ==
                Ticket.NETWORK)
            {
                m_loadingTitle = title;
                if (isActivePanel())
                {
                    RallaLin.setStatusBarTitle(m_loadingTitle);
                }
            }
		}
        public override short getPlacementID()
        {
            return STATEFLAG_HIDE_ONESEARCH;
        }

        /// <summary>
        /// Handle: "search call"
        /// called when search results should be displayed
        /// This is slightly different than onesearch: allow for returning search to the source.
        /// and not to generate lru searches </summary>
        /// <param name="searchStateData"> contains new fresh search to be set
        /// can pass null to : re search with the same parmeter
        /// or a previous stored search state data</param>
        /// <param name="toFullScreen"> indicate if to show the search results as full screen or as a gird view </param>
        private void onClusteredSearchCall(object searchStateData, bool toFullScreen)
        {
			if (
					(searchStateData != null) && 
					(searchStateData is object[]) &&
					(((object[])searchStateData).Length == 
					8)) 
			{
            do
            {
                m_statedata_gridViewStartIdx = 1;	// restore pos in search result to the beginning.
                m_refreshClusterSearchResults = true;
                object[] flkrSearchData = myFlickrManager.parseReferenceForSEARCHRESULTS((object[])searchStateData);
                if (flkrSearchData == null)
                {
                    break; // no result to be displayed
                }

                m_statedata_searchText = (string)flkrSearchData[0];
                m_statedata_searchFilter = (string)((object[])searchStateData)[5];//store the filter of this search
                m_statedata_aid = "search";
                m_statedata_oid = m_statedata_aid;
				
				//Locationinfo
				SearchManager2 source = (SearchManager2)((object[])searchStateData)[11];
				if (Util.isEmpty(m_statedata_searchText) && source != null)
				{
				  if (source.isSpecialSearchNeighborhoodGuide() || source.isSpecialSearchTodayInTheCity())
				  {
					object[] locationData = source.getCurrentSearchLocation();			  
					if ((locationData != null) && (locationData[Util.LOC_CITY] != null))
					{
						
					  string searchContentText = (string)locationData[Util.LOC_CITY];
					  // Add the region (if present)
					  if (locationData[Util.LOC_STATE] != null)
					  {
						  StringBuffer searchContentTextBuffer = new StringBuffer((javaNet.lang.String)searchContentText);
						  searchContentTextBuffer.append(", ");
						  searchContentTextBuffer.append(locationData[Util.LOC_STATE]);
						  searchContentText = searchContentTextBuffer.ToString();
					  }
					  m_statedata_searchText = searchContentText;
					}
				  }
				}
				
				if (toFullScreen)
				{
					// as much as a gird view is loaded we have a list of pids, and we 
					// can show the first of which
					m_statedata_pid = (string)((object[])flkrSearchData[1])[0]; 
					m_statedata_gridPids = (string[])flkrSearchData[1];  
				}

            }
            while (false);
	    }
        PanelController.smSetStateData(getCurrentStateData());
        }

        /// <summary>
        /// create search data for interpanel calls </summary>
        /// <param name="aSearchTerm"> </param>
        /// <param name="aContext">
        /// @return </param>
        private object[] createSearchData(string aSearchTerm, string aContext, string aUserId, string aUsername, bool aAddToLRU)
        {
            object[] searchData = new object[8];
            Vector ExtraParameters = new Vector();
            if (aUserId != null)
            {
                ExtraParameters.addElement(new string[]{SEARCH_USERID, aUserId});
            }

            if (aUsername != null)
            {
                ExtraParameters.addElement(new string[]{SEARCH_USERNAME, aUsername});
            }

            searchData[1] = aContext;
            searchData[2] = ExtraParameters;
            searchData[0] = aSearchTerm;

            searchData[5] = aAddToLRU ? Boolean.TRUE : Boolean.FALSE;

            return searchData;
        }
        
        // ------------------------------------------------------------------------
        // - handle VK input:
        //   Based on the current state- will perform
        //   a command
        // ------------------------------------------------------------------------

        /// <summary>
        /// handles the Call (Green VK)
        /// This is called only when the panel is active
        /// @return </summary>
        public override bool handleCallKey()
        {
            if (m_currentState == STATE_FULL_SCREEN || m_currentState == EXT_STATE_FULL_SCREEN)
            {
                restoreCmdAndStatusBars();
                smResetFlickrState(0, 0);
            }
            return false;
        }
        
        public override void handleDeleteKey()
        {
            if (!isActivePanel())
            {
                return;
            }
            switch (m_currentState)
            {
                case EXT_STATE_MY_PHOTOS:
                case STATE_MY_PHOTOS:
                {
                    Layout contentLayout = (Layout)RallaLin.s_navContent.getContent();
                    if (contentLayout.elementAt(0) is ImageWidget)
                    {
                        ImageWidget imageWidget = (ImageWidget)contentLayout.elementAt(0);
                        if (imageWidget == null || imageWidget.getSelectedSubItemIndex() < 0)
                        {
                            break;
                        }
                        int imageWidgetActionId = imageWidget.getActionId();
                        if (imageWidgetActionId == ACTION_PREVIOUS_PHOTOS || imageWidgetActionId == ACTION_NEXT_PHOTOS)
                        {
                            return;
                        }
                        string itemActionParams = (string)((object[])imageWidget.getAttribute())[FlickrManager.IDX_PHOTO_PID];
                        if (("-1").Equals(itemActionParams))
                        {
                            return;
                        }
                        m_statedata_pid = itemActionParams;
                        onDeletePhoto(false);
                    }
                    break;
                }
                case STATE_PHOTO_DETAIL:
                {
                    if (m_statedata_pOid == null || !m_statedata_pOid.Equals(myFlickrManager.getUserId()))
                    {
                        break;
                    }
                    onDeletePhoto(false);
                    break;
                }
                case STATE_DELETE_MULTIPLE:
                {
                    Layout layout = (Layout)RallaLin.s_navContent.getContent();
                    if (layout.elementAt(0) == null)
                    {
                        return;
                    }
                    onCA_Delete(layout, layout.elementAt(0));
                    break;
                }
                case STATE_VIEW_COMMENTS:
                {
                    Layout contentLayout = (Layout)RallaLin.s_navContent.getContent();
                    Component curSelection = contentLayout.getSelectedItem();
                    if (curSelection != null && curSelection.getAttribute() != null 
					    && curSelection.getActionId() == ACTION_COMMENTS_CONTACTS)
					{
                        object[] item_data = (object[])curSelection.getAttribute();
                        if (myFlickrManager.canDeleteComment(m_statedata_pOid, item_data))
						{
							onDeleteComment();
						}
					}					
                    break;
                }
            }
        }

        public override bool isManagerInstanceUsed(com.yahoo.go.app.protocol.AbstractManager manager)
        {
			return manager == myFlickrManager; 
        }


        public override void freePanelResources()
        {
        }

        public override void doBrowserCall(BrowserPanel panel, string type, string[] params_Renamed)
        {
            if ((panel == m_browserPanel) && !handleBrowserCall(panel, type, params_Renamed))
            {
                closeBrowser();
                if (isActivePanel())
                {
                    RallaLin.s_rallalin.updateContent();
                }
            }
        }

        public override string getOneSearchContext()
        {
            switch (m_currentState)
            {
                case STATE_PHOTO_DETAIL: 
                case FlickrPanel.STATE_UPLOAD_METADATA_LIST: 
                case FlickrPanel.STATE_UPLOAD_PROGRESS: 
                case 72: 
                case EXT_STATE_FLICKR_SIGNUP: 
                    return null;

                default: 
                    if (currentLoadingScreen != null)
                        return null;
                    return SearchManager2.SEARCH_CONTEXT_FLICKR;
            }
        }

        public override string getCarouselImageName()
        {
            return "yicon://image/flickr";
        }

        public override void switchResolution()
        {
            MAX_PICS_ON_GRID = RallaLin.s_thumbsInRow * ResolutionSkinData.NumOfThumbRows;
            myFlickrManager.setFullScreenPrefix();
            this.m_upload_grid_layout = null;
            if (isActivePanel())
            {
                RallaLin.s_rallalin.updateContent();
            }
            if (ResolutionSkinData.ResolutionSwitchNeedToRecreatePanel)
            {
                if (isInFullscreen())
                {
                    restoreCmdAndStatusBars();
                }
            }
        }

        private bool checkSupportLocalPhoto() 
        {
            if (RallaLin.s_rallalin.checkForFileAccess() != RallaLin.PIM_OR_FILE_NOT_ALLOWED) 
            {
                return true;
            }
            return false;
        }

        public virtual void setNotificationIcons(int notifType)
        {
            /* Update the cached data as well so the changes are reflected */
            if (myFlickrManager.m_cachePCChannelStates != null)
            {
                if (notifType == FlickrManager.IDX_PC_CHANNELS_RECENTACTIVITY)
                {
                    myFlickrManager.m_cachePCChannelStates[4] = true;
                }
                else if (notifType == FlickrManager.IDX_PC_CHANNELS_CONTACTSPHOTOS)
                {
                    myFlickrManager.m_cachePCChannelStates[1] = true; // new
                }
            }

            myFlickrManager.setForceCheckForPCChanges(true);
            if (isActivePanel() && m_currentState == STATE_WIDGET_CENTER)
                RallaLin.s_rallalin.updateContent();
        }

        /// <summary>
        /// Convert the old alien state data for the new implementation of flickr panel.
        /// This is panel specific because it is based on the previous flickr panel implementation.
        /// @return
        /// </summary>
        private object[] convertAlienStateData(object incomingData)
        {
            if (incomingData == null)
            {
                return getDefaultStateData();
            }
            else if (incomingData is ContactsManager.ContactItem1)
            {
                object[] ret = getDefaultStateData();
                ret[0] = ((ContactsManager.ContactItem1)incomingData).email;
                ret[4] = ((ContactsManager.ContactItem1)incomingData).nick;
                ret[1] = ((ContactsManager.ContactItem1)incomingData).email;
                ret[2] = ((ContactsManager.ContactItem1)incomingData).email;
                return ret;
            }
            else if (incomingData is object[] && ((object[])incomingData).Length == 15)
            {
                object[] ret = getDefaultStateData();
                ret[5] = ((object[])incomingData)[11];
                ret[1] = ((object[])incomingData)[4];

                return ret;
            }

            return verifyStateData(incomingData);
        }

        private object[] verifyStateData(object incomingData)
        {
            if (incomingData != null && incomingData is object[] && ((object[])incomingData).Length == STATE_DATA_ARRAY_SIZE)
            {
                return (object[])incomingData;
            }
            return getDefaultStateData();
        }

        public override Component getStateContent(object[] usi, object data)
        {
            object[] navigationLocation = verifyStateData(data);

            bool isReEntering = ((Boolean)navigationLocation[IDX_STATE_DATA_REFRESH]).booleanValue();

            object[] stateData = navigationLocation;
            navigationLocation[IDX_STATE_DATA_REFRESH] = Boolean.FALSE;

            restoreSavedStateData(stateData);
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            SkinManager.inst().setOverlay(null, 0, 0);

            if (m_waitingScreenId == 1)
            {
                return PanelController.createAnimLoadingScreen(4, new string[] {m_sWaitMessage}, false, this, this);
            }
            if (m_waitingScreenId == 2)
            {
                return PanelController.createAnimLoadingScreen(PanelController.TYPE_FLICKR_UPLOAD, null, false, this, this);
            }

            switch (m_currentState)
            {
                case 0:
                {
                    return createScreenWidgetCenter(isReEntering);
                }
                case 3:
                case 4:
                case 5:
                case 6:
                case 18:
                case 24:
                case 31:
                case 80:
                case 96:
                case 99:
                case 102:
                {
                    return createScreenGridView(stateData, 0, isReEntering, false);
                }
                case 12:
                case 94:
                {
                    return createScreenSettings(false);
                }
                case 251:
                {
                    return createScreenSettings(true);
                }
                case 82:
                case 95:
                {
                    return createScreenFullScreenImage(stateData, isReEntering);
                }
                case 7:
                {
                    return createScreenPhotoDetail(m_statedata_aid, m_statedata_pid, isReEntering);
                }
                case 79:
                {
                    return createScreenFullDescription(stateData, isReEntering);
                }
                case 19:
                {
                    return createScreenUploadingPhotos();
                }
                case 63:
                {
                    return createScreenUploadProgress();
                }
                case 32:
                case 33:
                {
                    return createScreenPrivacy();
                }
                case 71:
                {
                    return createScreenInviteType();
                }
                case 67:
                {
                    return createScreenInvite();
                }
                case 28:
                {
                    return createScreenViewComments(stateData, isReEntering);
                }
                case 35:
                {
                    return createScreenSetSelector(stateData, null, isReEntering);
                }
                case 87:
                case 97:
                {
                    return createScreenSetSelector(stateData, m_statedata_contactOid, isReEntering);
                }
                case 72:
                case 98:
                {
                    return createScreenFlickrSignup();
                }
                case 73:
                case 74:
                case 101:
                {
                    return createScreenActivity(stateData, m_currentState, isReEntering);
                }
                case 83:
                {
                    return createScreenAbout();
                }
                default:
                {
                    PanelController.smFreeAllStates();
                    return new Layout();
                }
            }
        }
		
		// -----------------------------------------
		// This section handles saving and restoring the current state data
		
		/// <summary>
		/// Save the current content of the internal state variables, such that
		/// information about the current state of the flickr application can be
		/// restored before the state of the application is destroyed.
		/// @return
		/// </summary>
		private object getCurrentStateData()
		{
			object[] stateData = new object[18];
			
			stateData[0] = m_statedata_aid;
			stateData[1] = m_statedata_oid;
			stateData[2] = m_statedata_contactOid;
			stateData[3] = m_statedata_oName;
			stateData[4] = m_statedata_aName;
			stateData[5] = m_statedata_pid;
			stateData[6] = m_statedata_pOid;
			stateData[7] = m_statedata_commentId;
			stateData[13] = new Integer(m_statedata_currentCommentsStartIdx);
			stateData[8] = m_statedata_gridPids;
			stateData[9] = new Integer(m_statedata_gridViewStartIdx);
			stateData[10] = new Integer(m_statedata_gridViewSelectedIdx);
			stateData[11] = new Integer(m_statedata_contactTypeFlags);
			stateData[12] = new Integer(m_statedata_inviteRecipientIdx);
			stateData[15] = m_statedata_searchText;
			stateData[16] = m_statedata_searchFilter;
			
			stateData[17] = new Boolean(m_statedata_manualRefresh);
			
			return stateData;
		}
		
		/// <summary>
		/// Create a new data array containing the default state of the application.
		/// @return
		/// </summary>
		public static object[] getDefaultStateData()
		{
			object[] stateData = new object[18];
			
			stateData[0] = "-1";
			stateData[1] = "-1";
			stateData[2] = "-1";
			stateData[3] = "-1";
			stateData[4] = "";
			stateData[5] = "-1";
			stateData[6] = "-1";
			stateData[7] = "-1";
			stateData[13] = new Integer(1);
			stateData[8] = null;
			stateData[9] = new Integer(1);
			stateData[10] = new Integer(0);
			stateData[11] = new Integer(0);
			stateData[12] = new Integer(-1);
			stateData[15] = "-1";
			stateData[16] = "-1";
			stateData[17] = new Boolean(false);
			
			return stateData;
		}
		
		private void restoreSavedStateData(object [] stateData)
		{
			m_statedata_aid = (string)stateData[0];
			m_statedata_oid = (string)stateData[1];
			m_statedata_contactOid = (string)stateData[2];
			m_statedata_oName = (string)stateData[3];
			m_statedata_aName = (string)stateData[4];
			m_statedata_pid = (string)stateData[5];
			m_statedata_pOid = (string)stateData[6];
			m_statedata_commentId = (string)stateData[7];
			m_statedata_currentCommentsStartIdx = ((Integer)stateData[13]).intValue();
			m_statedata_gridPids = (string [])stateData[8];
			
			m_statedata_searchText = (string)stateData[15];
			m_statedata_searchFilter = (string)stateData[16];
			
			m_statedata_gridViewStartIdx = ((Integer)stateData[9]).intValue();
			m_statedata_gridViewSelectedIdx = ((Integer)stateData[10]).intValue();
			m_statedata_contactTypeFlags = ((Integer)stateData[11]).intValue();
			m_statedata_inviteRecipientIdx = ((Integer)stateData[12]).intValue();
			
			m_statedata_manualRefresh = ((Boolean)stateData[17]).booleanValue();
		}

        public override void enteringState(object[] currentUsi, object data, object[] previousUsi,
            int returnValue, object returnData, int stateAction, int flags, bool visible)
        {
            int next_state = smGetUSIStateId(currentUsi);

            int prev_state = smGetUSIStateId(previousUsi);

            int mode = smGetUSIModeId(currentUsi);
            if (next_state == FlickrPanel.STATE_INVITE)
            {
                if (stateAction == PanelController.STATEACTION_POPPED && returnData != null)
                {
                    addInviteRecipients(returnData);
                }
            }
            else if (next_state == FlickrPanel.STATE_UPDATE_LOCAL_GRID)
            {
                m_upload_items = null;
                m_upload_num_selected_images = 0;
                m_upload_grid_layout = null;
                m_statedata_gridPids = null;
                myFlickrManager.freeResources(STATEFLAG_HIDE_ONESEARCH);
            }
            else if (next_state == EXT_STATE_SEARCH_RESULTS)     /* cluster search call */
            {
                if (stateAction == PanelController.STATEACTION_PUSHED)
                {
                    this.onClusteredSearchCall(data, false);
                }
            }
            else if (next_state == EXT_STATE_FULL_SCREEN)
            {
                if (PanelController.smGetUSIModeId(currentUsi) == EXT_STATEMODE_FULL_SCREEN_FROM_SEARCH)
                {
                    if (stateAction == PanelController.STATEACTION_PUSHED)
                    {
                        this.onClusteredSearchCall(data, true);
                    }
                }
                else
                {
                    object[] stateData = convertAlienStateData(data);
                    stateData[0] = "dynamicalbumlatestphotos";
                    PanelController.smSetStateData(stateData);
                }
            }
            else if (next_state == EXT_STATE_CONTACTS_ALBUM_SEL)     /* called from cp images*/
            {
                if (stateAction == PanelController.STATEACTION_PUSHED)
                {
                    PanelController.smSetStateData(convertAlienStateData(data));
                }
            }
            else if (next_state == STATE_PHOTO_DETAIL)
            {
                if (flags == STATEMODE_WITH_RETURNDATA)
                {
                    if (returnData != null)
                    {
                        PanelController.smSetStateData(returnData);
                    }
                }
            }
            else if (next_state == EXT_STATE_MY_PHOTOS)     /* called from side menu (my photos) */
            {
                if (stateAction == PanelController.STATEACTION_PUSHED || stateAction == PanelController.STATEACTION_REPLACED)
                {
                    string defaultOwner = FlickrManager.DYNAMIC_ALBUM_PHOTOSTREAM_ID;
                    object[] recentState = getDefaultStateData();
                    recentState[0] = defaultOwner;
                    recentState[4] = Str.t[Str.FLICKR_MY_PHOTOS];
                    PanelController.smSetStateData(recentState);
                }
            }
            else if (next_state == EXT_STATE_MY_PHOTOS_ACTIVITY || next_state == EXT_STATE_CONTACTS_NEWEST_PHOTOS) 
            {
                PanelController.smSetStateData(getDefaultStateData());
            }
            else if (next_state == EXT_STATE_SETTINGS || next_state == STATE_SETTINGS)
            {
                PanelController.smSetStateData(getDefaultStateData());
            }
        }

        public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
        {
            //Not used at the moment
        }
    #endregion
}
}
