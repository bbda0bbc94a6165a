/*
 * Builds three screens of a photo-sharing panel, plus a helper that maps an activity interval code
 * to its label. Each screen method creates a fresh Layout and brackets its data requests with
 * AbstractManager.startPage and endPage on myFlickrManager. It then adds controls in display
 * order, attaches commands and registers the panel as command and layout listener. When data is
 * not yet available, the photo detail and widget center builders return an animated loading screen
 * instead. The detail and center screens read and reset shared m_statedata_* fields and call
 * persistState, while the settings screen fills the m_SettingAlbumList and m_SettingContactList
 * flag arrays that mirror its checkboxes.
 */
namespace com
{

namespace yahoo
{

namespace go
{

namespace app
{

	public partial class FlickrPanel : PanelController, com.yahoo.go.skinui.ILayoutListener, ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		/// <summary>
		/// Builds the detail screen for photo pid in album aid: title, description, favourite and
		/// comment actions, tags, then the title text and command list. refresh goes to
		/// getPhotoDetails and also decides whether command 797 is offered in the my-photos state.
		/// Side effects: sets m_statedata_pOid, m_statedata_oName, m_resultPassionTitle and
		/// m_upload_tempDescription, and persists state with the photo's bytes.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreenPhotoDetail(System.String aid, System.String pid, bool refresh)
		{
			// Registered before any early return, so it also holds when the loading screen is
			// returned below.
			com.yahoo.go.skinui.SkinManager.inst().setKeyListener(this);
			
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			
			System.String photoTitle = null;
			System.String photoDescription = null;
			System.String photoTags = null;
			System.String photoAuthor = null;
			
			int commentCount = 0;
			
			bool enableComment = true;
			bool favorited = false;
			
			// The ticket tracks the outgoing request; its flags are read later (Ticket.NETWORK) to decide
			// whether the favourite and comment actions are offered.
			Ticket ticket = Ticket.getUserTicket(7);
			
			// startPage and endPage bracket only the details request; the later getUserLoginStatus
			// and getPhotosTotal calls run outside it.
			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			object[] reply = myFlickrManager.getPhotoDetails(ticket, aid, pid, m_statedata_oid, com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ, RallaLin.s_numColors, refresh, false);
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			// Applied before the null check, so the loading title is set even when the loading
			// screen is returned.
			setLoadingTitleForOutgoingTicket(ticket, com.yahoo.go.skinui.Str.t[245]);
			
			// A null reply means no details yet; the loading screen is returned and none of the
			// shared fields below are updated.
			if (reply == null)
			{
				return createAnimLoadingScreen(7, null, false, this, this);
			}
			
			com.yahoo.go.skinui.ImageHolder ih = getImageHolderFromPhotoObj(reply);
			// Reply slots used here: 0 image bytes (persisted at the end), 1 title, 2 display
			// name, 3 owner name, 4 owner profile id, 6 description, 8 comment count, 9
			// comma-separated tags, 10 comment-enabled flag, 12 favourited flag.
			photoTitle = (System.String) reply[1]; // title photo
			photoDescription = (System.String) reply[6]; // description photo
			photoTags = (System.String) reply[9]; // multiple tags  photo
			photoAuthor = (System.String) reply[2]; // displayName
			// m_statedata_pOid is read again when the command list is built, so the user's own
			// photos do not get command 767.
			m_statedata_pOid = (System.String) reply[4]; // profile id owner photo
			m_statedata_oName = (System.String) reply[3]; // owner name
			
			// Commenting stays enabled when slot 10 is absent; only an explicit 0 disables it.
			if (reply[10] != null)
				enableComment = (((javaNet.lang.Integer)reply[10]).intValue() == 0 ? false : true);

			if (reply[12] != null)
				favorited = !"0".Equals(reply[12].ToString()); // a page entry holds the flag as text, the details as a number
			
			// A missing count stays 0, which removes the all-comments link and hides the comments
			// heading unless the user is logged in outside state 3.
			if (reply[8] != null)
				commentCount = ((javaNet.lang.Integer) reply[8]).intValue();
			
			int supportCenterIcons = 4;
			bool hasPhotoTitle = true;
			
			// The header item shows the photo title with the display name beneath; the owner line
			// is formatted from m_statedata_oName, or is empty when no owner name came back.
			System.String ttitle = photoTitle;
			System.String tdescription = photoAuthor;
			System.String owner;
			if (m_statedata_oName != null)
				owner = com.yahoo.go.util.Util.buildString(com.yahoo.go.skinui.Str.t[973], new System.Object[]{m_statedata_oName});
			else
				owner = "";
			
			System.String s = buildItemMarkup(supportCenterIcons, hasPhotoTitle, ttitle, tdescription, owner);
			
			System.String tag = s;
			
			// The title control shows the thumbnail, which may be null, and links through command
			// 65558; image margins are applied only when there is an image.
			com.yahoo.go.skinui.FTIControl title = new com.yahoo.go.skinui.FTIControl(tag, new com.yahoo.go.skinui.ImageHolder[]{ih}, 2, - 1, STATEFLAG_HIDE_ONESEARCH);
			title.setLinkCommand(id2cmd(65558));
			
			if (ih != null)
				title.setImageMargins(0, 4, 2, 2);
			
			l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			l.addChild(title);
			
			// Added on every detail screen regardless of login state, carrying action id 33.
			com.yahoo.go.skinui.FTIControl organizrBtn = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[980], null, - 1, - 1, 1);
			organizrBtn.setActionId(33);
			l.addChild(new com.yahoo.go.skinui.SpacerControl());
			l.addChild(organizrBtn);

