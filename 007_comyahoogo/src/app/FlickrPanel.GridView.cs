/*
 * Builds the panel's photo screens one page at a time. createScreenGridView picks a photo source
 * by m_currentState, fetches up to MAX_PICS_ON_GRID records starting at
 * m_statedata_gridViewStartIdx, and stores a title and bubble through persistState. It then hands
 * the page to addGridViewComponentsToLayout for a thumbnail grid or to renderListLayoutForGridView
 * for a list. If the page is empty it returns a no-photos or zero-results screen, and if nothing
 * came back it returns a loading screen. It then sets paging, help and back commands. State 3
 * keeps its built grid in m_upload_grid_layout and reuses it on later calls that are not
 * refreshes.
 */
using System;
using javax.microedition.lcdui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{
	public partial class FlickrPanel:PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
	{
		/// <summary>
		/// Builds the photo screen for the current state: a grid, a list for feed states, a
		/// no-photos screen, a zero-results search screen or a loading screen. It fetches one page
		/// of up to MAX_PICS_ON_GRID photos starting at the 1-based m_statedata_gridViewStartIdx.
		/// With updateOnly set, the fetch runs without the startPage/endPage bracket.
		/// </summary>
		/// <summary>
		/// Adds the photo grid of one page: a thumbnail per photo with its name and action
		/// ACTION_PHOTO_SELECTED, and footers to the next (ACTION_NEXT_PHOTOS) and previous (46)
		/// page. A cell's attribute is its photo record (pid at 11, owner at 4); on the phone
		/// photos screen (its cells are thumbnails) it is the file name, on the multi-delete grid the
		/// photo id, and an upload row (action 28) follows the grid at
		/// position 2, as the selection handling there replaces it. In the multi-delete state every
		/// photo starts with the 'mark for delete' command, and the delete row (action 29) takes
		/// position 2. The layout keeps the screen title as its
		/// attribute.
		/// </summary>
		private Layout addGridViewComponentsToLayout(Layout layout, object[] bins, string[] pids, int totalcount, bool bListview, bool updateOnly)
		{
			// In update mode (the page arrived while its loading screen shows) the content on screen
			// is refilled in place, as createScreenNoPhotosLayout does.
			if (updateOnly && isActivePanel() && RallaLin.s_navContent.getContent() is Layout) {
				layout = (Layout) RallaLin.s_navContent.getContent();
				layout.removeAllElements();
			}
			// Every array below has one slot per fetched record. A photo's name, image, action and
			// attribute share the same index, which is the cell index the grid reports back.
			int count = bins.Length;
			ImageHolder[] images = new ImageHolder[count];
			string[] names = new string[count];
			int[] actions = new int[count];
			object[] attributes = new object[count];
			// Only the multi-delete state gives each cell a command. Other states pass null, which
			// leaves the grid cells without commands.
			object[] imageCommands = (m_currentState == STATE_DELETE_MULTIPLE) ? new object[count] : null;
			for (int i = 0; i < count; i++) {
				actions[i] = ACTION_PHOTO_SELECTED;
				// In state 3 the bins hold ready-made thumbnail Images and the pids hold file
				// names. In every other state each bin is a photo record array, read through
				// getImageHolderFromPhotoObj and IDX_PHOTO_NAME.
				if (m_currentState == 3) {
					// the phone's pictures: their thumbnails (FlickrManager.getLocalPhotos) and file names
					attributes[i] = (pids != null && i < pids.Length) ? pids[i] : null;
					images[i] = new ImageHolder((javax.microedition.lcdui.Image) bins[i]);
					names[i] = getDisplayName((string) attributes[i]);
				} else {
					images[i] = getImageHolderFromPhotoObj((object[]) bins[i]);
					names[i] = (string) ((object[]) bins[i])[IDX_PHOTO_NAME];
					attributes[i] = bins[i];
				}
				// This overwrites the record attribute set just above, so on the multi-delete grid
				// a cell carries only its photo id. A missing or short pids array gives null.
				if (imageCommands != null) {
					imageCommands[i] = COMMANDS_MARK;
					// onDeletePhotos collects the marked cells' attributes as photo ids
					attributes[i] = (pids != null && i < pids.Length) ? pids[i] : null;
				}
			}
			// The page is 1-based and inclusive. For example, start 13 with 12 items and a total
			// of 30 covers items 13 to 24; 24 < 30, so the next footer is shown. A page that
			// starts at 1 gets no previous footer.
			bool hasNext = m_statedata_gridViewStartIdx + count - 1 < totalcount;
			bool hasPrev = m_statedata_gridViewStartIdx > 1;
			// Rounds up to whole rows and never goes below one. For example, 7 photos at 3 per row
			// give (7+2)/3 = 3 rows, and 0 photos still give 1 row.
			int rows = Math.Max(1, (count + RallaLin.s_thumbsInRow - 1) / RallaLin.s_thumbsInRow);
			ImageWidget grid = new ImageWidget(RallaLin.s_thumbsInRow, rows, images, names, actions, attributes,
					hasNext ? Str.t[ 799 ] : null, ACTION_NEXT_PHOTOS, null, hasPrev ? Str.t[ 800 ] : null, ACTION_PREVIOUS_PHOTOS,
					-1, imageCommands, Util.getCSKStringID(), -1, 0);
			grid.setActionId(ACTION_PHOTO_SELECTED);
			grid.setCommandListener(this);
			// Restores the cell selected before the screen was left, so coming back keeps the
			// highlight.
			grid.setPreselectIndex(m_statedata_gridViewSelectedIdx);
			layout.addChild(grid);
			// Only state 3 and the multi-delete state add an action row under the grid. A hidden
			// spacer comes first, so the row lands right after the grid.
			if (m_currentState == 3) {
				layout.addChild(new SpacerControl(3).setVisibility(false));
				ImageHolder iconUpload = IconManager.getImageHolder("yicon://action/upload_coloured", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
				FTIControl upload = new FTIControl(buildItemMarkup(8, true, Str.t[TICKET_ENABLE_ACCOUNT_FIND_USER], null, null), new object[] { iconUpload }, 0, -1, STATEFLAG_HIDE_ONESEARCH);
				upload.setActionId(28);
				upload.setVerticalAlignment(3);
				layout.addChild(upload);
			} else if (m_currentState == STATE_DELETE_MULTIPLE) {
				// the delete row, built as onCA_Delete rebuilds it at position 2 with nothing marked
				layout.addChild(new SpacerControl(3).setVisibility(false));
				ImageHolder iconDelete = IconManager.getImageHolder("yicon://action/delete", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
				FTIControl delete = new FTIControl(buildItemMarkup(8, true, Str.t[976], null, null), new object[] { iconDelete }, 0, -1, STATEFLAG_HIDE_ONESEARCH);
				delete.setActionId(29);
				delete.setVerticalAlignment(3);
				layout.addChild(delete);
			}
			// createScreenGridView reads this attribute back when it reuses the cached state-3
			// layout, to restore the status bar title.
			layout.setAttribute(m_resultPassionTitle);
			// The refilled in-place content is already on screen, so only update mode needs a
			// redraw.
			if (updateOnly) {
				RallaLin.s_rallalin.redrawModifiedContent();
			}
			return layout;
		}

		private Layout createScreenGridView(object currentStateData, int plusIcon , bool refresh, bool updateOnly)
		{
			// plusIcon only changes the first page. It shortens that page's fetch in the fallback
			// branch, lowers endidx, and afterwards steps the start index back by one.
			if (m_statedata_gridViewStartIdx > 1) {
				plusIcon = 0;
			}

			// Clamps the 1-based start index, so zero or a negative value loads the first page.
			if (m_statedata_gridViewStartIdx <= 0) {
				m_statedata_gridViewStartIdx = 1;
			}
				
			object[] cacheObj = null;
			string[] pids = null;
			int totalcount = 0;
			string description = "";
			string price = null;
			string pname = null;

			byte[] bubbleImageInBytes = null;

			// This default ticket serves the favorites, 31, 24, 6, search and fallback branches.
			// State 3 and the contacts branches replace it with their own.
			Ticket ticket = Ticket.getUserTicket(STATE_UPDATE_IMAGE_WIDGET);


			// When NoLocalPhotoSupport is set, nothing is fetched. cacheObj stays null and the
			// method returns the grid loading screen.
			if (m_currentState == 3) {
				if (!PhoneConstants.NoLocalPhotoSupport) {
					m_statedata_aid = "dynamicalbumlocalphotos";

					m_upload_InProgress = false;

					description = Str.t[ 1321 ];
					pname = Str.t[ 158 ];

					// Reuses the grid built earlier unless a refresh is asked for. The title,
					// selection and scroll are restored instead of fetching again.
					if (m_upload_grid_layout != null && !refresh) {
						if(m_upload_grid_layout.getAttribute() != null)
							m_resultPassionTitle = m_upload_grid_layout.getAttribute().ToString();
						RallaLin.setStatusBarTitle(m_resultPassionTitle);
						m_upload_grid_layout.selectItem(m_statedata_gridViewSelectedIdx); // on BACK
						m_upload_grid_layout.setScrollPos(0); // 1st row for onInit
						return m_upload_grid_layout;
					}
					else {
						resetUploadCounts(true, true, true);
					}
					ticket = Ticket.getUserTicket(3);
					AbstractManager.startPage(myFlickrManager);
					// Unlike the other fetches, this call takes a 0-based offset, so start index 1
					// becomes 0.
					object[] t = myFlickrManager.getLocalPhotos(ticket,
							m_statedata_gridViewStartIdx - 1, MAX_PICS_ON_GRID,           // Upload time order
							ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, refresh);
					if (t == null) {
						RallaLin.setStatusBarTitle(Str.t[ 246 ]);
					}
					AbstractManager.endPage();


					if (t != null) {
						// Each fetch returns the same shape: t[0] holds the photo ids, t[1] the
						// photo records and t[2] the total count as an Integer.
						pids = (string[]) t[0];
						cacheObj = (object[]) t[1];
						totalcount = ((javaNet.lang.Integer) t[2]).intValue();
					}
				}
			}
			
			else if (m_currentState == 5 || m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS) {
				ticket = Ticket.getUserTicket(m_currentState);

				m_statedata_aid = "dynamicalbumrecentcontacts";
				description = Str.t[ 1314 ];
				pname = Str.t[ 1156 ];

				// In update mode the startPage/endPage bracket around the fetch is skipped. Every
				// network branch except state 3 follows this rule.
				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				object rawData = myFlickrManager.getPhotos(ticket,
						"dynamicalbumrecentcontacts", "dynamicalbumrecentcontacts",
						"", "", m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh, 9, true, true,false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}
				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
					
					// A short or empty page sets the total to -1. The next command further down
					// then depends on totalcount != -1, so a short contacts page offers no next
					// command.
					if(pids == null || pids.Length <= 0 || pids.Length < MAX_PICS_ON_GRID){
						totalcount = -1; // make sure the screen is not configured for select all
					}
				}
			}
			
			else if (m_currentState == STATE_FAVORITE_PHOTOS) {
				// This album id string matches the one passed to getPhotos below exactly, so both
				// must change together.
				m_statedata_aid = "dynamcalbumfavorites";
				description = Str.t[ 977 ];

				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				
				object rawData = myFlickrManager.getPhotos(ticket,
						"dynamcalbumfavorites", "dynamcalbumfavorites",
						"", "", m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh,  24, false, true,false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}
				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
				}
			}
			
			else if (m_currentState == 31) {
				m_statedata_aid = "dynamicalbuminterestphotos";
				description = Str.t[ 1318 ];

				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				object rawData = myFlickrManager.getPhotos(ticket,
						"dynamicalbuminterestphotos", "dynamicalbuminterestphotos",
						"", "", m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh,  16, false, true,false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}
				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
					
					// When the fetched page reaches past the total, the total is raised to the
					// next multiple, always by at least one page. With MAX_PICS_ON_GRID 12, a
					// total of 25 becomes 25+12-1 = 36, and a total of 24 becomes 36.
					if (cacheObj != null && (m_statedata_gridViewStartIdx + cacheObj.Length) > totalcount) {
						// force paging end on multiples of MAX_PICS_ON_GRID
						totalcount = totalcount + MAX_PICS_ON_GRID - (totalcount % MAX_PICS_ON_GRID);
					}
				}
			}
			
			else if (m_currentState == 24) {
				description = Str.t[ 1315 ];
				pname = Str.t[ 990 ];

				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}

				object rawData = myFlickrManager.getPhotos(ticket,
						"dynamicalbumlatestphotos", "dynamicalbumlatestphotos",
						"", "", m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh, 11, false, true,false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}
				m_statedata_aid = "dynamicalbumlatestphotos"; //fix for page 2.
				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
				}
			}

			else if (m_currentState == 6) {
				description = Util.buildString(Str.t[ 975 ], new object[] { m_statedata_aName });
				pname   = Util.buildString(Str.t[ 975 ], new object[] { m_statedata_aName });

				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				// Both m_statedata_aid and m_statedata_oid must already be set for the chosen
				// album. This branch does not set them.
				object rawData = myFlickrManager.getPhotosFromAlbum(ticket, m_statedata_aid
						, m_statedata_oid
						, m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID
						, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ
						, RallaLin.s_numColors, refresh
						, false
						, false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}

				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
				}
			}
			
			else if (m_currentState == EXT_STATE_SEARCH_RESULTS) {
				m_statedata_aid = "search";
				description = Str.t[ 998 ];

				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				
				
				// Don't cache results from tag cluster
				object rawData = myFlickrManager.getPhotos(ticket, "search",
						m_statedata_searchFilter,
						"", m_statedata_searchText,
						m_statedata_gridViewStartIdx,
						MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ,
						 ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh || m_refreshClusterSearchResults, 3, false, !m_refreshClusterSearchResults, false);
				m_refreshClusterSearchResults = false;
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 1404 ]);

				if (!updateOnly) {
					AbstractManager.endPage();
				}
				if (rawData != null) {
					object[] t = (object[]) rawData;
					pids = (string[]) t[0];
					cacheObj = (object[]) t[1];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();
				}
			}
			
			else {
				// This fallback covers every state not handled above, such as 18, 4 and the
				// activity states. It fetches the album in m_statedata_aid for owner "me".
				description = (m_currentState == 18) ? Str.t[ 798 ] : m_statedata_aName;

				if (m_currentState == 18) {
					pname = "Delete Multiple";
					
				} else if (m_currentState == 4 || m_currentState == EXT_STATE_MY_PHOTOS) {
					pname = Str.t[ 1152 ];
				}else {
					pname = "";
				}
			   
				if (!updateOnly) {
					AbstractManager.startPage(myFlickrManager);
				}
				
				// Zero means unset, so a marker is seeded one page minus one item before the
				// start. For example, with 12 per page, start 13 gives 2 and start 1 gives -10.
				if(m_streamUpdatedToStartIdx == 0){
					m_streamUpdatedToStartIdx = m_statedata_gridViewStartIdx - (MAX_PICS_ON_GRID - 1);
				}
				
				// Repeatedly increment the marker position by groupsize to account for
				// any newly pushed photos since last call.  FEEDS STATES ONLY.
				if(m_streamUpdatedToStartIdx > 0 && m_statedata_gridViewStartIdx > m_streamUpdatedToStartIdx){
					m_streamUpdatedToStartIdx += MAX_PICS_ON_GRID;
					refresh = true;
				}
				
				// In some cases, sub-states will have different album IDs
				object rawData = myFlickrManager.getPhotosFromAlbum(ticket, m_statedata_aid, "me",
						m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID - plusIcon, 
						ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors, refresh,false, false);
				setLoadingTitleForOutgoingTicket(ticket, Str.t[ 246 ]);
				if (!updateOnly) {
					AbstractManager.endPage();
				}

				if (rawData != null) {
					object[] t = (object[]) rawData;
					cacheObj = (object[]) t[1];
					pids = (string[]) t[0];
					totalcount = ((javaNet.lang.Integer) t[2]).intValue();

					// Once the marker reaches the total it is set to -1. That value is neither 0
					// nor positive, so the seeding and the increment above both stop.
					if(m_streamUpdatedToStartIdx != -1 && m_streamUpdatedToStartIdx >= totalcount){
						m_streamUpdatedToStartIdx = -1;
					}
				}
			}

			Layout layout = null;
			javaNet.util.Vector commands = new javaNet.util.Vector(2, 2);

			// The help command is left out for states 18, 3, 6, 5, contacts-newest and 4.
			bool bShowHelpButton = m_currentState != 18
				&& m_currentState != 3
				&& m_currentState != 6
				&& m_currentState != 5
				&& m_currentState != EXT_STATE_CONTACTS_NEWEST_PHOTOS
				&& !(m_currentState == 4);


			if (cacheObj != null) {
				// An empty page is not an error. The search state gets a zero-results screen, and
				// the listed states get the no-photos screen (state 31 also needs a ticket without
				// the NETWORK flag). Any other empty state falls through to an empty grid.
				if (cacheObj.Length == 0) {
					if (m_currentState == EXT_STATE_SEARCH_RESULTS) {
						javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
						sb.append(Str.t[ 993 ]);
						sb.append("\n{F:2}");
						sb.append(m_statedata_searchText);
						FTIControl text = new FTIControl(sb.ToString(), null, 0, -1, 0x0300);
						FTIControl no = new FTIControl(Str.t[ 153 ], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
						layout = new Layout();
						layout.setCommandListener(this);
						// The zero-results screen has only two commands and returns before the
						// paging and persistence steps below.
						layout.setCommands((PanelController
								.id2cmd(new int[] { 805, CID_BACK })));
						layout.addChild(text);
						layout.addChild(no);
						
						m_resultPassionTitle = description;
						return layout; // early exit for zero Search Results screen
					} 
					else if (m_currentState == 3
						|| m_currentState == 4
						|| m_currentState == EXT_STATE_MY_PHOTOS
						|| m_currentState == 5
						|| m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS
						|| m_currentState == 6
						|| m_currentState == STATE_FAVORITE_PHOTOS
						|| m_currentState == 24
						|| m_currentState == 31
						&& (ticket.flags & Ticket.NETWORK) != Ticket.NETWORK)
					{
						m_resultPassionTitle = description;
						
						string iconurl = getIconAccordingToState(m_currentState);

						// The no-photos bubble comes from the state's icon as mapped by
						// getIconAccordingToState, not from any photo.
						bubbleImageInBytes = IconManager.checkForCachedImageData(iconurl, true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ,false);

						price = null;
						pname = m_resultPassionTitle;
						persistState(currentStateData, null, price,pname, bubbleImageInBytes, TEMPLATE_B);
						
						return createScreenNoPhotosLayout(m_currentState, description, true, updateOnly);
					}
				}

				// An empty page gives 0 to 0. Otherwise the range is inclusive: start 13 with 12
				// items gives 13+12-1 = 24, and with 5 items gives 17.
				int startidx = cacheObj.Length > 0 ? m_statedata_gridViewStartIdx : 0;
				int endidx = startidx == 0 ? 0 : startidx + cacheObj.Length -
						(cacheObj.Length < MAX_PICS_ON_GRID ? 1 : 1 + plusIcon);

				// The last flag is false for contacts feeds and whenever the total is below the
				// start, as with the -1 total set above.
				m_resultPassionTitle = Util.buildTitleString(new object[] { description,
						System.Convert.ToString( totalcount), (long) startidx, (long) endidx, 0L, (long) (endidx < totalcount ? totalcount:endidx),
						totalcount >= startidx
				        && m_currentState != 5
				        && m_currentState != EXT_STATE_CONTACTS_NEWEST_PHOTOS });

				// needs to happen before cached data is updated with new bubble
				// (persistState call)
				if (m_currentState == 3) {
					bubbleImageInBytes = IconManager.checkForCachedImageData("yicon://misc/upload", true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false);
					pname = Str.t[ 1162 ];
					persistState(currentStateData, null, price, pname, bubbleImageInBytes, TEMPLATE_B);
				} else if (cacheObj.Length > 0) {
					bubbleImageInBytes = getBubbleImage(cacheObj);
					object[] obj = (object[]) cacheObj[0];
					// A record's bubble text is taken from slot 1, or from slot 3 when slot 1 is
					// null. Its name comes from slot 2.
					price = (obj[1] == null)? (string) obj[3]: (string) obj[1];
					pname = (string) obj[2];
					persistState(currentStateData, null, price, pname, bubbleImageInBytes, TEMPLATE_A);
				}

				
				if (m_currentState == 3) {
					if (!PhoneConstants.NoLocalPhotoSupport) {
						layout = new Layout();
						layout = addGridViewComponentsToLayout(layout, cacheObj, pids,
								totalcount, false, updateOnly);
						// This cached layout is what a later call without refresh returns
						// directly.
						m_upload_grid_layout = layout;
					}
				} else if (m_currentState == 5
						|| m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS
						|| m_currentState == STATE_MY_PHOTOS_ACTIVITY
						|| m_currentState == EXT_STATE_MY_PHOTOS_ACTIVITY
						|| m_currentState == STATE_OTHERS_PHOTOS_ACTIVITY)
				{
					layout = new Layout();
					layout = renderListLayoutForGridView(layout, cacheObj, pids);
				} else {
					layout = new Layout();
					layout = addGridViewComponentsToLayout(layout, cacheObj, pids,
							totalcount, false, updateOnly);
				}
			} else {
				// A null cacheObj means no data has arrived yet. A loading screen shaped like the
				// final view is returned, grid or list.
				layout = new Layout();
				if (m_currentState != 5
				              && m_currentState != EXT_STATE_CONTACTS_NEWEST_PHOTOS
				              && m_currentState != STATE_MY_PHOTOS_ACTIVITY
							  && m_currentState != EXT_STATE_MY_PHOTOS_ACTIVITY
							  && m_currentState != STATE_OTHERS_PHOTOS_ACTIVITY)
				{
					return createImageWidgetLoadingScreen(layout, false);
				}else{
					return createListViewLoadingScreen(layout, Str.t[ 245 ], MAX_PICS_ON_GRID);
				}
			}

			if( plusIcon == 1)
				m_statedata_gridViewStartIdx--;

			
			// cacheObj is non-null from here on, because the null case has already returned.
			if (cacheObj.Length > 0) {
				if (m_currentState == 3) {
					commands.addElement(PanelController.id2cmd(620));
				}
			}
			
			// In the non-delete states, the previous command needs a start above 1. The next
			// command needs more items past this page, except that contacts feeds show it for any
			// total other than -1.
			if (m_currentState != 18) {
				if (m_statedata_gridViewStartIdx > 1)
					commands.addElement(new CommandEx(Str.t[ 800 ],		4, 0, -1).setShortCut(49));
				if (m_statedata_gridViewStartIdx + cacheObj.Length - 1 < totalcount
						|| ((m_currentState == 5
						|| m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS) && totalcount != -1)) {
				    commands.addElement(new CommandEx(Str.t[ 799 ], 4, 0, -1).setShortCut(ACTION_REMOVE_RECIPIENT));
				    
				    // Hook more button into feeds.
				    if (m_currentState == 5
								|| m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS) {
				        addMoreButton(layout, STATE_INVITE, ACTION_MORE);
				    }
				}
			}

			// The first set installs only the paging and state-3 commands. The full list built
			// below then replaces it.
			Command[] cs1 = new Command[commands.size()];
			commands.CopyTo(cs1);
			layout.setCommandListener(this);
			layout.setCommands(cs1);
			
			// The command with id 798 is added only when the screen was not built as a refresh.
			if (m_currentState == 4 || m_currentState == EXT_STATE_MY_PHOTOS) {
				if (!refresh)
					commands.addElement(PanelController.id2cmd(798));
			}

			if (bShowHelpButton) {
				commands.addElement(PanelController.id2cmd(767));
			}
			
			if (m_currentState != 18) {
				commands.addElement(PanelController.id2cmd(734));
			}
			
			// States 3 and 18 leave through the command with id 13 instead of CID_BACK.
			if (m_currentState == 3 || m_currentState == 18) {
				commands.addElement(PanelController.id2cmd(13));
			} else {
				commands.addElement(PanelController.id2cmd(CID_BACK));
			}

			Command[] cs2 = new Command[commands.size()];
			commands.CopyTo(cs2);
			layout.setCommands(cs2);

			layout.setLayoutListener(this);
			// The status bar is touched only while this panel is the active one. Update mode also
			// clears the loading title and invalidates the skin's commands.
			if (isActivePanel()) {
				if (updateOnly) {
					
					// Undo Loading Title for Upload
					m_loadingTitle = null;

					//if it is uploading photos, commands may not match the title
					//and need to be re-adjusted
					SkinManager.inst().invalidateCommands();
				}
				RallaLin.setStatusBarTitle(ToString());
			}

			// Keeps the ids of the page just shown, in the same order as the grid cells.
			m_statedata_gridPids = pids;
			return layout;
		}

		/// <summary>
		/// Maps a state to the icon URL used for its no-photos bubble. Any state not listed gets
		/// the general flickr image.
		/// </summary>
		private string getIconAccordingToState(int state)
		{
			switch (state) {
			case 3:
				return "yicon://misc/upload";
			case 4:
			case 35:
			case 97:
			case FlickrPanel.EXT_STATE_MY_PHOTOS:
				return "yicon://image/image";
			case 5:
			case EXT_STATE_CONTACTS_NEWEST_PHOTOS:
				return "yicon://image/image";
			case 6:
				return "yicon://image/image";
			case STATE_FAVORITE_PHOTOS:
				return "yicon://misc/favourite";
			case 24:
			case 31:
				return "yicon://image/image";
			case STATE_OTHERS_PHOTOS_ACTIVITY:
				return  "yicon://misc/comment";
			case STATE_MY_PHOTOS_ACTIVITY:
			case FlickrPanel.EXT_STATE_MY_PHOTOS_ACTIVITY:
				return "yicon://misc/activity";
			case 71:
				return "yicon://misc/add_contact";
			default:
				return "yicon://image/flickr";
			}
		}
	}
}
