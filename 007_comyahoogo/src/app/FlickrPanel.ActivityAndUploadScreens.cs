/*
 * Builds the Flickr panel's screens as Layout objects: recent activity, invite type, invite
 * recipients, about, upload list, privacy, upload progress, the shared "no photos" screen and a
 * photo's full description. Data screens fetch through myFlickrManager between
 * AbstractManager.startPage and endPage. If that call returns null, they return an animated
 * loading screen instead of content. Each screen adds controls, often with brace-tag markup built
 * in a StringBuffer, and then sets this panel as command and layout listener and sets its
 * commands. Several screens end by calling persistState with a title, body, image bytes and
 * template type taken from the same data.
 */
using System;

using StringBuffer = javaNet.lang.StringBuffer;
using Integer = javaNet.lang.Integer;
using Vector = javaNet.util.Vector;

using javax.microedition;
using javax.microedition.lcdui;
using javax.microedition.rms;
using javax.microedition.io;

using com.yahoo.go;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{
    public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
    {
        //Recent Activity Screen
        private Layout createScreenActivity(object stateData, int aState, bool bRefresh)
        {
            //
            // Format the data for activity based page
            //
            bool bMyPhotosActivity = aState == STATE_MY_PHOTOS_ACTIVITY || aState == EXT_STATE_MY_PHOTOS_ACTIVITY;
            Ticket t = Ticket.getUserTicket(aState);
            int photoCount = 0;

            // A non-null m_activityInterval overrides the manager's interval; the chosen value
            // also feeds the heading and the total-count key built below.
            string hours = m_activityInterval == null ? myFlickrManager.getActivityInterval() : m_activityInterval;
            AbstractManager.startPage(myFlickrManager);
            object[] data = myFlickrManager.getRecentActivity(t, bMyPhotosActivity ? "dynamicalbumphotosactivity" : "dynamicalbumcommentactivity", hours, bMyPhotosActivity ? 0 : 1, m_statedata_gridViewStartIdx, MAX_PICS_ON_GRID, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, RallaLin.s_numColors, bRefresh, true, false);
            AbstractManager.endPage();

            setLoadingTitleForOutgoingTicket(t, Str.t[244]);//replace current loading title so spinning logo is loaded before fetching recent activity
            Layout l = new Layout();

            // Only the my-photos activity states get a heading with the interval.
            if (aState == STATE_MY_PHOTOS_ACTIVITY || aState == EXT_STATE_MY_PHOTOS_ACTIVITY)
            {
                l.addHeadingText(getActivityHeader(hours));
            }
            // These four values feed persistState at the end. They stay TEMPLATE_NONE and null
            // unless a photo with an image URL or a commented photo is found.
            int templateType = TEMPLATE_NONE;

            String imageURL = null;
            byte[] imageData = null;

            String title = null;
            string body = null;

            if (data != null)
            {
                if (data.Length > 0)
                {
                    //each photo to be displayed
                    for (int i = 0; i < data.Length; i++)
                    {
                        // Each datum is an object array: [0] photo title, [1] comment count as
                        // Integer, [2] comments, [7] extra comments, [8] and [9] image arguments
                        // for IconManager.
                        object[] datum = (object[])data[i];

                        // Starts as an empty holder so photos without an image URL still get an
                        // image slot in their controls.
                        ImageHolder i1 = new ImageHolder((Image)null);

                        if ((String)datum[8] != null)
                        {
                            i1 = IconManager.getImageHolder((String)datum[8], (String)datum[9], null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true, true);

                            // Only the first photo that has an image URL sets the persisted image
                            // and switches the template to TEMPLATE_A. Later photos leave these
                            // values unchanged.
                            if (imageURL == null)
                            {
                                templateType = TEMPLATE_A;
                                imageURL = (String)datum[8];
                                imageData = IconManager.checkForCachedImageData(imageURL, true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
                            }
                            // The persisted title comes from the first photo with an image URL,
                            // not from the first photo in the list.
                            if (title == null)
                            {
                                title = (String)datum[0];
                            }
                        }

                        // The same one-element image array is shared by the summary control and
                        // every extra comment control of this photo.
                        object[] i2 = { i1 };

                        object[] comment = null;

                        // A photo gets a summary control only when its count is above zero. A
                        // count of zero skips straight to the extra comments in datum[7].
                        int nCommentCount = ((Integer)datum[1]).intValue();
                        if (nCommentCount > 0)
                        {
                            string commentCount = "";
                            // One comment uses a fixed string; any other count is formatted into
                            // Str.t[1005].
                            if (nCommentCount == 1)
                            {
                                commentCount = Str.t[962];
                            }
                            else
                            {
                                commentCount = Util.buildString(Str.t[1005], new object[] { Integer.ToString(nCommentCount) });
                            }
                            // The persisted body is the comment-count text of the first commented
                            // photo.
                            if (body == null)
                            {
                                body = commentCount;
                            }

                            // The last entry of the comment list is shown, found through the
                            // count: with 3 comments it reads index 2. The list must hold at least
                            // nCommentCount entries.
                            comment = (object[])((object[])datum[2])[nCommentCount - 1];

                            // set up text
                            string commentText = null;
                            string commentBy = null;
                            string photoTitle = (string)datum[0];
                            if (comment != null)
                            {
                                commentText = (string)comment[3];
                                commentBy = (string)comment[2];
                            }

                            // Each text line is wrapped in a {S:1} … {S0} pair. The title line is
                            // followed by {i:0}{F:0} before the count, comment text and author
                            // lines; missing values become empty strings.
                            StringBuffer buf = new StringBuffer();
                            buf.append("{S:1}");
                            buf.append(photoTitle != null ? photoTitle : "");
                            buf.append("{S0}");
                            buf.append("\n{i:0}{F:0}");
                            buf.append("{S:1}");
                            buf.append(commentCount);
                            buf.append("{S0}");
                            buf.append("\n{S:1}");
                            buf.append(commentText != null ? commentText : "");
                            buf.append("{S0}");
                            buf.append("\n{S:1}");
                            buf.append(commentBy != null ? Util.buildString(Str.t[973], new object[] { commentBy }) : "");
                            buf.append("{S0}");

                            // The control carries the whole datum as its attribute with action id
                            // 11, so the handler receives the photo's full record.
                            FTIControl c = new FTIControl(buf.ToString(), i2, 2, -1, 257);
                            c.setActionId(11);
                            c.setAttribute(datum);
                            c.setLinkCommand(PanelController.id2cmd(65558));
                            c.setImageMargins(0, 4, 2, 2);
                            l.addChild(c);

                            // Spacers go between summary controls; none follows the last photo's
                            // summary.
                            if (i < data.Length - 1)
                                l.addChild(new SpacerControl());
                        }

                        // Extra comments in datum[7] are listed after the summary, each with a
                        // spacer. Null entries are skipped.
                        object[] commentsForPhoto = (object[])datum[7];
                        if (commentsForPhoto != null)
                        {
                            for (int z = 0; z < commentsForPhoto.Length; z++)
                            {
                                object[] aComment = (object[])commentsForPhoto[z];
                                if (aComment != null)
                                {
                                    string textToShow = buildItemMarkup(0, true, (string)aComment[1], Str.t[125], null);
                                    FTIControl c = new FTIControl(textToShow, i2, 2, -1, STATEFLAG_HIDE_ONESEARCH);
                                    c.setImageMargins(0, 4, 2, 2);
                                    l.addChild(c);
                                    l.addChild(new SpacerControl());
                                }
                            }
                        }
                    }

                    // The total count is looked up under the album key plus the interval, e.g.
                    // "dynamicalbumphotosactivity" followed by the hours value.
                    StringBuffer countSb = new StringBuffer();
                    countSb.append(bMyPhotosActivity ? "dynamicalbumphotosactivity" : "dynamicalbumcommentactivity");
                    countSb.append(hours);

                    photoCount = myFlickrManager.getPhotosTotal(countSb.ToString()).intValue();
                    // The range is shown as start to start + count − 1: start 1 with 10 items
                    // gives 1–10. A start of 0 gives an end of 0.
                    int startIdx = data.Length > 0 ? m_statedata_gridViewStartIdx : 0;
                    int endIdx = startIdx == 0 ? 0 : startIdx + data.Length - (data.Length < MAX_PICS_ON_GRID ? 1 : 1);
                    m_resultPassionTitle = Util.buildTitleString(bMyPhotosActivity ? Str.t[991] : Str.t[625], Integer.ToString(photoCount), startIdx, endIdx, 0, photoCount, true);
                }
                else
                {
                    //nothing found
                    m_resultPassionTitle = bMyPhotosActivity ? getActivityHeader(hours) : Str.t[625];

                    templateType = TEMPLATE_B;
                    title = null;
                    body = m_resultPassionTitle;
                    imageData = IconManager.checkForCachedImageData(getIconAccordingToState(aState), true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false);
                    // The layout built so far is replaced by the shared no-photos layout. Commands
                    // are not added there, so the code below supplies them.
                    l = createScreenNoPhotosLayout(m_currentState, m_resultPassionTitle, false, false);
                }
            }
            else
            {
                // waiting for result
                return createAnimLoadingScreen(4, null, false, this, this);
            }

            //
            // Format the rest of the page
            //
            l.setCommandListener(this);
            l.setLayoutListener(this);
            l.setSpacing(ResolutionSkinData.FLICKR_WP_TOP_SPACING);

            Vector vecCommands = new Vector();

            // "Previous" appears only past the first page, when the start index is above 1.
            if (m_statedata_gridViewStartIdx > 1)
                vecCommands.addElement(new CommandEx(Str.t[800], 4, 0, -1).setShortCut(49));//previous

            // "More" appears while the last shown index is below the total: start 1, 10 items,
            // total 25 gives 10 < 25. It is added both as a command and as an in-page button.
            if (m_statedata_gridViewStartIdx + data.Length - 1 < photoCount)
            {
                //more
                vecCommands.addElement(new CommandEx(Str.t[799], 4, 0, -1).setShortCut(ACTION_REMOVE_RECIPIENT));
                addMoreButton(l, 799, ACTION_MORE);
            }

            // The four extra commands are limited to the my-photos activity states, the same test
            // used for the heading.
            if (aState == STATE_MY_PHOTOS_ACTIVITY || aState == EXT_STATE_MY_PHOTOS_ACTIVITY)
            {
                vecCommands.addElement(PanelController.id2cmd(762));
                vecCommands.addElement(PanelController.id2cmd(760));
                vecCommands.addElement(PanelController.id2cmd(761));
                vecCommands.addElement(PanelController.id2cmd(763));
            }

            vecCommands.addElement(PanelController.id2cmd(734));
            vecCommands.addElement(PanelController.id2cmd(CID_BACK));

            // The Vector is copied into a Command array because setCommands takes an array.
            Command[] cmds = new Command[vecCommands.size()];
            vecCommands.CopyTo(cmds);
            l.setCommands(cmds);

            // The status bar title is changed only when this panel is the active one.
            if (isActivePanel())
            {
                RallaLin.setStatusBarTitle(this.ToString());
            }


            persistState(smGetStateData(), null, title, body, imageData, templateType);
            return l;
        }

        //Invite Type Screen
        private Layout createScreenInviteType()
        {
            // Clearing the recipients here makes createScreenInvite start with a new, empty list.
            m_recipient = null;

            Layout l = new Layout();
            l.addBoldText(Str.t[622]);
            l.addChild(new SpacerControl(3).setVisibility(false));

            l.addText(Str.t[138]);
            l.addChild(new SpacerControl().setVisibility(false));
            l.addText(Str.t[139]);

            ButtonControl c1 = new ButtonControl(Str.t[1317], 2);
            c1.setAttribute(new Integer(4));
            c1.setActionId(17);
            // Each check box reflects one bit of m_statedata_contactTypeFlags: 4 for the first and
            // 8 for the second. Flags of 12 check both.
            c1.setCheck((m_statedata_contactTypeFlags & 4) == 4);
            l.addChild(c1);

            ButtonControl c2 = new ButtonControl(Str.t[1316], 2);
            c2.setAttribute(new Integer(8));
            c2.setActionId(16);
            c2.setCheck((m_statedata_contactTypeFlags & 8) == 8);
            l.addChild(c2);

            l.setCommandListener(this);
            l.setLayoutListener(this);
            l.setCommands(id2cmd(new int[] { 701, CID_BACK }));
            RallaLin.setStatusBarTitle(Str.t[982]);//invite

            // The invite-type screen persists the state icon with TEMPLATE_B and no title;
            // Str.t[983] is passed in the body position.
            byte[] imageData = IconManager.checkForCachedImageData(getIconAccordingToState(m_currentState), true, null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false);
            String title = Str.t[983];
            persistState(smGetStateData(), null, null, title, imageData, TEMPLATE_B);

            return l;
        }

        //Invite Add Screen
        private Layout createScreenInvite()
        {
            // The recipient list persists across rebuilds of this screen. It is only created here
            // when it is null, for example after createScreenInviteType reset it.
            if (m_recipient == null)
                m_recipient = new javaNet.util.Vector();

            SpacerControl defaultSpacer = new SpacerControl();
            SpacerControl invisibleSpacer = new SpacerControl().setVisibility(false);
            Layout l = new Layout();

            l.addBoldText(Str.t[1307]);
            l.addChild(defaultSpacer);

            FTIControl cEmail = new FTIControl(Str.t[981], null, 0, -1, 1);
            cEmail.setActionId(50);
            // The link command is the soft-key string id combined with COK by bitwise OR.
            cEmail.setLinkCommand(PanelController.id2cmd(Util.getCSKStringID() | COK));
            l.addChild(cEmail);

            StringBuffer sb = null;
            // One StringBuffer is created on the first recipient and cleared for each later one.
            for (int i1 = m_recipient.size(), i = 0; i < i1; i++)
            {
                if (sb == null)
                    sb = new StringBuffer(32);
                else
                    sb.delete(0, sb.Length);

                sb.append("{S:1}");
                sb.append(ContactsManager.getBeautifiedMailAddress(m_recipient.elementAt(i)));
                sb.append("{S0}");

                FTIControl c1 = new FTIControl(sb.ToString(), null, 0, -1, 257);
                c1.setLinkCommand(PanelController.id2cmd(66142));
                c1.setActionId(ACTION_REMOVE_RECIPIENT);
                // Each recipient control stores its list index as its attribute under
                // ACTION_REMOVE_RECIPIENT. The indexes match the current order of m_recipient.
                c1.setAttribute(new Integer(i));
                l.addChild(c1);
            }
            l.addChild(defaultSpacer);

            l.addBoldText(Str.t[1304]);//message
            l.addChild(defaultSpacer);

            //use the default body and subject of creater if either are null or empty
            if (m_message == null || m_message.Length == 0)
            {
                m_message = Str.t[140];
            }
            if (m_subject == null || m_subject.Length == 0)
            {
                m_subject = Str.t[143];
            }

            FTIControl cMessage = new FTIControl(m_message, null, 0, -1, 1);
            cMessage.setActionId(ACTION_START_TEXT_EDIT);
            cMessage.setLinkCommand(PanelController.id2cmd(65558));
            l.addChild(cMessage);
            l.addChild(invisibleSpacer);

            // The buffer is still null when there were no recipients, so it may need creating
            // here.
            if (sb == null) sb = new StringBuffer();
            else sb.delete(0, sb.Length);
            // The header text is wrapped in escape-delimited codes: the opening one carries skin
            // colour 3 in hex, and a closing code follows the text.
            sb.append("\u001BFC:" + Integer.toHexString(Fonts.getSkinColor(3)) + "\u001B");
            sb.append(Str.t[141]);
            sb.append("\u001BFC0\u001B");


            FTIControl messageHeader = new FTIControl(sb.ToString(), null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
            l.addChild(messageHeader);
            l.addChild(invisibleSpacer);

            l.setCommandListener(this);
            l.setLayoutListener(this);
            // Command 595 is offered only when at least one recipient is present; command 13 is
            // always offered.
            if (m_recipient.size() > 0)
            {
                l.setCommands(id2cmd(new int[] { 595, 13 }));
            }
            else
            {
                l.setCommands(id2cmd(new int[] { 13 }));
            }

            RallaLin.setStatusBarTitle(Str.t[982]);//invite
            return l;
        }

        //About Screen
        private Layout createScreenAbout()
        {
            // Four links with their own action ids follow the intro text, each followed by a
            // spacer of size 3. Only a back command is set.
            Layout l = new Layout();
            l.addText(Str.t[965]);
            l.addChild(new SpacerControl());


            FTIControl c1 = new FTIControl(Str.t[969], null, 0, -1, 1);
            c1.setActionId(35);
            l.addChild(c1);
            l.addChild(new SpacerControl(3));

            FTIControl c2 = new FTIControl(Str.t[968], null, 0, -1, 1);
            c2.setActionId(ACTION_ABOUT_PP);
            l.addChild(c2);
            l.addChild(new SpacerControl(3));

            FTIControl c3 = new FTIControl(Str.t[967], null, 0, -1, 1);
            c3.setActionId(ACTION_ABOUT_GUIDE);
            l.addChild(c3);
            l.addChild(new SpacerControl(3));

            FTIControl c4 = new FTIControl(Str.t[966], null, 0, -1, 1);
            c4.setActionId(ACTION_ABOUT_COPYRIGHT);
            l.addChild(c4);
            l.addChild(new SpacerControl(3));

            l.setCommandListener(this);
            l.setCommands(id2cmd(new int[] { CID_BACK }));
            l.setLayoutListener(this);

            return l;
        }

        //Create Upload Photos Screen
        private Layout createScreenUploadingPhotos()
        {
            // Without local photo support the screen is an empty Layout and no upload state is
            // touched.
            if (!PhoneConstants.NoLocalPhotoSupport)
            {
                // Any temporary description left from an earlier edit is dropped when the list is
                // rebuilt.
                m_upload_tempDescription = null;
                Layout l = new Layout();
                StringBuffer sb = new StringBuffer();
                FTIControl c;

                // The apply-to-all entry and its headings appear only when more than one item is
                // queued.
                if (m_upload_items.Length > 1)
                {
                    l.addHeadingText(Str.t[615]);
                    sb = new StringBuffer();
                    sb.append(Str.t[796]);
                    sb.append("\n");
                    sb.append(Str.t[1309]);
                    sb.append("\n");
                    sb.append(Str.t[1311]);
                    sb.append("\n");
                    sb.append(Str.t[1326]);

                    c = new FTIControl(sb.ToString(), null, 2, -1, 257);
                    sb.delete(0, sb.Length);
                    c.setLinkCommand(PanelController.id2cmd(CID_OKSELECT));
                    c.setActionId(ACTION_APPLY_ALL);
                    l.addChild(c);
                    l.addChild(new SpacerControl().setVisibility(false));
                    l.addHeadingText(Str.t[621]);
                    l.addChild(new SpacerControl().setVisibility(false));
                }

                // The placeholder thumbnail is created once, on the first item without an icon,
                // and reused for the rest.
                Image placeHolder = null;
                for (int i = 0; i < m_upload_items.Length; i++)
                {
                    // Each upload item is an object array: [0] Image, [1] name, [2] date taken,
                    // [4] description, [5] flags as Integer. Bit 1 of the flags picks which
                    // privacy string is shown.
                    String privacy = ((((Integer)(((object[])(m_upload_items[i]))[5])).intValue() & 1) == 1) ? Str.t[1324] : Str.t[1323];
                    // A missing date or description falls back to fixed strings. A present
                    // description gets the Str.t[1327] label and ": " in front.
                    String dateTaken = (((object[])m_upload_items[i])[2] == null) ? Str.t[1308] : (String)((object[])(m_upload_items[i]))[2];
                    String description = (((object[])m_upload_items[i])[4] == null) ? Str.t[1310] : Str.t[1327] + ": " + ((object[])(m_upload_items[i]))[4];
                    Image icon = (Image)((object[])(m_upload_items[i]))[0];
                    if (icon == null)
                    {
                        if (placeHolder == null)
                        {
                            placeHolder = Util.getThumbPlaceHolder(ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
                        }
                        icon = placeHolder;
                    }

                    sb.delete(0, sb.Length);
                    sb.append("{M}");
                    sb.append("{S:1}");

                    sb.append((string)((object[])(m_upload_items[i]))[1]);
                    sb.append("{S0}");
                    sb.append("{m}");
                    sb.append("\n{i:0}");
                    sb.append("{S:1}");
                    sb.append(dateTaken);

                    sb.append("{S0}");
                    sb.append("\n");
                    sb.append("{S:1}");
                    sb.append(description);

                    sb.append("{S0}");
                    sb.append("\n");
                    sb.append(Str.t[1322]);
                    sb.append(" ");
                    sb.append(privacy);

                    c = new FTIControl(sb.ToString(), new javax.microedition.lcdui.Image[] { icon }, 0, -1, 257);
                    c.setLinkCommand(PanelController.id2cmd(CID_OKSELECT));
                    // The item's index in m_upload_items is stored as the attribute so a selection
                    // maps back to its entry.
                    c.setAttribute(new Integer(i));
                    c.setImageMargins(0, 4, 2, 2);//top bottom left right
                    l.addChild(c);
                    l.addChild(new SpacerControl());
                }

                sb = null;

                l.setCommandListener(this);
                l.setLayoutListener((ILayoutListener)this);
                l.setCommands(id2cmd(new int[] { 13, 16 }));

                // A saved selection above 0 is restored; 0 or below selects the first item.
                if (m_uploadSelectedIdx > 0)
                {
                    l.selectItem(m_uploadSelectedIdx);
                }
                else
                {
                    l.selectFirstItem();
                }

                setUploadStatusBar();
                return l;
            }
            else
            {
                return new Layout();
            }
        }
        //Create Privacy Screen
        private Layout createScreenPrivacy()
        {
            Layout l = new Layout();
            if (!PhoneConstants.NoLocalPhotoSupport)
            {


                FTIControl description = new FTIControl(Str.t[151], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                l.addChild(description);
                l.addChild(new SpacerControl().setVisibility(false));

                // State 33 edits one upload item, and the others use the general text. Only state
                // 33 with items present reads that item's flags.
                if (m_currentState == 33)
                {
                    l.addText(Str.t[1325]);
                }
                else
                {
                    l.addText(Str.t[1326]);
                }
                // Without an item the flags default to 1, so only the first button starts checked.
                int combine = 1;

                if (m_currentState == 33 && m_upload_items != null)
                {
                    object[] datum = ((object[])m_upload_items[m_upload_meta_item_idx]);
                    combine = ((Integer)datum[5]).intValue();
                }

                // The four buttons map to bits 1, 2, 4 and 8 of the flags, each stored as its
                // attribute: combine 5 checks the first and third. The first two are created with
                // style 4 and the last two with style 2.
                ButtonControl b1 = new ButtonControl(Str.t[1324], 4);
                b1.setAttribute(new Integer(1));
                b1.setCheck((combine & 1) == 1);
                b1.setActionId(14);
                l.addChild(b1);
                l.addChild(new SpacerControl(3));

                ButtonControl b2 = new ButtonControl(Str.t[1323], 4);
                b2.setAttribute(new Integer(2));
                b2.setActionId(15);
                b2.setCheck((combine & 2) == 2);
                l.addChild(b2);

                ButtonControl b3 = new ButtonControl(Str.t[1317], 2);
                b3.setAttribute(new Integer(4));
                b3.setActionId(17);
                b3.setCheck((combine & 4) == 4);
                l.addChild(b3);

                ButtonControl b4 = new ButtonControl(Str.t[1316], 2);
                b4.setAttribute(new Integer(8));
                b4.setActionId(16);
                b4.setCheck((combine & 8) == 8);
                l.addChild(b4);

                l.setLayoutListener(this);
                l.setCommandListener(this);
                l.setCommands(id2cmd(new int[] { 13, 16 }));

            }

            return l;
        }

        //Create Upload Progress Screen
        private Layout createScreenUploadProgress()
        {
            // Upload progress is a loading screen of type 5 showing m_sWaitMessage as its only
            // line.
            return createAnimLoadingScreen(5, new string[] {m_sWaitMessage}, false, this, this);
        }



        // utility method for creating "no photos found" hundreds of times
        private Layout createScreenNoPhotosLayout(int screen, String title, bool bAddCommands, bool bUpdateOnly)
        {
            Layout inner = null;
            String message = null;
            // The message depends on the state number; any state not listed gets Str.t[147].
            switch (screen)
            {
                case 80:
                    message = Str.t[378];
                    break;
                case 3:
                    message = Str.t[146];
                    break;
                case STATE_MY_PHOTOS_ACTIVITY:
                case EXT_STATE_MY_PHOTOS_ACTIVITY:
                    message = Str.t[145];
                    break;
                case STATE_OTHERS_PHOTOS_ACTIVITY:
                    message = Str.t[379];
                    break;
                default:
                    message = Str.t[147];
                    break;
            }

            // In update-only mode the layout currently shown in s_navContent is cleared and
            // refilled in place instead of building a new one.
            if (bUpdateOnly)
            {
                inner = (Layout)RallaLin.s_navContent.getContent();
                inner.removeAllElements();
            }
            else
            {
                inner = new Layout();
            }

            // Commands are set only on request. createScreenActivity passes false and adds its own
            // commands afterwards.
            if (bAddCommands)
            {
                inner.setCommandListener(this);
                inner.setCommands(id2cmd(new int[] { 734, CID_BACK }));
            }


            inner.addHeadingText(title);
            inner.addChild(new SpacerControl().setVisibility(false));
            inner.addText(message);

            // Clearing m_loadingTitle means no loading title remains once this screen shows.
            m_loadingTitle = null;
            RallaLin.setStatusBarTitle(title);

            // An in-place update needs the skin commands invalidated and the modified content
            // redrawn, because no new layout is pushed.
            if (bUpdateOnly)
            {
                SkinManager.inst().invalidateCommands();
                RallaLin.s_rallalin.redrawModifiedContent();
            }
            return inner;
        }

        //Create Full Description Screen
        private Layout createScreenFullDescription(object datum, bool refresh)
        {
            string author;
            string photoId;

            // The datum must be an object array with photo id at [0] and author at [5]. Anything
            // else yields an empty Layout.
            if ((datum != null) && (datum is object[]))
            {
                object[] data = (object[])datum;
                author = (string)data[5];
                photoId = (string)data[0];
            }
            else
            {
                return new Layout();
            }


            Layout l = new Layout();

            AbstractManager.startPage(myFlickrManager);
            // The request uses user ticket 7, and the pending case below returns loading screen
            // type 7.
            Ticket t = Ticket.getUserTicket(7);
            object[] result = myFlickrManager.getPhotoDetails(t, photoId, author, m_statedata_oid, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, RallaLin.s_numColors, refresh, true);
            AbstractManager.endPage();

            ImageHolder i1 = new ImageHolder((Image)null);

            if (result != null)
            {
                i1 = getImageHolderFromPhotoObj(result);
            }
            else
            {
                return createAnimLoadingScreen(7, null, false, this, this);
            }

            // From the details result, [1] is the description, [2] the title and [6] the body text
            // shown below the image.
            string description = (string)result[1];
            string title = (string)result[2];
            string body = (string)result[6];

            string desc = buildItemMarkup(1, true, description, title, null);
            FTIControl c1 = new FTIControl(desc, new ImageHolder[] { i1 }, 0, -1, STATEFLAG_HIDE_ONESEARCH);
            // i1 is assigned from getImageHolderFromPhotoObj, so margins are set only when it
            // returns a holder.
            if (i1 != null)
                c1.setImageMargins(0, 4, 2, 2);

            l.addChild(new SpacerControl().setVisibility(false));
            l.addChild(c1);
            l.addChild(new SpacerControl().setVisibility(true));
            l.addText(body);
            m_resultPassionTitle = Str.t[1287];

            l.setCommandListener(this);
            l.setLayoutListener(this);
            l.setCommands(id2cmd(new int[] { CID_BACK }));

            if (isActivePanel())
            {
                RallaLin.setStatusBarTitle(this.ToString());
            }


            // The persisted image prefers raw bytes at [0] of the cached photo. Otherwise it
            // checks IconManager's cache for an item built from fields [7] and [13]. If no cached
            // photo exists, it stays null.
            byte[] imageData = null;
            object[] photoObject = myFlickrManager.getCachedPhoto(photoId, author, false);
            if (photoObject != null)
            {
                imageData = (byte[])photoObject[0];
                if (imageData == null)
                {
                    AbstractManager.ImageItem1 iio = new AbstractManager.ImageItem1((string)photoObject[7], (string)photoObject[13]);
                    imageData = IconManager.checkForCachedImageData(iio, true, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
                }
            }

            // The original datum, not the details result, is persisted as state, with the
            // description as title and the body text as body.
            persistState(datum, null, description, body, imageData, TEMPLATE_A);
            return l;
        }
    }
}