			// Reuses title and author with first argument 5 and shows photoDescription; this item
			// is added even when the description is null.
			s = buildItemMarkup(5, false, ttitle, tdescription, photoDescription);
			
			com.yahoo.go.skinui.FTIControl descr = new com.yahoo.go.skinui.FTIControl(s, null, - 1, - 1, STATEFLAG_HIDE_ONESEARCH);
			l.addChild(descr);
			
			// The full-description link appears only when the description is wider than twice the
			// usable width. Usable width is the display width minus the image and layout margins.
			// Example: a display width of 240 with margins summing to 16 gives 448, so a
			// description measuring 500 in font 0 gets the link.
			if (photoDescription != null && com.yahoo.go.skinui.Fonts.getWidth(photoDescription, 0) > (com.yahoo.go.skinui.ResolutionSkinData.Display_Width - com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN - com.yahoo.go.skinui.ResolutionSkinData.LAYOUT_STANDARD_MARGIN) * 2)
			{
				System.String s1 = buildItemMarkup(6, false, com.yahoo.go.skinui.Str.t[1287], null, null);
				System.String tag1 = s1;
				com.yahoo.go.skinui.FTIControl fullDesc = new com.yahoo.go.skinui.FTIControl(tag1, new System.Object[]{m_moreArrowIcon}, -1, -1, 1);
				fullDesc.setHorizontalAlignment(2);
				fullDesc.setActionId(ACTION_FULL_DESC);
				fullDesc.setLinkCommand(id2cmd(65558));
				
				l.addChild(fullDesc);
			}
			
