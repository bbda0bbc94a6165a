using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
    public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {
        /// <summary>
        /// Takes the icon from the byte array at index 4 of the first activity entry. A failed cast
        /// or index is swallowed and the default comment icon is used. The total is read whenever
        /// the array is non-null, even when it is empty; a null array leaves the total at 0.
        /// </summary>
        private FTIControl setCommentedRecentActivityContent(object[] anActArray, bool bNetworkCallMade)
        {
            ImageHolder icon = null;
            int total = 0;
            string bubble = null;
            if (anActArray != null)
            {
                if (anActArray.Length > 0)
                    try
                    {
                        icon = new ImageHolder((byte[])((object[])anActArray[0])[4], false);
                    }
                    catch (System.Exception)
                    {
                        icon = null;
                    }
                total = myFlickrManager.getPhotosTotal("dynamicalbumcommentactivity").intValue();
            }
            FTIControl channel;
            // Example: with no network call and a total of 3, the bubble is Str.t[626] formatted
            // with 3; with a total of 0 it is Str.t[133].
            if (bNetworkCallMade)
                bubble = Str.t[126];
            else if (total > 0)
                bubble = Util.buildString(Str.t[626], new object[] { new Integer(total) });
            else
                bubble = Str.t[133];
            if (icon == null)
                icon = IconManager.getImageHolder("yicon://misc/comment", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
            // The last argument is true only when hasChannelChanged(5) holds and there is at least
            // one item, so an empty channel is never flagged as changed.
            channel = createStaticCenterChannel(Str.t[625], bubble, icon, 23, id2cmd(65558), 1, hasChannelChanged(5) && total > 0);
            return channel;
        }

        private FTIControl setRecentActivityContent(object[] anActArray, bool bNetworkCallMade)
        {
            ImageHolder icon = null;
            int total = 0;
            string bubble = null;
            // Unlike the commented-activity row, an empty array skips both the icon and the total
            // lookup, so the total stays 0.
            if (anActArray != null && anActArray.Length > 0)
            {
                try
                {
                    var activity = (object[])anActArray[0];
                    // Raw bytes at index 4 are preferred. Otherwise the string at index 8 goes to
                    // IconManager together with index 9. An entry too short for index 8 throws,
                    // the exception is caught, and the default icon is used.
                    if (activity != null && activity.Length > 0 && activity[4] != null)
                        icon = new ImageHolder((byte[])activity[4], false);
                    else if (activity != null && activity.Length > 0 && (string)activity[8] != null)
                        icon = IconManager.getImageHolder((string)activity[8], (string)activity[9], null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true, true);
                }
                catch (System.Exception)
                {
                    icon = null;
                }
                // The key is the fixed prefix followed by the activity interval, so each interval
                // value reads its own total.
                var albumKey = new StringBuffer();
                albumKey.append("dynamicalbumphotosactivity");
                albumKey.append(myFlickrManager.getActivityInterval());
                total = myFlickrManager.getPhotosTotal(albumKey.ToString()).intValue();
            }
            FTIControl channel;
            if (bNetworkCallMade)
                bubble = Str.t[126];
            else if (total > 0)
                bubble = Util.buildString(Str.t[626], new object[] { new Integer(total) });
            else
                bubble = Str.t[152];
            if (icon == null)
                icon = IconManager.getImageHolder("yicon://misc/activity", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
            // Flagged as changed under the same rule as the commented row, but with channel index
            // 4.
            channel = createStaticCenterChannel(Str.t[991], bubble, icon, 22, id2cmd(65558), 1, hasChannelChanged(4) && total > 0);
            return channel;
        }

        private FTIControl setFavoritePhotosContent(object[] aPhotosArray, bool bNetworkCallMade)
        {
            int total = 0;
            // The key is used exactly as spelled; the count is read only when an array was passed.
            if (aPhotosArray != null)
                total = myFlickrManager.getPhotosTotal("dynamcalbumfavorites").intValue();
            var bubble = setFavoritePhotosBubble(bNetworkCallMade, total);
            var icon = getImageHolderFromPhotosObj(aPhotosArray);
            if (icon == null)
                icon = IconManager.getImageHolder("yicon://misc/favourite", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
            FTIControl channel = createStaticCenterChannel(Str.t[979], bubble, icon, 31, id2cmd(65558), 1, false);
            // The count is stored as the channel's attribute so later code can read it back from
            // the row.
            channel.setAttribute(new Integer(total));
            return channel;
        }

        /// <summary>
        /// A network call wins. A count of exactly 1 gives Str.t[988], and a count of 5 gives
        /// Str.t[978] formatted with 5. A count of zero or below gives Str.t[136].
        /// </summary>
        private string setFavoritePhotosBubble(bool bNetworkCallMade, int photoCount)
        {
            string bubble;
            if (bNetworkCallMade)
                bubble = Str.t[128];
            else if (photoCount == 1)
                bubble = Str.t[988];
            else if (photoCount > 1)
                bubble = Util.buildString(Str.t[978], new object[] { new Integer(photoCount) });
            else
                bubble = Str.t[136];
            return bubble;
        }

        private FTIControl setInterestingPhotosContent(object[] aPhotosArray, bool bNetworkCallMade)
        {
            ImageHolder icon = getImageHolderFromPhotosObj(aPhotosArray);
            if (icon == null)
                icon = IconManager.getImageHolder("yicon://image/image", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
            // The bubble text depends only on the network flag. The row takes state flag 1 when
            // photo data exists and STATEFLAG_HIDE_ONESEARCH when the array is null.
            FTIControl channel = createStaticCenterChannel(Str.t[1318], bNetworkCallMade ? 
                Str.t[85] : 
                Str.t[1157], icon, 9, id2cmd(65558), aPhotosArray != null ? 1 : STATEFLAG_HIDE_ONESEARCH, false);
            return channel;
        }

        private FTIControl setLatestPhotosContent(object[] aPhotosArray, bool bNetworkCallMade)
        {
            // aPhotosArray is not read here; the icon is always the generic image icon.
            ImageHolder icon = IconManager.getImageHolder("yicon://image/image", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
            FTIControl channel = createStaticCenterChannel(Str.t[1315], !bNetworkCallMade ?
                Str.t[1160] :
                Str.t[85], icon, 8, id2cmd(65558), 1, false);
            return channel;
        }

        private FTIControl setRecentContactsPhotosContent(object[] aPhotosArray, bool bNetworkCallMade)
        {
            // The total is read even when aPhotosArray is null.
            int total = myFlickrManager.getPhotosTotal("dynamicalbumrecentcontacts").intValue();
            var text = Util.buildString(Str.t[992], new object[] { new Integer(total) });
            if (bNetworkCallMade)
                text = Str.t[129];
            FTIControl channel = null;
            // Returns null when the total is 0 and no network call is pending, so callers must
            // handle a missing row.
            if (total > 0 || bNetworkCallMade)
            {
                ImageHolder imageHolderFromPhotosObj = getImageHolderFromPhotosObj(aPhotosArray);
                if (imageHolderFromPhotosObj == null)
                    imageHolderFromPhotosObj = IconManager.getImageHolder("yicon://image/image", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
                // During a network call with a total of 0 the row is built with
                // STATEFLAG_HIDE_ONESEARCH; it gets flag 1 only when photos exist.
                channel = createStaticCenterChannel(Str.t[986], text, imageHolderFromPhotosObj, 2,
                    id2cmd(65558), total > 0 ? 1 : STATEFLAG_HIDE_ONESEARCH,
                    hasChannelChanged(1) && total > 0);
            }
            return channel;
        }

        private void updateFullScreenImage()
        {
            Layout layout = (Layout)RallaLin.s_navContent.getContent();
            IconControl iconControl = null;
            // The previous image is released before the layout is checked, so it is let go even
            // when no IconControl is found.
            releaseFullScreenImage();
            if (layout != null && (layout.elementAt(1) is IconControl))
                iconControl = (IconControl)layout.elementAt(1);
            if (iconControl != null)
            {
                var cachedPhoto = myFlickrManager.m_cacheSingleFullScreenPhoto;
                // The cached bytes are used only when slot 1 holds data and slot 0 matches the
                // full-screen id derived from m_statedata_pid; otherwise this method does not
                // assign m_FullScreenImgHolder.
                if (cachedPhoto[1] != null && myFlickrManager.getFullScreenIdFromPID(m_statedata_pid).Equals(cachedPhoto[0]))
                {
                    m_FullScreenImgHolder = new ImageHolder((byte[])cachedPhoto[1], false);
                    m_FullScreenImgHolder.setRetryOnImageCreationFailure(true);
                }
                // The manager's cached copy is released once the bytes are wrapped. The layout is
                // then emptied and holds only the new control, with no scrolling and no margin.
                myFlickrManager.releaseFullScreenPhoto();
                layout.removeAllElements();
                layout.enableScrolling(false);
                layout.setMargin(0);
                var fullScreenControl = new IconControl(m_FullScreenImgHolder, 1);
                layout.addChild(fullScreenControl);
                // Centers the image vertically. Example: a display 320 high and an image 200 high
                // leave 120, so the spacing is 60. If the image is taller than the display, the
                // spacing is left unchanged.
                var freeHeight = ResolutionSkinData.Display_Height - fullScreenControl.getPreferredHeight();
                if (freeHeight > 0)
                    layout.setSpacing(freeHeight >> 1);
                // The redraw happens only when this panel is active; otherwise the rebuilt layout
                // waits until it is shown.
                if (isActivePanel())
                    RallaLin.s_rallalin.redrawModifiedContent();
                myFlickrManager.releaseFullScreenPhoto();
            }
        }

        private void updateLocalPhotosImageWidget()
        {
            // Does nothing at all on phones with NoLocalPhotoSupport.
            if (!PhoneConstants.NoLocalPhotoSupport)
            {
                var cached = myFlickrManager.getCachedLocalPhotos();
                if (cached != null)
                {
                    // Slot 0 holds the pids and slot 1 holds the images. They are read by the same
                    // index below, so pids must be at least as long as images.
                    string[] pids = (string[])cached[0];
                    object[] images = (object[])cached[1];
                    if (images != null)
                    {
                        var layout = (Layout)RallaLin.s_navContent.getContent();
                        ImageWidget widget = null;
                        // Works only when the first element of the current layout is an
                        // ImageWidget.
                        if (layout != null && (layout.elementAt(0) is com.yahoo.go.skinui.ImageWidget))
                            widget = (ImageWidget)layout.elementAt(0);
                        if (widget != null)
                        {
                            // Any exception stops the remaining slots and also skips the resize
                            // and the redraw, without reporting anything.
                            try
                            {
                                ImageHolder holder = null;
                                for (var i = 0; i < images.Length; i++)
                                {
                                    holder = widget.getImageHolder(i);
                                    // Slots that already show an image are kept. A slot is filled
                                    // only when it is empty or unavailable and has either an image
                                    // or a pid.
                                    if (holder == null || !holder.isImageAvailable())
                                        if (images[i] != null || pids[i] != null)
                                        {
                                            byte type = 0;
                                            // Type 2 is set when the manager reports the pid as
                                            // uploaded; otherwise the type stays 0.
                                            if (pids[i] != null && myFlickrManager.checkIfPhotoUploadedByPid(pids[i]))
                                                type = 2;
                                            widget.insertImage(i, new ImageHolder((Image)images[i]), pids[i], type);
                                        }
                                }
                                widget.resize();
                                SkinManager.inst().redrawScreen();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    // The pids are stored even when the images are null or the widget is missing.
                    m_statedata_gridPids = pids;
                }
            }
        }

        private string getImageTextFromPhotoObj(object[] photo)
        {
            string caption = null;
            string line1 = null;
            string line2 = null;
            string line3 = null;
            // In states 3, 4, EXT_STATE_MY_PHOTOS and 6 the caption is photo[1] when one detail
            // line is shown and photo[6] otherwise. All other states use Str.t[973] formatted with
            // photo[3].
            if (m_currentState == 3 || m_currentState == 4 ||
                m_currentState == EXT_STATE_MY_PHOTOS || m_currentState == 6)
                if (ResolutionSkinData.Num_Details_For_InfoArea == 1)
                    caption = (string)photo[1];
                else
                    caption = (string)photo[6];
            else
                caption = Util.buildString(Str.t[973], new object[] { (string)photo[3] });
            var markupStyle = 4;
            // One detail shows only the caption. Two show photo[1] and then the caption. Three
            // show photo[1], photo[2] and the caption, and switch the markup style from 4 to 7.
            // Any other count leaves all lines null.
            switch (ResolutionSkinData.Num_Details_For_InfoArea)
            {
                case 1:
                    line1 = caption;
                    break;
                case 2:
                    line1 = (string)photo[1];
                    line2 = caption;
                    break;
                case 3:
                    line1 = (string)photo[1];
                    line2 = (string)photo[2];
                    line3 = caption;
                    markupStyle = 7;
                    break;
            }
            return buildItemMarkup(markupStyle, false, line1, line2, line3);
        }

        private Layout renderListLayoutForGridView(Layout layout, object[] bins, string[] pids)
        {
            object[] attributes = null;
            FTIControl item = null;
            ImageHolder icon = null;
            // Rows are built only when pids is non-null, but the loop runs over bins. Null bins
            // are skipped, and the style is set even when no rows are added.
            if (pids != null)
            {
                for (var i = 0; i < bins.Length; i++)
                    if (bins[i] != null)
                        try
                        {
                            // The two markup lines come from bin indexes 3 and 2, in that order.
                            var markup = buildItemMarkup(4, true, (string)((object[])bins[i])[3],
                                (string)((object[])bins[i])[2], null);
                            icon = getImageHolderFromPhotoObj((object[])bins[i]);

                            object[] icons = new object[] {icon};
                            
                            item = new FTIControl(markup, icons, 2, -1, 1);
                            item.setLinkCommand(id2cmd(65558));
                            if (icon != null)
                                item.setImageMargins(0, 4, 2, 2);
                            // Only slots 1, 3 and 4 of the 15-slot attribute array are copied from
                            // the bin; all the others stay null.
                            attributes = new object[15];
                            attributes[0] = null;
                            attributes[1] = ((object[])bins[i])[1];
                            attributes[2] = null;
                            attributes[3] = ((object[])bins[i])[3];
                            attributes[4] = ((object[])bins[i])[4];
                            item.setAttribute(attributes);
                            layout.addChild(item);
                            // A spacer follows every row except the one at the last index. If the
                            // last bin is null, the row before it still gets a trailing spacer.
                            if (i < bins.Length - 1)
                                layout.addChild(new SpacerControl());
                        }
                        catch (System.Exception)
                        {
                        }
            }
            layout.setStyle(2);
            return layout;
        }

        private Layout createScreenFlickrSignup()
        {
            // Sets the status bar title as a side effect of building the screen.
            var layout = new Layout().setSpacing(5);
            RallaLin.setStatusBarTitle(Str.t[770]);
            object[] suggestions = null;
            // An empty or missing username is filled from YahooManager.getYID(), or set to "" when
            // that returns null.
            if (m_currentSignUpFlickrUsername == null || m_currentSignUpFlickrUsername.Length <= 0)
                m_currentSignUpFlickrUsername = YahooManager.getYID() == null ? "" : YahooManager.getYID();
            switch (m_signUpMode)
            {
                case 0:
                    // Tries a lookup on an offline ticket first. Only when that returns nothing
                    // does it issue TICKET_FIND_USER, with bit 1024 cleared.
                    suggestions = myFlickrManager.getUsernameSuggestions(Ticket.createOfflineTicket(),
                        m_currentSignUpFlickrUsername, false);
                    if (suggestions == null)
                    {
                        var findTicket = Ticket.getUserTicket(TICKET_FIND_USER);
                        findTicket.flags &= ~1024;
                        suggestions = myFlickrManager.getUsernameSuggestions(findTicket, m_currentSignUpFlickrUsername, true);
                        // Without suggestions, or without Ticket.NETWORK, the loading screen is
                        // shown until the ticket completes.
                        if (suggestions == null || (findTicket.flags & Ticket.NETWORK) != Ticket.NETWORK)
                            return createAnimLoadingScreen(4, null, false, this, this);
                    }
                    break;
                case 2:
                    // Mode 2 shows the taken-name message and up to two alternatives, from slots 1
                    // and 2. Each alternative is a link with action 20 bound to CID_OKSELECT.
                    var takenText = Util.buildString(Str.t[161], new object[] { m_currentSignUpFlickrUsername });
                    layout.addText(takenText);
                    layout.addChild(new SpacerControl(3));
                    var ticket = Ticket.getUserTicket(TICKET_FIND_USER);
                    ticket.flags &= ~1024;
                    suggestions = myFlickrManager.getUsernameSuggestions(ticket, m_currentSignUpFlickrUsername, false);
                    if (suggestions == null)
                        suggestions = new object[3];
                    if (suggestions[1] != null && ((string)suggestions[1]).Length != 0)
                    {
                        var firstSuggestion = new FTIControl((string)suggestions[1], null, 0, -1, 1);
                        firstSuggestion.setActionId(20);
                        firstSuggestion.setLinkCommand(id2cmd(CID_OKSELECT));
                        layout.addChild(firstSuggestion);
                        layout.addChild(new SpacerControl(3));
                    }
                    if (suggestions[2] != null && ((string)suggestions[2]).Length != 0)
                    {
                        var secondSuggestion = new FTIControl((string)suggestions[2], null, 0, -1, 1);
                        secondSuggestion.setActionId(20);
                        secondSuggestion.setLinkCommand(id2cmd(CID_OKSELECT));
                        layout.addChild(secondSuggestion);
                        layout.addChild(new SpacerControl(3));
                    }
                    break;
            }
            var usernameEdit = new LineEditControl(50, Str.t[764], m_currentSignUpFlickrUsername, LineEditControl.INPUT_STANDARD);
            // The edit field offers commands 66154 and CID_BACK plus an added OK command, and this
            // panel handles all three.
            Command[] commands = id2cmd(new int[] { 66154, CID_BACK });
            commands = addCmdToArr(commands, new CommandEx(Str.t[13], Command.OK, 2, 0));
            usernameEdit.setCommandHandling(commands, this);
            usernameEdit.setActionId(19);
            string message = null;
            FTIControl messageControl = null;
            FTIControl hintControl = null;
            if (suggestions != null)
            {
                // An empty slot 0 gives Str.t[163], formatted with the current username or
                // YHttp.s_yid when that is empty, and hint Str.t[131]. Otherwise Str.t[162] is
                // formatted with slot 0 and paired with hint Str.t[130].
                if (suggestions[0] == null || ((string)suggestions[0]).Length == 0)
                {
                    message = Util.buildString(Str.t[163], new object[] {
                        m_currentSignUpFlickrUsername != null && m_currentSignUpFlickrUsername.Length > 0 ?
                        m_currentSignUpFlickrUsername : YHttp.s_yid});
                    messageControl = new FTIControl(message + "\n", null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                    hintControl = new FTIControl(Str.t[131], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                }
                else
                {
                    message = Util.buildString(Str.t[162], new object[] { (string)suggestions[0] });
                    messageControl = new FTIControl(message + "\n", null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                    hintControl = new FTIControl(Str.t[130], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                }
            }
            layout.setCommandListener(this);
            layout.setCommands(id2cmd(new int[] { 13 }));
            layout.addChild(usernameEdit);
            // The message and hint appear only outside mode 2, which lists its alternatives above
            // the field instead. Modes other than 0 and 2 leave suggestions null and show only the
            // edit field.
            if (suggestions != null && m_signUpMode != 2)
            {
                layout.addChild(messageControl);
                layout.addChild(hintControl);
            }
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            return layout;
        }

        private byte[] getBubbleImage(object[] aPhotosStruct)
        {
            byte[] imageData = null;
            object[] photo = null;
            if (aPhotosStruct != null)
            {
                // Reads only the first photo. It takes the bytes in its slot 0 and otherwise looks
                // up cached image data for the URL in slot 7. It returns null when the struct or
                // the first photo is null.
                photo = (object[])aPhotosStruct[0];
                if (photo != null)
                {
                    imageData = (byte[])photo[0];
                    if (imageData == null)
                    {
                        string imageUrl = (string)photo[7];
                        imageData = IconManager.checkForCachedImageData(imageUrl, true, null, ResolutionSkinData.Width_LISQ,
                            ResolutionSkinData.Height_LISQ, true);
                    }
                }
            }
            return imageData;
        }
    }
}
