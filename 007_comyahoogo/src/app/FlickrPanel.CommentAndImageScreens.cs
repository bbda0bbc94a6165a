/*
 * Builds the panel's photo screens: a page of comments for one photo, a full-screen view of one
 * image, and a chooser showing a photo-stream entry above a list of sets. It also builds two
 * placeholder loading layouts and handles one search command. Each screen builder reads its inputs
 * from the state-data array by fixed index. Manager calls are bracketed by
 * AbstractManager.startPage and endPage. A ticket's NETWORK flag decides whether loading text or
 * results are shown. Built screens are recorded with persistState and get their commands with this
 * panel as command and layout listener.
 */
using System;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.app.protocol;

namespace com.yahoo.go.app
{
	public partial class FlickrPanel : PanelController, com.yahoo.go.skinui.ILayoutListener, ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		#region Class Methods
		#region create screen methods

		/// <summary>
		/// Reads the state array: index 0 photo id, 1 username, 5 owner id, 13 the one-based
		/// position of the first comment to show. Photo details must arrive before anything is
		/// built. After that it fetches the comments and lays out, in order, a photo header, an
		/// optional activity link, an optional add-comment link, up to 20 comments, and a more
		/// button.
		/// </summary>
		private Layout createScreenViewComments(object[] stateData, bool refresh)
		{
			String ownerId = (String)stateData[5];
			String photoId = (String)stateData[0];
			String username = (String)stateData[1];
			int commentStart = ((javaNet.lang.Integer)stateData[13]).intValue();

			String photoTitle="";
			bool enableNewCommentLink = false;

			// This page wraps only the details request and is closed right after it, before the
			// NETWORK check.
			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			Ticket tk = Ticket.getUserTicket(TICKET_GET_PHOTO_DETAILS);
			Object[] photoDetails = myFlickrManager.getPhotoDetails(
				tk,
				photoId,
				ownerId,
				username,
				ResolutionSkinData.Width_LISQ,
				ResolutionSkinData.Height_LISQ,
				RallaLin.s_numColors,
				false, /* compete against other tickets */
				false); /* do not force refresh*/
			com.yahoo.go.app.protocol.AbstractManager.endPage();

			// Ticket.NETWORK marks a ticket whose response is still outstanding. Without photo details
			// the screen cannot be built, so the loading screen is returned. The page opened above
			// is already closed at this point.
			if ((tk.flags & Ticket.NETWORK) == Ticket.NETWORK)
				return createAnimLoadingScreen(7, null, false, this, this);

			// The page opened on the next line stays open through the comments request and the
			// whole layout build, until the endPage near the end of the method.
			Ticket tk1 = Ticket.getUserTicket(28);
			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			Object[] comments = myFlickrManager.getComments(tk1, ownerId, refresh);
			setLoadingTitleForOutgoingTicket(tk1, Str.t[984]);

			Layout innerLayout = new Layout();

			byte[] imgData = null;

			// The state id of the screen behind this one; further down it decides whether the link
			// with action 33 is added.
			int actId = smGetUSIStateId(smGetBackStateUSI());
			if (photoDetails != null)
			{
				String fullPhotoUid = photoId;

				// The pseudo id "contact" is cached under a key prefixed with the username, so
				// username "u1" gives the key "u1contact".
				if ("contact".Equals(photoId))
				{
					fullPhotoUid = username + photoId;
				}
				Object[] cachedobj = myFlickrManager.getCachedPhoto(fullPhotoUid, ownerId, false);
				if (cachedobj != null)
				{
					imgData = (byte[])cachedobj[0]; // image data

					// A cached entry can lack bytes. The icon manager's cached data is then tried,
					// keyed by the entry's index 7 and 13 values at thumbnail size.
					if (imgData == null)
					{
						imgData = IconManager.checkForCachedImageData(new AbstractManager.ImageItem1((String)cachedobj[7], (String)cachedobj[13]), true, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
					}
				}

				// A nonzero value at details index 10 turns on the add-comment link and command; a
				// null entry leaves them off.
				if (photoDetails[10] != null)
				{
					enableNewCommentLink = ((javaNet.lang.Integer)photoDetails[10]).intValue() == 0 ? false : true;
				}
				if (photoDetails[1] != null)
				{
					photoTitle = (String)photoDetails[1];
				}
			}

			// Status line under the title: the loading text while tk1 is pending, a no-comments
			// text for an empty result, otherwise a text formatted with the comment count.
			String statusMsg = null;
			if ((tk1.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				// still waiting for a response
				statusMsg = Str.t[984];
			}
			else
			{
				// waiting is over. Check how the comments came in
				if (comments.Length == 0)
				{
					// No comments, display message 
					statusMsg = Str.t[962];
				}
				else
				{
					// got data. Display data
					statusMsg = Util.buildString(Str.t[1005], new Object[] { javaNet.lang.Integer.ToString(comments.Length) });
				}
			}

			innerLayout.addChild(new SpacerControl(1).setVisibility(false));

			String pmu1 = buildItemMarkup(0,
				true,
				photoTitle,
				statusMsg,
				null);

			ImageHolder icon1;
			// With no local bytes, the header icon is requested from the icon manager using
			// details indices 7 and 13 at thumbnail size.
			if (imgData == null)
			{
				icon1 = IconManager.getImageHolder((String)photoDetails[7],
					(String)photoDetails[13],
					null,
					ResolutionSkinData.Width_LISQ,
					ResolutionSkinData.Height_LISQ,
					true,
					true);
			}
			else
			{
				icon1 = new ImageHolder(imgData, false);
			}

			FTIControl fti = new FTIControl(pmu1,
				new ImageHolder[] { icon1 },
				2,
				-1,
				STATEFLAG_HIDE_ONESEARCH);
			innerLayout.addChild(fti);
			innerLayout.addChild(new SpacerControl().setVisibility(false));

			// Only when the previous state is 73, 101 or STATE_OTHERS_PHOTOS_ACTIVITY is an extra
			// link with action 33 added.
			switch (actId)
			{
				case 73: // Fall Through 
				case 101: // Fall Through 
				case STATE_OTHERS_PHOTOS_ACTIVITY:
					innerLayout.addChild(new SpacerControl());
					FTIControl lnkToActiv = new FTIControl(Str.t[980],
						null,
						-1,
						-1,
						1);
					lnkToActiv.setActionId(33);
					innerLayout.addChild(lnkToActiv);
					break;
			}

			// The add-comment row also waits for the comments ticket to finish, so it never sits
			// above a loading status.
			if (enableNewCommentLink
				&& (tk1.flags & Ticket.NETWORK) != Ticket.NETWORK)
			{
				ImageHolder iconAddComment = IconManager.getImageHolder("yicon://action/add_comment",
					ResolutionSkinData.Icon_Width_1_Line,
					ResolutionSkinData.Icon_Height_1_Line);
				String pmu3 = buildItemMarkup(2,
					true,
					Str.t[765],
					null, null);
				FTIControl ftiAddComment = new FTIControl(pmu3,
						new ImageHolder[] { iconAddComment },
						2,
						-1,
						1);
				ftiAddComment.setActionId(12);
				ftiAddComment.setImageMargins(0, 2, 1, 1);
				ftiAddComment.setVerticalAlignment(3);
				innerLayout.addChild(new SpacerControl());
				innerLayout.addChild(ftiAddComment);
				innerLayout.addChild(new SpacerControl());
			}

			// This is an exclusive index bound for the loop below. With 25 comments and
			// commentStart 21: 21 + 19 = 40 exceeds 25, so the bound is 25 and indices 20 to 24
			// (comments 21 to 25) are shown. With commentStart 1 the bound is 20, giving 20
			// comments.
			int commentOffsetCountToStopAt = 0;
			if (comments.Length > 0)
			{
				if (commentStart + 20 - 1 <= comments.Length)
					commentOffsetCountToStopAt = commentStart + 20 - 1;
				else
					commentOffsetCountToStopAt = comments.Length;

				// The layout carries the add-comment flag as its attribute.
				innerLayout.setAttribute(new javaNet.lang.Boolean(enableNewCommentLink));

				String latestCommentText = null;
				// Each comment array supplies index 2 (joined with a fixed string) as the first
				// line, 4 as the body (empty when null), and 3 as the last line. The whole array
				// is attached to the row, with action 6, for the handler.
				for (int i = (commentStart - 1); i < comments.Length && i < commentOffsetCountToStopAt; i++)
				{
					Object[] c = (Object[])comments[i];
					String commentTitle = (String)c[2] + " " + Str.t[1154];
					String commentText = c[4] != null ? (String)c[4] : "";
					String commentDate = (String)c[3];
					// Keeps the text of the first comment shown on this page; it is handed to
					// persistState below.
					if (latestCommentText == null)
					{
						latestCommentText = commentText;
					}
					javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
					sb.append(commentTitle);
					sb.append("\n{F:0}");
					sb.append(commentText);
					sb.append("\n");
					sb.append(commentDate);

					FTIControl fticAddComment = new FTIControl(sb.ToString(), null,
						2,
						-1,
						257);
					fticAddComment.setActionId(6);
					fticAddComment.setAttribute(c);
					fticAddComment.setLinkCommand(id2cmd(65558));
					innerLayout.addChild(fticAddComment);
					innerLayout.addChild(new SpacerControl());
					// Only a page that starts at the first comment writes that comment's index 0
					// value into state slot 7 and stores the state.
					if (i == 0)
					{
						stateData[7] = (String)c[0];
						smSetStateData(stateData);
					}
				}

				// The state is persisted only when at least one comment exists.
				persistState(stateData, null, photoTitle, latestCommentText, imgData, TEMPLATE_A);

			}
			// With no comments, both the start and the stop passed to the title are 0.
			int commentDisplayStart = comments.Length > 0 ? commentStart : 0;
			int commentDisplayStop = commentDisplayStart == 0 ? 0 : commentOffsetCountToStopAt;
			m_resultPassionTitle = Util.buildTitleString(Str.t[974],
				javaNet.lang.Integer.ToString(comments.Length),
				commentDisplayStart,
				commentDisplayStop,
				0,
				comments.Length,
				true);

			javaNet.util.Vector cmds = new javaNet.util.Vector();
			// More appears only when comments remain past this page, and command 769 only when
			// this page is not the first. Command 765 follows the same flag as the add-comment
			// link.
			if (commentOffsetCountToStopAt < comments.Length)
			{
				addMoreButton(innerLayout, 768, ACTION_MORE);
				cmds.addElement(id2cmd(768));
			}
			if (commentStart > 1)
			{
				cmds.addElement(id2cmd(769));
			}
			if (enableNewCommentLink)
			{
				cmds.addElement(id2cmd(765));
			}
			cmds.addElement(id2cmd(29));
			cmds.addElement(id2cmd(CID_BACK));
			cmds.addElement(id2cmd(734));
			// The collected commands are copied into a fixed array because setCommands takes an
			// array.
			javax.microedition.lcdui.Command[] cmdArray = new javax.microedition.lcdui.Command[cmds.size()];
			cmds.CopyTo(cmdArray);

			innerLayout.setCommands(cmdArray);
			innerLayout.setCommandListener(this);
			innerLayout.setLayoutListener(this);

			// Closes the page opened before the comments request.
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			if (isActivePanel())
				RallaLin.setStatusBarTitle(this.ToString());

			return innerLayout;
		}
		/// <summary>
		/// Reads photo id, username and owner id from state indices 0, 1 and 5. It takes one of two
		/// paths: after state 28 with an activity object, it uses that object's index 8 and 9;
		/// otherwise it uses cached or fetched photo details at index 7 and 13. When the full-size
		/// bytes are not yet available, a thumbnail is shown instead, with a line of text under it.
		/// </summary>
		private Layout createScreenFullScreenImage(object stateData, bool bRefresh)
		{
			String photoId = (String)((object[])stateData)[0];
			String ownerId = (String)((object[])stateData)[5];
			String username = (String)((object[])stateData)[1];

			// Frees the previously held full-screen image before a new one is built.
			releaseFullScreenImage();
			Layout layout = new Layout();
			Ticket tk1 = Ticket.getUserTicket(STATE_UPDATE_FULL_SCREEN);

			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			// Get the full screen image
			ImageHolder ihFS = null;
			// Set to true whenever the thumbnail fallback is used instead of full-size bytes; it
			// later selects the centred thumbnail layout.
			bool bFullResImageLoaded = false;

			if (smGetUSIStateId(smGetBackStateUSI()) == 28
				&& m_currentActivityObject != null)
			{
				Object[] obj = m_currentActivityObject;
				byte[] data = myFlickrManager.getFullScreenPhoto(
					tk1,
					photoId,
					ownerId,
					(String)obj[8],
					(String)obj[9],
					ResolutionSkinData.Display_Width,
					ResolutionSkinData.Display_Height,
					RallaLin.s_numColors,
					m_bFlipFullScreen,
					false);// do not force refresh
				AbstractManager.endPage();
				if (data == null)
				{
					ihFS = IconManager.getImageHolder((string)obj[8],
						(string)obj[9],
						null,
						ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						true,
						true);
					bFullResImageLoaded = true;
				}
				else
				{
					ihFS = new ImageHolder(data);
				}
			}
			else
			{
				bool isMyOwnerId = myFlickrManager.isMyOwnerId(username);
				// The pseudo ids null, "me" and "contact" get the username as prefix unless the
				// username is the user's own. Username "u1" with photo id "me" gives "u1me".
				bool isUIDChanged = (photoId == null
					|| photoId.Equals("me") 
					|| photoId.Equals("contact"));
				String photoUid = (isMyOwnerId || !isUIDChanged)
					? photoId
					: (username + photoId);
				AbstractManager.startPage(myFlickrManager);
				Object[] photoUrls = myFlickrManager.getCachedPhoto(
					photoUid,
					ownerId, true);
				// On a cache miss the details are requested. A null result means nothing has
				// arrived yet, so the page is closed and the loading screen is returned.
				if (photoUrls == null)
				{
					photoUrls = myFlickrManager.getPhotoDetails(
						Ticket.getUserTicket(TICKET_GET_PHOTO_DETAILS),
						photoId,
						ownerId,
						username,
						ResolutionSkinData.Width_LISQ,
						ResolutionSkinData.Height_LISQ,
						RallaLin.s_numColors,
						false, /* compete against other tickets */
						false); /* do not force refresh */
					if (photoUrls == null)
					{
						// None of the tickets were able to return valid or invalid photo details
						AbstractManager.endPage();
						return createAnimLoadingScreen(7, null, false, this, this);
					}
				}
				byte[] data = myFlickrManager.getFullScreenPhoto(
					tk1,
					photoUid,
					ownerId,
					(String)photoUrls[7],
					(String)photoUrls[13],
					ResolutionSkinData.Display_Width,
					ResolutionSkinData.Display_Height,
					RallaLin.s_numColors,
					m_bFlipFullScreen,
					false);// do not force refresh
				AbstractManager.endPage();
				// No full-size bytes yet: a holder built from the details object stands in.
				if (data == null)
				{
					ihFS = getImageHolderFromPhotoObj(photoUrls);
					bFullResImageLoaded = true;
				}
				else
				{
					ihFS = new ImageHolder(data);
				}
			}

			// Only the active panel takes over the display. Key input goes to this panel, the
			// command bar and status are removed, Pocket PC switches to full-screen mode, and the
			// status bar constraints span the display width.
			if (isActivePanel())
			{
				ihFS.setImageNotReleaseable(false);
				com.yahoo.go.skinui.SkinManager.inst().setKeyListener(this);
				com.yahoo.go.skinui.SkinManager.inst().setCommandBar(null);
				com.yahoo.go.skinui.SkinManager.inst().setStatus(null);
				if (PlatformDetection.IsPocketPC())
					WMUtils.SetFullScreen(true);
				com.yahoo.go.skinui.SkinManager.inst().setStatusBarConstraints(0, ResolutionSkinData.Display_Width);
				com.yahoo.go.skinui.SkinManager.inst().adjustDimensions(true, true, true, true);
			}

			// Set commands
			if (smGetUSIStateId(smGetBackStateUSI()) != 28)
			{
				layout.setCommands(id2cmd(new int[] { CID_BACK, 627, 630, 1153 }));
			}
			else
			{
				if (m_currentState == EXT_STATE_FULL_SCREEN)
				{
					layout.setCommands(id2cmd(new int[] { CID_BACK, 1153 }));
				}
				else
				{
					layout.setCommands(id2cmd(new int[] { CID_BACK }));
				}
			}
			layout.setCommandListener(this);

			// Scrolling is off and the margin is zero, so the image starts at the layout edge.
			layout.enableScrolling(false);
			layout.setMargin(0);

			m_FullScreenImgHolder = ihFS;
			// For the thumbnail fallback, growing invisible spacers above the image and below the
			// text share the leftover height.
			if (bFullResImageLoaded)
			{
				SpacerControl top = new SpacerControl(2).setVisibility(false);
				top.setGrowY(-1, 2);
				layout.addChild(top);
			}

			IconControl fscontrol1 = new IconControl(m_FullScreenImgHolder, 1);
			layout.addChild(fscontrol1);

			if (bFullResImageLoaded)
			{
				FTIControl fti = new FTIControl("{FC:ffffff}" + Str.t[245].Trim() + '\n',
					null,
					0,
					-1,
					768);
				fti.setHorizontalAlignment(3);
				layout.addChild(new SpacerControl().setVisibility(false));
				layout.addChild(fti);
				SpacerControl bottom = new SpacerControl(2).setVisibility(false);
				bottom.setGrowY(-1, 2);
				layout.addChild(bottom);
			}
			else
			{
				// Otherwise half of the unused display height becomes the layout spacing. A
				// 320-pixel display with a 240-pixel image gives a spacing of 40.
				int imgHt = ResolutionSkinData.Display_Height - fscontrol1.getPreferredHeight();
				if (imgHt > 0)
				{
					layout.setSpacing(imgHt >> 1);
				}
			}
			// The manager's copy is released once the holder is stored in m_FullScreenImgHolder.
			myFlickrManager.releaseFullScreenPhoto();
			return layout;
		}

		/// <summary>
		/// Resets the grid start index to 1. For the user's own photos it reads widget centre data;
		/// for a contact it reads only cached photos of the "contact" album. The centre row shows
		/// the photo count and a preview. Up to 20 sets follow from albumObjList index 1 onward;
		/// index 0 is the entry attached to the centre row.
		/// </summary>
		private Layout createScreenSetSelector(object stateData, String ownerId, bool forceRefresh)
		{
			m_statedata_gridViewStartIdx = 1;
			String otherInfoText = "";
			String titleText = null;
			String strCenterChannel = null;
			Object[] centerObjs = null;
			int intNumPhotos = 0;
			ImageHolder centerIcon = null;
			FTIControl centerChannel = null;
			int maxDisplayLength = 20;
			byte[] centerImage = null;

			bool bMyPhotos = myFlickrManager.isMyOwnerId(ownerId);
			Ticket tk0 = Ticket.getUserTicket(m_currentState);
			// Bit 1024 is cleared on both tickets before any request is made with them.
			tk0.flags &= ~1024;

			com.yahoo.go.app.protocol.AbstractManager.startPage(myFlickrManager);
			Ticket tk = Ticket.getUserTicket(TICKET_TMP);
			tk.flags &= ~1024;
			Object[] albumObjList = myFlickrManager.getAlbums(tk, ownerId, true, forceRefresh);

			if (bMyPhotos)
			{
				m_resultPassionTitle = null;
				titleText = Str.t[1319];
				Object[] v = myFlickrManager.getWidgetCenterData(tk0, forceRefresh || myFlickrManager.needForPCChanges(), 0, 1, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, RallaLin.s_numColors);
				setLoadingTitleForOutgoingTicket(tk0, Str.t[1158]);
				Object[] photodataobj = (Object[])v[0];

				// Centre data is used only when its entries at index 0 and 6 are present.
				if (photodataobj != null && photodataobj[6] != null && photodataobj[0] != null)
				{

					centerObjs = (Object[])photodataobj[0];
					if (centerObjs != null)
					{
						// In the centre object, index 2 is the photo count and index 1 a list of
						// album entries. The first entry's index 0 bytes become the preview; an
						// empty list falls back to the cached icon for the current state.
						intNumPhotos = ((javaNet.lang.Integer)centerObjs[2]).intValue();
						Object[] albumResult = (Object[])centerObjs[1];
						if (albumResult != null && albumResult.Length > 0)
						{
							Object[] childAlbum = (Object[])albumResult[0];
							centerImage = (byte[])childAlbum[0];
						}
						else
						{
							centerImage = IconManager.checkForCachedImageData(getIconAccordingToState(m_currentState), true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false);
						}
					}
				}
			}
			else
			{
				m_resultPassionTitle = myFlickrManager.getContactNameFromId(ownerId);
				titleText = Str.t[1314]; 
				centerObjs = myFlickrManager.getPhotosFromAlbum(Ticket.getUserTicket(m_currentState),
					"contact",// resolves to ownerid of contact and gets content of that contact.
					ownerId,
					1, // index of 1st element
					MAX_PICS_ON_GRID, // get X pics on grid
					ResolutionSkinData.Width_LISQ,
					ResolutionSkinData.Height_LISQ,
					RallaLin.s_numColors,
					forceRefresh,
					false, /* allow other tickets to succeed even if previous tickets have not finished*/
					true); //  Only cached objects if any
				setLoadingTitleForOutgoingTicket(tk0, Str.t[1158]);
				if (centerObjs != null)
				{
					intNumPhotos = ((javaNet.lang.Integer)centerObjs[2]).intValue();
					Object[] albumResult = (Object[])centerObjs[1];
					if (albumResult != null && albumResult.Length > 0)
					{
						centerImage = getBubbleImage(albumResult);
					}
					else
					{
						centerImage = IconManager.checkForCachedImageData(getIconAccordingToState(m_currentState), true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false);
					}
				}
			}

			if (intNumPhotos > 0)
			{
				// A count of exactly 1 uses the single-photo text; any other positive count is
				// formatted into the plural text.
				strCenterChannel = intNumPhotos != 1
					? Util.buildString(Str.t[1006], new Object[] { new javaNet.lang.Integer(intNumPhotos) })
					: Str.t[963];
				ImageHolder photoIconHolder = getImageHolderFromPhotosObj(centerObjs);
				centerChannel = createStaticCenterChannel(strCenterChannel,
					null,
					photoIconHolder,
					-1,
					null,
					1,
					false);
			}
			else
			{
				strCenterChannel = Str.t[972];
				centerIcon = IconManager.getImageHolder("yicon://image/image",
					ResolutionSkinData.Width_LISQ,
					ResolutionSkinData.Height_LISQ);
				String pmu = buildItemMarkup(1,
					true,
					strCenterChannel,
					null, null);

				centerChannel = new FTIControl(pmu,
					new ImageHolder[] { centerIcon },
					2,
					-1,
					1);
				centerChannel.setImageMargins(0, 2, 1, 1);
				centerChannel.setVerticalAlignment(3);
			}

			com.yahoo.go.app.protocol.AbstractManager.endPage();
			Layout innerLayout = new Layout();
			innerLayout.addHeadingText(titleText);
			innerLayout.addChild(new SpacerControl().setVisibility(false));
			centerChannel.setLinkCommand(id2cmd(65558));

			// When the set list is null, the centre row instead gets the photo-stream album object
			// from the manager, paired with the title.
			centerChannel.setAttribute(new Object[] { albumObjList == null ? myFlickrManager.getPhotoStreamAlbumObj(bMyPhotos) : albumObjList[0], m_resultPassionTitle });
			innerLayout.addChild(centerChannel);
			innerLayout.addChild(new SpacerControl(3).setVisibility(false));

			String albumSize = null;
			// No set list yet and the centre ticket still pending: a loading heading takes the
			// place of the sets.
			if (albumObjList == null && (tk0.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				innerLayout.addChild(new SpacerControl().setVisibility(false));
				innerLayout.addHeadingText(Str.t[995]);
				innerLayout.addChild(new SpacerControl().setVisibility(false));
				FTIControl msg = FTIControl.getUpdateControl(Str.t[1158]);
				innerLayout.addChild(msg);
			}
			else if (albumObjList != null && albumObjList.Length > 1)
			{
				// The list includes index 0, so more than 21 entries means more than 20 sets and
				// the heading shows the cap. With 26 entries the heading says 20 and the loop
				// shows indices 1 to 20.
				albumSize = albumObjList.Length > maxDisplayLength + 1
					? Util.buildString(Str.t[1000], new Object[] { new javaNet.lang.Integer(maxDisplayLength) })
					: Util.buildString(Str.t[996], new Object[] { new javaNet.lang.Integer(albumObjList.Length - 1) });

				ImageHolder albumIcon = IconManager.getImageHolder("yicon://image/photoset",
					ResolutionSkinData.Icon_Width,
					ResolutionSkinData.Icon_Height);
				Object[] iconObj = new Object[] { albumIcon };

				innerLayout.addChild(new SpacerControl().setVisibility(false));
				innerLayout.addHeadingText(albumSize);
				innerLayout.addChild(new SpacerControl().setVisibility(false));
				for (int i = 1; i < albumObjList.Length && i <= maxDisplayLength; i++)
				{
					Object[] row = (Object[])albumObjList[i];
					if (row != null)
					{
						// Index 2 of a row is its photo count as a string; exactly "1" picks the
						// singular text.
						String photoCount = String.CompareOrdinal((string)row[2], "1") != 0
							? Util.buildString(Str.t[1006], new Object[] { (string)row[2] })
							: Str.t[963];

						String pmu1 = buildItemMarkup(4,
							true,
							(string)row[1],
							photoCount, null);
						FTIControl fti1 = new FTIControl(pmu1,
							iconObj,
							2,
							-1,
							1);
						fti1.setAttribute(new Object[] { albumObjList[i], m_resultPassionTitle });
						fti1.setLinkCommand(id2cmd(65558));
						fti1.setImageMargins(0, 2, 2, 1);
						fti1.setVerticalAlignment(3);
						innerLayout.addChild(fti1);
						innerLayout.addChild(new SpacerControl().setVisibility(false));
						// This is a reference comparison: a row is preselected only when its index
						// 0 is the same object as m_statedata_aid, not merely an equal string.
						if (m_statedata_aid != null && (Object)m_statedata_aid == row[0])
						{
							innerLayout.selectItem(fti1);
						}
					}
				}
			}
			// State is persisted only after the centre ticket has finished. A ContactItem1 in the
			// state slot is swapped for the current state data first.
			if ((tk0.flags & Ticket.NETWORK) != Ticket.NETWORK)
			{
				Object tmpStateData = smGetStateData();
				if (tmpStateData is ContactsManager.ContactItem1)
				{
					tmpStateData = getCurrentStateData();
				}
				if (intNumPhotos == 0)
				{
					persistState(tmpStateData, null,
						"",
						bMyPhotos ? Str.t[1159] : Str.t[1314],
						centerImage, TEMPLATE_B);
				}
				else
				{
					// The summary title carries the photo count in parentheses. The second line
					// gives the set count, excluding index 0, or "No sets" when the list is null
					// or holds only that entry.
					persistState(tmpStateData, null,
						bMyPhotos ? Util.buildString(Str.t[1159]
							+ " (%1)", new Object[] { new javaNet.lang.Integer(intNumPhotos) })
							: Util.buildString(Str.t[1314]
							+ " (%1)", new Object[] { new javaNet.lang.Integer(intNumPhotos) }),
						albumObjList != null && albumObjList.Length != 1
							? Util.buildString("%1 set(s)", new Object[] { new javaNet.lang.Integer(albumObjList.Length - 1) })
							: "No sets",
						centerImage, TEMPLATE_A);
				}
			}

			if (isActivePanel())
				RallaLin.setStatusBarTitle(this.ToString());

			innerLayout.setLayoutListener(this);
			innerLayout.setCommandListener(this);
			javax.microedition.lcdui.Command[] temp = id2cmd(new int[] { 734, CID_BACK });
			// Two id-based commands come first, followed by the four in-page navigation commands.
			javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[temp.Length + 4];
			System.Array.Copy(temp, 0, commands, 0, temp.Length);
			commands[temp.Length] = s_cmdGoToNextInPage;
			commands[temp.Length + 1] = s_cmdGoToPreviousInPage;
			commands[temp.Length + 2] = s_cmdGoToTopOfPage;
			commands[temp.Length + 3] = s_cmdGoToEndOfPage;
			innerLayout.setCommands(commands);
			return innerLayout;
		}
		#endregion

		#region All Layout methods

		/// <summary>
		/// createImageWidgetLoadingScreen
		/// </summary>
		/// <param name="layout"></param>
		/// <param name="bListview">if true list-style view else Image widget view</param>
		/// <returns></returns>
		private Layout createImageWidgetLoadingScreen(Layout layout, bool bListview)
		{
			// Builds an empty image widget as a placeholder. In list view each row holds 1 slot
			// and there are s_thumbsInRow rows; otherwise s_thumbsInRow slots per row and
			// NumOfThumbRows rows. Command 13 is the only one offered.
			ImageHolder[] ihs = new ImageHolder[0];
			int widgetPPR = bListview ? 1 : RallaLin.s_thumbsInRow;
			int widgetRows = bListview ? RallaLin.s_thumbsInRow : ResolutionSkinData.NumOfThumbRows;
			ImageHolder[] images = ihs;
			ImageWidget widget;
			String[] message = new String[3];
			widget = new ImageWidget(widgetPPR, widgetRows, images, message, null, null, null, -1, null, null, -1, -1, null, -1, -1, 1);

			widget.setCommandListener(this);

			layout.addChild(widget);
			layout.enableScrolling(false);

			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.setCommands(id2cmd(new int[] { 13 }));

			return layout;
		}

		/// <summary>
		/// createListViewLoadingScreen
		/// </summary>
		/// <param name="layout"></param>
		/// <param name="loadingText"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		private Layout createListViewLoadingScreen(Layout layout, String loadingText, int count)
		{
			// Every placeholder row shares one holder with no image, marked as not-available type
			// 1 and sized to thumbnail width and height.
			FTIControl lc = null;
			ImageHolder ih = new ImageHolder((javax.microedition.lcdui.Image)null);
			ih.setNotAvailableImageType(1);
			ih.setWidth(ResolutionSkinData.Width_LISQ);
			ih.setHeight(ResolutionSkinData.Height_LISQ);
			Object[] list = new Object[] { ih };

			String pmu = buildItemMarkup(4,
						  true,
						  null,
						  loadingText, null);
			// Adds count rows with spacers only between them, so a count of 0 adds nothing. An
			// exception while building a row is swallowed and the loop moves on to the next row.
			for (int i = 0; i < count; i++)
			{
				try
				{
					lc = new FTIControl(pmu, list, 0, -1,
						STATEFLAG_HIDE_ONESEARCH);
					layout.addChild(lc);
					if (i < count - 1)
						layout.addChild(new SpacerControl());
				}
				catch (Exception)
				{
				}
			}
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.setCommands(id2cmd(new int[] { 13 }));

			return layout;
		}
		#endregion
		#endregion

		#region Command Action handlers
		private void commandActionForStateSearch(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
		{
			// A search popup left on top of the component stack is popped first, whatever the
			// command.
			if (m_ContSearchPopup != null && RallaLin.s_rallalin.peekComponent() == m_ContSearchPopup)
			{
				RallaLin.s_rallalin.popComponent();
				m_ContSearchPopup = null;
			}
			// Command 29 frees resources and clears the filter. Only non-empty search text pushes
			// a front-page state carrying the search data and is added to the recent searches.
			if (isCmd(cmd, 29))
			{
				myFlickrManager.freeResources(STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT);
				m_statedata_searchFilter = "";
				if (!m_statedata_searchText.Equals(""))
				{
					Object[] usi = smCreateUSI("rallalin-frontpage", 1, 0);

					smPushState(usi, -1, createSearchData(m_statedata_searchText, "flickr", null, null, true));
					myFlickrManager.addToRecentSearchesList(m_statedata_searchText);
				}
			}
		}
		#endregion
	}
}