			// loginStatus is tested two ways below: favourites need both low bits set, while a new
			// comment needs the value to equal exactly 3.
			int loginStatus = myFlickrManager.getUserLoginStatus(Ticket.createOfflineTicket(), false);
			// begin favorites
			if (ticket != null && (ticket.flags & Ticket.NETWORK) != Ticket.NETWORK && RallaLin.loggedIn() && (loginStatus & 3) == 3)
			{
				// No favourite control is shown when the owner id m_statedata_oid is the user's
				// own.
				if (!myFlickrManager.isMyOwnerId(m_statedata_oid))
				{
					com.yahoo.go.skinui.FTIControl ctrlPhotoAddFavorites;
					com.yahoo.go.skinui.ImageHolder iconPhotoAddFavorites = null;
					
					// An unfavourited photo gets a control carrying action 32; a favourited one
					// gets a different icon and label with no action id.
					if (!favorited)
					{
						iconPhotoAddFavorites = IconManager.getImageHolder("yicon://action/rate", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
						System.String s2 = buildItemMarkup(2, true, com.yahoo.go.skinui.Str.t[970], null, null);
						
						ctrlPhotoAddFavorites = new com.yahoo.go.skinui.FTIControl(s2, new System.Object[] {iconPhotoAddFavorites}, 2, -1, 1);
						ctrlPhotoAddFavorites.setActionId(32);
					}
					else
					{
						iconPhotoAddFavorites = IconManager.getImageHolder("yicon://misc/favourite", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
						System.String s2 = buildItemMarkup(2, true, com.yahoo.go.skinui.Str.t[964], null, null);
						ctrlPhotoAddFavorites = new com.yahoo.go.skinui.FTIControl(s2, new System.Object[] {iconPhotoAddFavorites}, 2, -1, STATEFLAG_HIDE_ONESEARCH);
					}
					
					ctrlPhotoAddFavorites.setImageMargins(0, 2, 1, 1);
					ctrlPhotoAddFavorites.setVerticalAlignment(3);
					l.addChild(new com.yahoo.go.skinui.SpacerControl(1));
					l.addChild(ctrlPhotoAddFavorites);
				}
			}
			// end favorites
			
			if (commentCount > 0 || (RallaLin.loggedIn() && m_currentState != 3))
			{
				l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
				l.addHeadingText(com.yahoo.go.skinui.Str.t[974]);
			}
			
			// State 3 keeps only the header, description and favourite parts; the new-comment
			// control, comment link and tags are all skipped.
			if (m_currentState != 3)
			{
				// begin new comment
				if (RallaLin.loggedIn() && (ticket.flags & Ticket.NETWORK) != Ticket.NETWORK && loginStatus == 3)
				{
					// The add-comment control (action 12) appears only when slot 10 was not 0, the
					// user is logged in with status exactly 3, and the ticket lacks the NETWORK
					// flag.
					if (enableComment)
					{
						l.addChild(new com.yahoo.go.skinui.SpacerControl(2).setVisibility(false));
						
						com.yahoo.go.skinui.ImageHolder ihComment = IconManager.getImageHolder("yicon://action/add_comment", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
						System.String s2 = buildItemMarkup(2, true, com.yahoo.go.skinui.Str.t[765], null, null);
						com.yahoo.go.skinui.FTIControl newComment = new com.yahoo.go.skinui.FTIControl(s2, new System.Object[]{ihComment}, 2, - 1, 1);
						newComment.setActionId(12);
						newComment.setImageMargins(0, 2, 1, 1);
						newComment.setVerticalAlignment(3);
						
						l.addChild(newComment);
						l.addChild(new com.yahoo.go.skinui.SpacerControl());
					}
				}
				// end new comment

				// begin photo comments
				if (commentCount>0)
				{
					System.String tmpStr = com.yahoo.go.skinui.Str.t[1163];
					
					// The count is formatted into the link text, e.g. 3 becomes "3" substituted
					// into Str.t[1163]; the link carries action 11.
					System.String photoDetailComment = com.yahoo.go.util.Util.buildString(tmpStr, new System.Object[]{System.Convert.ToString(commentCount)});
					System.String s2 = buildItemMarkup(6, false, photoDetailComment, null, null);
					System.String tag2 = s2;
					com.yahoo.go.skinui.FTIControl allPhotoComment = new com.yahoo.go.skinui.FTIControl(tag2, new System.Object[]{m_moreArrowIcon}, 0, - 1, 1);
					allPhotoComment.setHorizontalAlignment(2);
					allPhotoComment.setLinkCommand(id2cmd(65558));
					allPhotoComment.setActionId(11);
					
					l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
					l.addChild(allPhotoComment);
				}
				// end photo comments
				
				// begin tags
				if (photoTags != null)
				{
					l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
					l.addHeadingText(com.yahoo.go.skinui.Str.t[1327]);
					// Tags are split on commas and trimmed, and at most MAX_TAGS controls are
					// created; e.g. "sea, sky ,beach" yields "sea", "sky", "beach". Each control
					// stores its own tag text as attribute, so the text travels with the
					// ACTION_VIEW_TAG action.
					System.String[] tagAux = com.yahoo.go.util.Util.split(photoTags, ',');
					for (int i = 0; i < tagAux.Length && i < MAX_TAGS; i++)
					{
						System.String photoTag = tagAux[i];
						photoTag = photoTag.Trim();
						
						com.yahoo.go.skinui.FTIControl tagControl = new com.yahoo.go.skinui.FTIControl(photoTag, null, 0, -1, 1);
						tagControl.setLinkCommand(id2cmd(65565));
						tagControl.setActionId(ACTION_VIEW_TAG);
						tagControl.setAttribute(photoTag);
						l.addChild(tagControl);
					}
				}
				// end tags
			}
			
			// backLabel becomes the base of the title. When the previous state belongs to another
			// panel, only the my-photos state uses the album name. Otherwise the previous state id
			// picks the label: 5 and 102 share one, and 6 formats the album name into its text.
			System.String backLabel = "";
			object[] prevUsi = PanelController.smGetBackStateUSI();
			if (!PanelController.smGetUSIPanelId(prevUsi).Equals(WIDGET_ID))
			{
				if (m_currentState == EXT_STATE_MY_PHOTOS)
					backLabel = m_statedata_aName;
				else
					backLabel = com.yahoo.go.skinui.Str.t[998];
			}
			else
			{
				switch (PanelController.smGetUSIStateId(prevUsi))
				{
					case 3:
						backLabel = com.yahoo.go.skinui.Str.t[1321];
						break;
					case 4:
						backLabel = m_statedata_aName;
						break;
					case 5:
					case 102:
						backLabel = com.yahoo.go.skinui.Str.t[1314];
						break;
					case 6:
						System.String s2 = com.yahoo.go.skinui.Str.t[975];
						backLabel = com.yahoo.go.util.Util.buildString(s2, new System.Object[] {m_statedata_aName});
						break;
					case 24:
						backLabel = com.yahoo.go.skinui.Str.t[1315];
						break;
					case 31:
						backLabel = com.yahoo.go.skinui.Str.t[1318];
						break;
					case 80:
						backLabel = com.yahoo.go.skinui.Str.t[977];
						break;
					default:
						backLabel = com.yahoo.go.skinui.Str.t[998];
						break;
				}
			}

			// Contact albums are counted under owner id plus "contact"; e.g. owner "u42" gives
			// "u42contact".
			System.String currAid = m_statedata_aid;
			if (System.String.Equals("contact", m_statedata_aid))
				currAid = m_statedata_oid + currAid;
			
			int photosTotalAvailableForAnid = myFlickrManager.getPhotosTotal(currAid).intValue();
			
			int currentPhotoPosition = 0;
			// The position is 1-based. In state 3 it is the grid index plus one (index 4 gives 5);
			// elsewhere the selection is added to the window start, e.g. selected 2 with start 20
			// gives 22.
			if (m_currentState == 3)
			{
				//current position based on the index position on the Gridcontrol
				currentPhotoPosition = m_statedata_gridViewSelectedIdx + 1;
			}
			else
			{
				//current position current window offset + current photo position inside the gridview
				currentPhotoPosition = m_statedata_gridViewSelectedIdx + m_statedata_gridViewStartIdx;
			}
			
			// The counted title is used only when the position lies within 1..total. For example,
			// 22 of 30 builds it, while a total or position of 0 falls back to the bare back
			// label.
			if( photosTotalAvailableForAnid > 0 && currentPhotoPosition > 0 && currentPhotoPosition <= photosTotalAvailableForAnid)
			{
				m_resultPassionTitle = com.yahoo.go.util.Util.buildTitleString(backLabel,System.Convert.ToString(photosTotalAvailableForAnid),currentPhotoPosition,currentPhotoPosition,1,photosTotalAvailableForAnid,true);
			}
			else {
				m_resultPassionTitle = backLabel;
			}
			
			RallaLin.setStatusBarTitle(null);
			
			l.setCommandListener(this);
			{
                System.Collections.ArrayList temp_Vector;
                temp_Vector = new System.Collections.ArrayList();
                // Back and command 734 are always present. Previous is offered from position 2 on,
                // and next only while the position is below the total, so position 1 of 1 gets
                // neither.
                temp_Vector.Add(id2cmd(CID_BACK));
                if (currentPhotoPosition > 1)
                    temp_Vector.Add(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[630], 4, 0, - 1).setShortCut(49));
                if (currentPhotoPosition < photosTotalAvailableForAnid )
                    temp_Vector.Add(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[627], 4, 0, - 1).setShortCut(51));
                // Command 797 appears in state 4, or in the my-photos state when refresh is false.
                if (m_currentState == 4 || (m_currentState == EXT_STATE_MY_PHOTOS && !refresh))
                    temp_Vector.Add(id2cmd(797));
                // Command 767 is withheld in states 3, 4 and my-photos, when the previous state id
                // is 6, and for the user's own photos as judged by m_statedata_pOid.
                if (m_currentState != 3 && m_currentState != 4 && m_currentState != EXT_STATE_MY_PHOTOS && PanelController.smGetUSIStateId(PanelController.smGetBackStateUSI()) != 6 && !myFlickrManager.isMyOwnerId(m_statedata_pOid))
                    temp_Vector.Add(id2cmd(767));
                temp_Vector.Add(id2cmd(734));
                if (temp_Vector.Count > 0)
                {
                    javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[temp_Vector.Count];
                    temp_Vector.CopyTo(commands);
                    l.setCommands(commands);
                }
            }

			l.setLayoutListener(this);
			
			// The title is kept in m_upload_tempDescription. State is persisted with the title,
			// the author and the slot 0 image bytes under TEMPLATE_A; slot 0 must be a byte array
			// or null for the cast.
			m_upload_tempDescription = photoTitle;
			persistState(PanelController.smGetStateData(), null, photoTitle, photoAuthor, (System.Byte[]) reply[0], TEMPLATE_A);
			
			return l;
		}

		/// <summary>
		/// Builds the settings screen; isGeneralSettingsScreen adds a styled heading at the top and
		/// the shared CarouselPanel settings items at the bottom. Users whose login status is not 3
		/// get only an explanatory text. Others get activity interval choices, the album list and
		/// the contact list, each entry a checkbox whose attribute carries its value.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreenSettings(bool isGeneralSettingsScreen)
		{
			com.yahoo.go.skinui.Layout sl = new com.yahoo.go.skinui.Layout();
			
			if (isGeneralSettingsScreen)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder("{S:1}");
                sb.Append(com.yahoo.go.skinui.Str.t[1267]);
				sb.Append("{S0}");
				
				com.yahoo.go.skinui.FTIControl txtControl = new com.yahoo.go.skinui.FTIControl(sb.ToString(), null, 12, com.yahoo.go.skinui.ResolutionSkinData.view_title_background_color, 768);
				sl.addChild(txtControl);
			}
			
			// Early exit for any status other than 3: a text and command 13, or, on the general
			// screen, the shared settings items plus CID_BACK. No album or contact request is made
			// on this path.
			if (myFlickrManager.getUserLoginStatus(Ticket.createOfflineTicket(), false) != 3)
			{
				com.yahoo.go.skinui.FTIControl cFriendlyName = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[997], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH);
				sl.setCommandListener(this);
				sl.setCommands(id2cmd(new int[]{13}));

				sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
				sl.addChild(cFriendlyName);
				resetStatusBarTitle();
				
				if (isGeneralSettingsScreen)
				{
					CarouselPanel.gsAppendSettingsItems(sl, WIDGET_ID);
					
					sl.setLayoutListener(this);
					sl.setCommands(id2cmd(new int[]{CID_BACK}));
				}
				
				return sl;
			}
			// Begin private status activity settings
			sl.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[1161], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH));
			
			sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			sl.addHeadingText(com.yahoo.go.skinui.Str.t[974]);
			
			// activityInterval must be non-null, since Equals is called on it. One option is
			// checked when it holds "", "1d", "7d" or "30d"; any other code, such as "1h", leaves
			// all four unchecked. All four share action id 21 and differ only in their attribute.
			System.String activityInterval = myFlickrManager.getActivityInterval();
			
			com.yahoo.go.skinui.ButtonControl checkboxAllActivities = new com.yahoo.go.skinui.ButtonControl(com.yahoo.go.skinui.Str.t[1388], 4);
			checkboxAllActivities.setActionId(21);
			checkboxAllActivities.setAttribute("");
			if (activityInterval.Equals(""))
			{
				checkboxAllActivities.setCheck(true);
			}
			sl.addChild(checkboxAllActivities);
			
			com.yahoo.go.skinui.ButtonControl checkboxLast24hActivities = new com.yahoo.go.skinui.ButtonControl(com.yahoo.go.skinui.Str.t[1386], 4);
			checkboxLast24hActivities.setActionId(21);
			checkboxLast24hActivities.setAttribute("1d");
			if (activityInterval.Equals("1d"))
			{
				checkboxLast24hActivities.setCheck(true);
			}
			sl.addChild(checkboxLast24hActivities);

			com.yahoo.go.skinui.ButtonControl checkboxLastWeekActivities = new com.yahoo.go.skinui.ButtonControl(com.yahoo.go.skinui.Str.t[1390], 4);
			checkboxLastWeekActivities.setActionId(21);
			checkboxLastWeekActivities.setAttribute("7d");
			if (activityInterval.Equals("7d"))
			{
				checkboxLastWeekActivities.setCheck(true);
			}
			sl.addChild(checkboxLastWeekActivities);

			com.yahoo.go.skinui.ButtonControl checkboxLast30dActivities = new com.yahoo.go.skinui.ButtonControl(com.yahoo.go.skinui.Str.t[1389], 4);
			checkboxLast30dActivities.setActionId(21);
			checkboxLast30dActivities.setAttribute("30d");
			if (activityInterval.Equals("30d"))
			{
				checkboxLast30dActivities.setCheck(true);
			}
			sl.addChild(checkboxLast30dActivities);

			sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			
			// End private status activity settings
			
			// Begin public album settings
			Ticket t = (m_refreshAlbumList) ? Ticket.getUserTicket(12) : Ticket.createOfflineTicket();
			t.flags &= ~ 1024;
			m_refreshAlbumList = false;
			
			// Matched by the endPage after the contact list, so the album and contact requests
			// fall inside one page.
			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			
			sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			sl.addHeadingText(com.yahoo.go.skinui.Str.t[1152]);

			setLoadingTitleForOutgoingTicket(t, com.yahoo.go.skinui.Str.t[1158]);
			object[] list = myFlickrManager.getAlbums(t, null, false, false);
			if (list != null)
			{
				// The flag array is sized to the whole reply but filled only up to
				// m_SettingAlbumListLen, one flag per checkbox in the order added. Null entries
				// and entries whose slot 7 is "1" get neither a checkbox nor a flag. Slot 0 is the
				// attribute, slot 1 the label, and slot 5 "1" means checked.
				m_SettingAlbumList = new bool[list.Length];
				m_SettingAlbumListLen = 0;
				// With zero or one entries, no checkboxes are built and the Str.t[629] text is
				// shown instead; m_SettingAlbumListLen stays 0.
				if (list.Length > 1)
				{
					for (int i = 0; i < list.Length; i++)
					{
						object[] itemAlbum = (object[]) list[i];
						if (itemAlbum != null)
						{
							if (!"1".Equals(itemAlbum[7]))
							{
								com.yahoo.go.skinui.ButtonControl bc = new com.yahoo.go.skinui.ButtonControl((System.String) itemAlbum[1], 2);
								bc.setAttribute(itemAlbum[0]);
								if ("1".Equals(itemAlbum[5]))
								{
									bc.setCheck(true);
									m_SettingAlbumList[m_SettingAlbumListLen] = true;
								}
								else
								{
									m_SettingAlbumList[m_SettingAlbumListLen] = false;
								}
								m_SettingAlbumListLen++;
								sl.addChild(bc);
							}
						}
					}
				}
				else
				{
					sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
					sl.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[629], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH));
				}
			}
			else
			{
				// A null reply adds no section body and sets the flag array to null, so readers of
				// m_SettingAlbumList must allow for null.
				m_SettingAlbumList = null;
			}
			// End public album settings
			
			// Begin contact album settings
			sl.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			sl.addHeadingText(com.yahoo.go.skinui.Str.t[1155]).setAttribute("contact" /*CONTACT SETTING*/);
			
			// Contacts always use a fresh user ticket, unlike albums. Each entry and its slot 5
			// are dereferenced, so both must be non-null. Slot 5 "1" checks the box, and
			// m_SettingContactList records the same flag in checkbox order.
			t = Ticket.getUserTicket(12);
			object[] list5 = myFlickrManager.getContacts(t, false);
			if (list5 != null)
			{
				m_SettingContactList = new bool[list5.Length];
				m_SettingContactListLen = 0;
				if (list5.Length > 0)
				{
					for (int i = 0; i < list5.Length; i++)
					{
						object[] itemContact = (object[]) list5[i];
						com.yahoo.go.skinui.ButtonControl bc = new com.yahoo.go.skinui.ButtonControl((System.String) itemContact[1], 2);
						bc.setAttribute(itemContact[0]);
						if (itemContact[5].Equals((System.Object) "1"))
						{
							bc.setCheck(true);
							m_SettingContactList[m_SettingContactListLen] = true;
						}
						else
						{
							m_SettingContactList[m_SettingContactListLen] = false;
						}
						sl.addChild(bc);
						m_SettingContactListLen++;
					}
				}
				else
				{
					sl.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[628], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH));
				}
			}
			else
			{
				m_SettingContactList = null;
			}
			
			// End contact album settings
			
			sl.setLayoutListener(this);
			sl.setCommandListener(this);
			// Commands 13 and ACTION_NEXT_PHOTOS are set first. The general screen then sets
			// ACTION_NEXT_PHOTOS with CID_BACK after appending the shared items.
			sl.setCommands(id2cmd(new int[]{13, ACTION_NEXT_PHOTOS}));
			
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			
			if (isGeneralSettingsScreen)
			{
				CarouselPanel.gsAppendSettingsItems(sl, WIDGET_ID);
				sl.setCommands(id2cmd(new int[]{ACTION_NEXT_PHOTOS, CID_BACK}));
			}
			
			return sl;
		}

		/// <summary>
		/// Builds the widget center under a lock on the panel. It resets browsing state to the
		/// user's own photos, checks login status, fetches channel data and lays out three headed
		/// sections whose content depends on whether both login bits are set. It then restores a
		/// remembered selection once and persists a thumbnail.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreenWidgetCenter(bool refresh)
		{lock (this){
			bool haveAccessToPC = false;
			
			// Later screens start from owner and album "me" at offset 0, with no activity interval
			// and no upload in progress.
			m_statedata_gridViewStartIdx = 0;
			m_statedata_oid = "me";
			m_statedata_aid = "me";
			m_activityInterval = null;
			m_upload_InProgress = false;
			
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			l.setStyle(2);
			if (isActivePanel())
				RallaLin.setStatusBarTitle(null);
			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			
			// As with the album ticket in the settings screen, bit 1024 is cleared before the
			// status request.
			Ticket ticket = Ticket.getUserTicket(TICKET_CHECK_USER_STATUS);
			ticket.flags &= ~ 1024;
			
			int loginStatus = myFlickrManager.getUserLoginStatus(ticket, true);
			// If Ticket.NETWORK is set on the status ticket, the request is still pending and the loading
			// screen is returned. startPage has already been called at this point.
			if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				return createAnimLoadingScreen(4, null, false, this, this);
			}
				
			Ticket ticket3 = Ticket.getUserTicket(STATE_UPDATE_PC_CHANNEL_STATES);
			// Data is also refreshed when needForPCChanges reports pending changes, even if the
			// caller passed false.
			refresh = refresh || myFlickrManager.needForPCChanges();
			object[] arrayAux = myFlickrManager.getWidgetCenterData(ticket3, refresh, 0, 1, com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ, RallaLin.s_numColors);
			// True when the data ticket carries the NETWORK flag after the call; passed to every
			// channel builder below.
			haveAccessToPC = (ticket3.flags & Ticket.NETWORK) == Ticket.NETWORK;
			
			// arrayAux must be non-null because slot 0 is read unchecked. array itself may be
			// null: each channel read below guards it and passes null to the builder.
			object[] array = (object[])arrayAux[0];
			
			setLoadingTitleForOutgoingTicket(ticket3, com.yahoo.go.skinui.Str.t[246]);
				
			l.addHeadingText(com.yahoo.go.skinui.Str.t[1319]);
			
			// Users without both login bits get introductory text and a get-started control
			// instead of their own channels; the contacts section below uses the same test.
			if ((loginStatus & 3) != 3)
			{
				com.yahoo.go.skinui.FTIControl cLearMore = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[144], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH);
				l.addChild(cLearMore);
				
				l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
				
				com.yahoo.go.skinui.ImageHolder ihGetStarted = IconManager.getImageHolder("yicon://action/sign_in_up", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
				System.String s3 = buildItemMarkup(2, true, com.yahoo.go.skinui.Str.t[1009], null, null);
				com.yahoo.go.skinui.FTIControl ctrlGetStarted = new com.yahoo.go.skinui.FTIControl(s3, new System.Object[]{ihGetStarted}, 2, - 1, 1);
				ctrlGetStarted.setActionId(ACTION_GET_STARTED);
				ctrlGetStarted.setImageMargins(0, 2, 1, 1);
				ctrlGetStarted.setVerticalAlignment(3);
				
				l.addChild(ctrlGetStarted);
				l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			}
			else
			{
				/* begin upload photo channel */
				if (checkSupportLocalPhoto())
				{
					com.yahoo.go.skinui.FTIControl layoutUpLoadPhoto = createStaticCenterChannel(com.yahoo.go.skinui.Str.t[1162], com.yahoo.go.skinui.Str.t[158], IconManager.getImageHolder("yicon://misc/upload", com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ), 0, null, 1, false);
					layoutUpLoadPhoto.setVerticalAlignment(3);
					l.addChild(layoutUpLoadPhoto);
					l.addChild(new com.yahoo.go.skinui.SpacerControl(1));
				}
				
				object[] channelDataLocalAlbumNames = null;
				if (array != null && array[6] != null)
				{
					channelDataLocalAlbumNames = (object[])array[0];
				}
				// The albums, recent-contacts and contact-list builders may return null and are
				// then skipped. The favourites, activity, latest and interesting builders are used
				// without a null check.
				com.yahoo.go.skinui.FTIControl layoutLocalAlbums = setAlbumsContent(getMyAlbumNames(), channelDataLocalAlbumNames, haveAccessToPC);
				
				if (layoutLocalAlbums != null)
				{
					layoutLocalAlbums.setVerticalAlignment(3);
					l.addChild(layoutLocalAlbums);
					l.addChild(new com.yahoo.go.skinui.SpacerControl());
				}
				
				object[] channelDataFavoritesPhotos = null;
				if (array != null && array[8] != null)
				{
					channelDataFavoritesPhotos = (object[])array[8];
				}
				com.yahoo.go.skinui.FTIControl layoutFavoritesPhotos = setFavoritePhotosContent(channelDataFavoritesPhotos, haveAccessToPC);
				layoutFavoritesPhotos.setVerticalAlignment(3);
				l.addChild(layoutFavoritesPhotos);
				l.addChild(new com.yahoo.go.skinui.SpacerControl());
				
				object[] channelDataRecentActivity = null;
				if (array != null && array[4] != null)
				{
					// Both activity channels take the first element of their slot, slots 4 and 5
					// respectively.
					channelDataRecentActivity = (object[]) ((object[]) array[4])[0];
				}
				com.yahoo.go.skinui.FTIControl layoutRecentActivity = setRecentActivityContent(channelDataRecentActivity, haveAccessToPC);
				layoutRecentActivity.setVerticalAlignment(3);
				l.addChild(layoutRecentActivity);
				l.addChild(new com.yahoo.go.skinui.SpacerControl());
				
				object[] channelDataCommentedRecentActivity = null;
				if (array != null && array[5] != null)
				{
					channelDataCommentedRecentActivity = (object[]) ((object[]) array[5])[0];
				}
				com.yahoo.go.skinui.FTIControl layoutCommentedRecentActivity = setCommentedRecentActivityContent(channelDataCommentedRecentActivity, haveAccessToPC);
				layoutCommentedRecentActivity.setVerticalAlignment(3);
				l.addChild(layoutCommentedRecentActivity);
			}
			
			l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			l.addHeadingText(com.yahoo.go.skinui.Str.t[989]);
			
			if ((loginStatus & 3) != 3)
			{
				com.yahoo.go.skinui.FTIControl cLearMore = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[134], null, 0, - 1, STATEFLAG_HIDE_ONESEARCH);
				cLearMore.setVerticalAlignment(3);
				l.addChild(cLearMore);
				l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			}
			else
			{
				com.yahoo.go.skinui.FTIControl layoutAddContactsPhotos = createStaticCenterChannel(com.yahoo.go.skinui.Str.t[983], com.yahoo.go.skinui.Str.t[142], IconManager.getImageHolder("yicon://misc/add_contact", com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ), 24, null, 1, false);
				layoutAddContactsPhotos.setVerticalAlignment(3);
				l.addChild(layoutAddContactsPhotos);
				l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
				
				object[] channelRecentContactsPhotos = null;
				if (array != null)
				{
					channelRecentContactsPhotos = (object[]) array[1];
				}
				com.yahoo.go.skinui.FTIControl layoutRecentContactsPhotos = setRecentContactsPhotosContent(channelRecentContactsPhotos, haveAccessToPC);
				if (layoutRecentContactsPhotos != null)
				{
					layoutRecentContactsPhotos.setVerticalAlignment(3);
					l.addChild(new com.yahoo.go.skinui.SpacerControl(1));
					l.addChild(layoutRecentContactsPhotos);
					l.addChild(new com.yahoo.go.skinui.SpacerControl());
				}
				
				com.yahoo.go.skinui.FTIControl layoutContactsList = setContactsListContent(haveAccessToPC);
				if (layoutContactsList != null)
				{
					layoutContactsList.setVerticalAlignment(3);
					l.addChild(layoutContactsList);
					l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
				}
			}
			
			l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
			l.addHeadingText(com.yahoo.go.skinui.Str.t[990]);
			
			object[] channelDataLatestPhotos = null;
			if (array != null)
			{
				channelDataLatestPhotos = (object[]) array[2];
			}
			com.yahoo.go.skinui.FTIControl layoutLatestPhotos = setLatestPhotosContent(channelDataLatestPhotos, haveAccessToPC);
			layoutLatestPhotos.setVerticalAlignment(3);
			l.addChild(layoutLatestPhotos);
			l.addChild(new com.yahoo.go.skinui.SpacerControl());
			
			object[] channelDataInterestingPhotos = null;
			if (array != null)
			{
				channelDataInterestingPhotos = (object[]) array[3];
			}
			
			com.yahoo.go.skinui.FTIControl layoutInterestingPhotos = setInterestingPhotosContent(channelDataInterestingPhotos, haveAccessToPC);
			layoutInterestingPhotos.setVerticalAlignment(3);
			l.addChild(layoutInterestingPhotos);
			
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			
			// jcomm is five entries longer than the id2cmd result: the favourite-photos command,
			// then next, previous, top and end of page, in that order.
			int[] id2cmdIds = new int[]{734, CID_BACK};
			javax.microedition.lcdui.Command[] temp_jcommAux = id2cmd(id2cmdIds);
			javax.microedition.lcdui.Command[] jcomm = new javax.microedition.lcdui.Command[temp_jcommAux.Length + 5];
			
			System.Array.Copy(temp_jcommAux, 0, jcomm, 0, temp_jcommAux.Length);
			
			jcomm[temp_jcommAux.Length] = id2cmdEx(810, STATE_FAVORITE_PHOTOS);
			jcomm[temp_jcommAux.Length + 1] = com.yahoo.go.app.PanelController.s_cmdGoToNextInPage;
			jcomm[temp_jcommAux.Length + 2] = com.yahoo.go.app.PanelController.s_cmdGoToPreviousInPage;
			jcomm[temp_jcommAux.Length + 3] = com.yahoo.go.app.PanelController.s_cmdGoToTopOfPage;
			jcomm[temp_jcommAux.Length + 4] = com.yahoo.go.app.PanelController.s_cmdGoToEndOfPage;
			l.setCommands(jcomm);
			
			l.setCommandListener(this);
			l.setLayoutListener(this);
			
			// A remembered index inside the layout is moved to the previous selectable item and
			// set as bookmark, then reset to -1 so the restore happens only once. If no selectable
			// item precedes it, the index is left unchanged.
			if (m_selectedWidgetCenterIdx > - 1 && m_selectedWidgetCenterIdx < l.size())
			{
				m_selectedWidgetCenterIdx = l.getPrevSelectableItem(m_selectedWidgetCenterIdx);
				if (m_selectedWidgetCenterIdx > - 1)
				{
					l.setBookmark(new System.Object[]{new javaNet.lang.Integer(- 1), new javaNet.lang.Integer(m_selectedWidgetCenterIdx), null});
					m_selectedWidgetCenterIdx = - 1;
				}
			}
			
			// The thumbnail is taken from the interesting channel: element 0 of the first entry in
			// its slot 1. Without one, cached image data for the default image icon is used.
			System.Byte[] recentThumb = null;
			if (array != null)
			{
				channelDataInterestingPhotos = (object[])array[3];
				if (channelDataInterestingPhotos != null)
				{
					object[] buffer= (object[])channelDataInterestingPhotos[1];
					if (buffer != null)
					{
						object[] objbuffer= (object[])buffer[0];
						recentThumb= (System.Byte[])objbuffer[0];
					}
				}
			}
			if (recentThumb == null)
			{
				recentThumb = IconManager.checkForCachedImageData("yicon://image/image", true, null, com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ, false);
			}

			persistState(PanelController.smGetStateData(), null, com.yahoo.go.skinui.Str.t[998], com.yahoo.go.skinui.Str.t[990], recentThumb, TEMPLATE_A);
				
			return l;
		}
		}

		/// <summary>
		/// Maps an interval code to its label for "", "1h", "8h", "1d", "7d" and "30d"; any other
		/// code returns an empty string. activityInterval must be non-null. The "", "1d", "7d" and
		/// "30d" labels match the settings checkboxes.
		/// </summary>
		private System.String getActivityHeader(System.String activityInterval)
		{
			System.String activityHeader = "";
			if (activityInterval.Equals(""))
				activityHeader = com.yahoo.go.skinui.Str.t[1388];
			else if (activityInterval.Equals("1h"))
				activityHeader = com.yahoo.go.skinui.Str.t[1387];
			else if (activityInterval.Equals("8h"))
				activityHeader = com.yahoo.go.skinui.Str.t[1385];
			else if (activityInterval.Equals("1d"))
				activityHeader = com.yahoo.go.skinui.Str.t[1386];
			else if (activityInterval.Equals("7d"))
				activityHeader = com.yahoo.go.skinui.Str.t[1390];
			else if (activityInterval.Equals("30d"))
				activityHeader = com.yahoo.go.skinui.Str.t[1389];
			return activityHeader;
		}
	}
}
}
}
}
