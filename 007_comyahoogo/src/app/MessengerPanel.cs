/*
 * Builds every screen of the messenger widget from the state stack kept by PanelController, and
 * turns user actions and network results into state changes and MessengerManager requests. The
 * screens are the conversation list with its presence dropdown, a single chat, message writing,
 * settings, photo upload progress, a full-screen picture and a signed-out view. getStateContent
 * picks a screen builder from m_currentState, componentAction and commandAction handle item
 * actions and commands, and enteringState reacts to pushed, popped and transient states.
 * ticketReturned receives the manager's tickets once the constructor registers the panel as
 * listener. The static helpers share the manager field, the time-label cursor and the login dialog
 * handle, and an upload keeps its progress in a five-slot state-data array.
 */
using System;
using javax.microedition.lcdui;
using Command = javax.microedition.lcdui.Command;
using com.yahoo.go.util;
using com.yahoo.go.pim;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using Integer = javaNet.lang.Integer;
using Long = javaNet.lang.Long;
using Boolean = javaNet.lang.Boolean;
using StringBuffer = javaNet.lang.StringBuffer;
using Vector = javaNet.util.Vector;
using Date = javaNet.util.Date;
using Calendar = javaNet.util.Calendar;
namespace com.yahoo.go.app
{
	/// <summary>
	/// Only one panel is reachable at a time through getInstance; it listens for layout events,
	/// manager tickets and raw key presses.
	/// </summary>
	public class MessengerPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener
	{
		public const int PANEL_ID = 9;

		public const String WIDGET_ID = WidgetManager.WID_MESSENGER;

        /// <summary>
        /// Ticket state ids: requests are made with Ticket.getTicket or getUserTicket on one of
        /// these, and ticketReturned dispatches on Ticket.getTicketStateID, so each value must stay
        /// distinct.
        /// </summary>
        public const int TICKET_UPLOAD_PHOTO_TO_DGW = 0;
        public const int TICKET_GET_UNREAD_MESSAGES = 1;
        public const int TICKET_GET_CONVERSATION_CONTACT = 6;
        public const int TICKET_GET_ALERT_CONTACT = 7;
        public const int TICKET_SEND_MESSAGE = 11;
        public const int TICKET_SEND_HEARTBEAT = 12;
        public const int TICKET_ADD_TO_BUDDYLIST = 13;
        public const int TICKET_ACCEPT_AUTHORIZATION = 14;
        public const int TICKET_DENY_AUTHORIZATION = 15;
        public const int TICKET_BLOCK_RTC_USER = 16;
        public const int TICKET_CLEAR_ALL_HISTORY = 17;
        public const int TICKET_SEND_UDP_HEARTBEAT = 18;
        public const int TICKET_GET_UGC_STATUSTEXT = 19;
        public const int TICKET_SET_PRESENCE = 20;
        public const int TICKET_AFTER_SYNCH = 21;
        public const int TICKET_REFRESH_AVATAR = 22;
        public const int TICKET_SEND_IMAGE = 23;
        public const int TICKET_SEND_IMAGE_REQUEST = 24;
        public const int TICKET_RESPOND_IMAGE_REQUEST = 25;
        public const int TICKET_DELETE_CONTACT_FROM_RTC = 26;

	public const String WP_MessengerPanel_rules = ("WP.MessengerPanel.rules.txt");

	public const String COMPOSE_PANEL = "compose";
	public const String INVITE_PANEL = "invite";
	public const String COMPOSE_SMSPLUS = "SMS";

	/// <summary>
	/// Private, so instances come only from getInstance. Each construction reassigns the static
	/// manager field and registers this instance as the manager's ticket listener and as a midlet
	/// event listener; notifyDestroyed undoes both registrations.
	/// </summary>
	private MessengerPanel() : base()
	{
		manager = MessengerManager.getInstance();
		manager.setTicketListener(this);
		RallaLin.addMidletEventListener(this);
	}

	/// <summary>
	/// Returns an instance of the MessengerPanel.
	/// </summary>
	public static MessengerPanel getInstance()
	{
		// The instance is held only through a weak reference; once it has been collected, a new
		// panel is built here and registers itself again.
		MessengerPanel panel = null;
		if (weakInstance != null) {
			panel = (MessengerPanel)weakInstance.get();
		}
		if (panel == null) {
			panel = new MessengerPanel();
			weakInstance = new RallaLinWeakReference(panel);
		}
		return panel;
	}

	/// <summary>
	/// Checks status of Rtc connection. And does proper action. Some method calls do this check
	/// themselves.
	/// </summary>
	/// <returns> true if connection was fine, false if a loggin in or loggin out is going on.
	/// </returns>
	public virtual bool initRtc()
	{
		// While a login or logout dialog from here or from doLoggedOutFromServer is open, report
		// not ready without stacking a second dialog; componentAction clears the flag when that
		// dialog closes.
		if (waitingForUserResponse) {
			return false;
		}
		// Status -4 and -5 each open a wait dialog tagged ACTION_LOGIN_TO_RTC whose handle is
		// remembered, so removeLoggingInDialog can pop it once sign-in succeeds; any other status
		// counts as connected.
		switch (manager.getMessengerStatus()) {
			case -4:
			{
				DialogBox dialog = (DialogBox)DialogBox.Wait((ILayoutListener)this, Str.t[1088], 12);
				dialog.setActionId(ACTION_LOGIN_TO_RTC);
				currentLoggedInDialogHandle = dialog.m_handle;
				waitingForUserResponse = true;
				return false;
			}

			case -5:
			{
				DialogBox dialog = (DialogBox)DialogBox.Wait((ILayoutListener)this, Str.t[444], 64);

				dialog.setActionId(ACTION_LOGIN_TO_RTC);
				currentLoggedInDialogHandle = dialog.m_handle;
				waitingForUserResponse = true;
				return false;
			}

			default:
				return true;
		}
	}

	public virtual void setMessengerStatus(int status)
	{
		// Presence changes are sent only after the address book sync has marked the messenger in
		// sync; otherwise the user gets a message and nothing is sent. The result arrives in
		// ticketReturned as TICKET_SET_PRESENCE.
		if (YahooABSync.getInstance().messengerInSync)
		{
			manager.setMessengerStatus(Ticket.getTicket(TICKET_SET_PRESENCE), status);
		}
		else
		{
			DialogBox.Show((ILayoutListener)this, Str.t[468], 192);
		}
	}

	public virtual void logoutFromRtc()
	{
		// Signing out is a presence change to -4, the same value the dropdown's offline item
		// carries as its attribute.
		setMessengerStatus(-4);
	}

	//---- Conversation list

	private Layout createConversationlistLayout()
	{
        // Builds the conversation list: heading, presence dropdown, a new-conversation row with
        // the online contact count, then one time-grouped row per active conversation. All contact
        // lookups run between AbstractManager.startPage and endPage.
        Layout layout = new Layout();
        layout.setCommandListener(this);
        layout.setLayoutListener(this);
        layout.setSpacing(ResolutionSkinData.WP_Layout_Spacing);      
		Command[] commands = id2cmd(new int[] { 1114, 1395, 661, 667, CID_BACK });

		commands = addCmdToArr(commands, PanelController.s_cmdGoToTopOfPage);
        commands = addCmdToArr(commands, PanelController.s_cmdGoToEndOfPage);
		layout.setCommands(commands);

		AbstractManager.startPage(ContactManager.getInstance());

        layout.addHeadingText(Str.t[657]);

        // The dropdown is kept across rebuilds so its selection survives; code that needs a fresh
        // one (sync failure, custom status) sets the field to null before rebuilding.
        if (statusDropDown == null)
		{
			statusDropDown = createStatusDropdown();
			statusDropDown.setActionId(ACTION_SET_PRESENCE);
		}
		updateStatusDropdownHeader();

        layout.addChild(statusDropDown);
		statusDropDown.m_focusSource = layout;

		layout.addChild(new SpacerControl(Fonts.getHeight(0) / 2).setVisibility(false));

		layout.addHeadingText(Str.t[932]);

		ImageHolder iconNew = IconManager.getImageHolder("yicon://action/new_message", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		// The row shows the count and a singular or plural label, e.g. 3 online contacts append "3
		// " and Str.t[654]; with none it shows Str.t[932] instead.
		int onlineContacts = ContactManager.getNumberOfRtcOnlineContacts();

		StringBuffer text = new StringBuffer((javaNet.lang.String)"{I:0} {S:1}{M}");
		if (onlineContacts > 0) {
            text.append(onlineContacts).append(" ");
            if (onlineContacts > 1) {
			    text.append(Str.t[654]).append("{m}{S0}");
            } else {
                text.append(Str.t[1086]).append("{m}{S0}");
            }
		} else {
			text.append(Str.t[932]).append("{m}{S0}");
		}

        String startNewConversation = text.ToString();
		FTIControl c;
		c = new FTIControl(startNewConversation, new object[] { iconNew }, 2, -1, 257); 
		c.setVerticalAlignment(3);
		c.setActionId(ACTION_NEW_CONVERSATION);
		layout.addChild(c);
		layout.addChild(new SpacerControl(1));

		layout.addChild(new SpacerControl(Fonts.getHeight(0) / 2).setVisibility(false));

		object[] chatHistory = manager.getActiveConversations();
		// getActiveConversations may return null or an array whose first slot is null; both count
		// as no conversations and show the placeholder row under its heading.
		if (chatHistory == null || chatHistory[0] == null) {
			FTIControl conversation;
		    conversation = new FTIControl(Str.t[469], null, 3, -1, 768); 
            layout.addHeadingText(Str.t[655]);
		    layout.addChild(conversation);
		} else {
			// currentTimeLabel is static and carries the previous heading group through the loop;
			// resetting it guarantees the first entry gets a heading with no spacer above it.
			currentTimeLabel = LABEL_NOT_SET;
			long[] dateHelper = makeDateCalculations();
			int chatHistoryLength = chatHistory.Length;
			for (int cursor = 0; cursor < chatHistoryLength; cursor++) {
				object[] stackedConversation = (object[])chatHistory[cursor];
				if (stackedConversation != null) {
					// The heading must be added before the item, because
					// createStackedConversationItem reads the group just set in currentTimeLabel
					// to choose its time stamp.
					createTimeAgoLable(stackedConversation, dateHelper, layout, false);
					layout.addChild(createStackedConversationItem(stackedConversation, dateHelper, true, layout));
					layout.addChild(new SpacerControl(1));
				}
			}
		}

		AbstractManager.endPage();

		return layout;
	}

	private DropDownControl2 createStatusDropdown()
	{
		// Each label is markup delimited by the escape character: an image slot, a style switch,
		// the text and a style reset. The Custom label uses an X offset instead of an image so its
		// text lines up with the rows that have icons.
		String FF = "\u001B";
		String Offline = new StringBuffer(20).append(FF).append("i:0").append(FF).append(FF).append("S:1").append(FF).append(Str.t[1150]).append(FF).append("S0").append(FF).ToString();
        String Available = new StringBuffer(20).append(FF).append("i:0").append(FF).append(FF).append("S:1").append(FF).append(Str.t[1421]).append(FF).append("S0").append(FF).ToString();
        String Busy = new StringBuffer(20).append(FF).append("i:0").append(FF).append(FF).append("S:1").append(FF).append(Str.t[1095]).append(FF).append("S0").append(FF).ToString();
        String Idle = new StringBuffer(20).append(FF).append("i:0").append(FF).append(FF).append("S:1").append(FF).append(Str.t[1097]).append(FF).append("S0").append(FF).ToString();
        String Custom = new StringBuffer(20).append(FF).append("X:").append(ResolutionSkinData.DROPDOWN_BOX_TEXT_HORIZONTAL_OFFSET + 2 * ResolutionSkinData.IMAGE_MARGIN + ResolutionSkinData.Symbol_Size).append(FF).append(FF).append("S:1").append(FF).append(Str.t[664]).append(FF).append("S0").append(FF).ToString();
		ImageHolder imgBlank = IconManager.getImageHolder("yicon://vitality/offline", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		ImageHolder imgAvailable = IconManager.getImageHolder("yicon://vitality/available", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		ImageHolder imgBusy = IconManager.getImageHolder("yicon://vitality/busy", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		
        // Item order fixes the mapping in getDropdownIndexForMessengerStatus: indexes 0 to 3 carry
        // presence -1 to -4 as attribute, 4 is Custom with an action id instead, 5 is the spacer,
        // and stored custom texts start at 6 carrying their own index.
        Vector components = new Vector(10);
		components.addElement(new FTIControl(Available, new ImageHolder[] { imgAvailable }, 0, -1, 1).setAttribute(new Integer(-1)));
		components.addElement(new FTIControl(Busy, new ImageHolder[] { imgBusy }, 0, -1, 1).setAttribute(new Integer(-2)));
		components.addElement(new FTIControl(Idle, new ImageHolder[] { imgBlank }, 0, -1, 1).setAttribute(new Integer(-3)));
		components.addElement(new FTIControl(Offline, new ImageHolder[] { imgBlank }, 0, -1, 1).setAttribute(new Integer(-4)));
		components.addElement(new FTIControl(Custom, new ImageHolder[] { imgAvailable }, 0, -1, 1).setActionId(ACTION_CUSTOM_STATUS));
		
		object[][] stored = manager.getStoredCustomStatusTexts();
		if (stored != null)
		{
			components.addElement(new SpacerControl(1));
			for (int cursor = 0; cursor < stored.Length; cursor++)
			{
				object[] tuple = stored[cursor];
				
				// Each stored tuple is [busy flag, text]; a set busy flag gives the busy icon,
				// otherwise the available one.
				ImageHolder presence = ((Boolean)tuple[0]).booleanValue() ? imgBusy : imgAvailable;
				String label = new StringBuffer().append(FF).append("i:0").append(FF).append(FF).append("S:1").append(FF).append(tuple[1]).append(FF).append("S0").append(FF).ToString();
				components.addElement(new FTIControl(label, new ImageHolder[] { presence }, 0, -1, 1).setAttribute(new Integer(cursor)));
			}
		}
		
		Component[] items = new Component[components.size()];
		components.CopyTo(items);
		DropDownControl2 status_drop_down = new DropDownControl2((FTIControl)null, items);
        
		// With status -5 no item is preselected; offline (-4) preselects Available, index 0.
		int currentStatus = manager.getMessengerStatus();
		if (currentStatus != -5)
		{
			if (currentStatus == -4)
			{
				currentStatus = -1;
			}
			status_drop_down.setCurrentSelectedIndex(getDropdownIndexForMessengerStatus(currentStatus));
		}
		return status_drop_down;
	}

	private int getDropdownIndexForMessengerStatus(int presence)
	{
		// Custom statuses follow the fixed items and the spacer in the dropdown
		if (presence >= 0)
		{
			// Example: stored custom status 2 maps to index 8, after the four fixed items, Custom
			// and the spacer.
			return presence + 6;
		}
		// Fixed statuses map -1..-4 to 0..3, e.g. -3 gives index 2.
		return -presence - 1;
	}

	private void updateStatusDropdownHeader()
	{
		// Refreshes the closed dropdown's header to match the manager's status, but only while the
		// current screen is this widget's list state 0 and the custom status popup is not covering
		// it.
		if (statusDropDown == null)
		{
			return;
		}

		object[] usi = smGetUSI();
		String panelId = smGetUSIPanelId(usi);
		if (!Util.isEqual(panelId, MessengerPanel.WIDGET_ID))
		{
			return;
		}
		int messengerPanelStateId = smGetUSIStateId(usi);
		if (messengerPanelStateId != 0)
		{
			return;
		}

		if (isCustomStatusPopupOpen())
		{
			return;
		}

		// Only a ButtonControl header can take a new inner control; any other header is left as it
		// is.
		Component c = statusDropDown.getDropDownHeader();
		if (!(c is ButtonControl))
		{
			return;
		}

        ButtonControl header = ((ButtonControl)c);
		
		int status = manager.getMessengerStatus();
		int index = getDropdownIndexForMessengerStatus(status);

		Component selected = null;
		
		// Status -5 has no dropdown item, so the header shows a text-only control built from
		// Str.t[1104].
		if (status == -5)
		{
			selected = new FTIControl(Str.t[1104], null, 0, -1, 0);
		}
		else
		{
			selected = statusDropDown.getDropDownItemListArray()[index];
		}
		
		// The header copies text and images from the selected item but renders them with the
		// dropdown's header font.
		header.setControl(new FTIControl(selected.getText(), selected.getImages(), DropDownControl2.headerFont, -1, 2048));
		SkinManager.inst().redrawControl(c);
		
	}

	private void createCustomStatusPopup()
	{
		// Builds the custom status popup anchored under the dropdown header. commandAction reads
		// its children by position, text field at 0 and busy checkbox at 1, so the order of
		// addChild matters.
		Layout layout = PanelController.createPopup(this);
		
		layout.setStyle(8);
		
		LineEditControl text = new LineEditControl(STATEFLAG_HIDE_MENU_GLOBAL, "", LineEditControl.INPUT_STANDARD | LineEditControl.INPUT_NUMBERS);
		text.setInputMode(2);
		
		Command[] commands = id2cmd(new int[] { 16, 13 } );
		text.setCommandHandling(commands, this);

		layout.addChild(text);
		layout.addChild(new ButtonControl("Show as busy", 2));
		layout.addChild(new SpacerControl(ResolutionSkinData.DROPDOWN_BOX_TEXT_VERTICAL_OFFSET).setVisibility(false));

		layout.setCommands(commands);
		layout.setActionId(ACTION_CUSTOM_STATUS);
		// Handle and weak reference together mark the popup as open for isCustomStatusPopupOpen
		// and for commandAction.
		m_popupReference = new RallaLinWeakReference(layout);
		m_popupHandle = RallaLin.s_navContent.stackComponent(layout, statusDropDown.getDropDownHeader(), 6, true);
	}
	
	private static void createTimeAgoLable(object[] stackedConversation, long[] dateHelper, Layout chat, bool isPanelMode)
	{
		// Groups entries by age and adds a heading when the group changes. dateHelper comes from
		// makeDateCalculations: the local named midnight is element 0, the current time, and
		// yesterdayMidNight is element 1, the start of today.
		Date date = (Date)stackedConversation[3];

		long currentTime = date.getTime();
		long midnight = dateHelper[0];
		long yesterdayMidNight = dateHelper[1];
		String text = "";

		int lastLableIndex = currentTimeLabel;

		// Older than the start of yesterday gives a dated heading; between yesterday's start and
		// today's start gives the Str.t[1091] heading.
		if (currentTime < (yesterdayMidNight - 86400000L))
		{
			currentTimeLabel = DAY_BEFORE_YESTERDAY;
			text = Util.formatDate(date, false);
		}
		else if (currentTime < yesterdayMidNight)
		{
			currentTimeLabel = YESTERDAY;
			text = Str.t[1091];
		}
		else if (currentTime > (midnight - 3600000L - 1))
		{
			currentTimeLabel = WIHTIN_THE_HOUR;
			text = Str.t[658];
		}
		else
		{
			currentTimeLabel = EARLIER_TODAY;
			text = Str.t[658];
		}
		 
		// Headings are added only outside panel mode and only when the group changes; moving from
		// within-the-hour to earlier-today adds none, since both show the same text. Every heading
		// but the first gets a spacer above.
		if (!isPanelMode && lastLableIndex != currentTimeLabel)
		{
			if (!(lastLableIndex == WIHTIN_THE_HOUR && currentTimeLabel == EARLIER_TODAY))
			{
				if (lastLableIndex != LABEL_NOT_SET)
				{
					chat.addChild(new SpacerControl(Fonts.getHeight(0) / 2).setVisibility(false));
				}
               
				chat.addHeadingText(text);
			}
		}
	}

	private static Component createStackedConversationItem(object[] stackedConversation, long[] dateHelper, bool isFromLandingPage, Layout l)
	{
		// stackedConversation slots: 0 yid, 1 sender (replaced below by the contact display name),
		// 2 message text, 3 date, 4 sent by self, 5 unread, 6 emoticon data, 7 file or position
		// data, 8 message type.
		String yid = (String)stackedConversation[0];
		String sender = (String)stackedConversation[1];
		String msg = (String)stackedConversation[2];
		Date date = (Date)stackedConversation[3];
		bool isMe = ((Boolean)stackedConversation[4]).booleanValue();		
		bool isUnread = ((Boolean)stackedConversation[5]).booleanValue();
		object[] emoticonData = (object[])stackedConversation[6];
		int type = ((Integer)stackedConversation[8]).intValue();
		Vector emoticonPositionData = (Vector)stackedConversation[7];
		
		long dateTimeStamp = date.getTime();
		long midnight = dateHelper[0];
		String stampStr = "";
		// The stamp follows the group set by createTimeAgoLable just before; yesterday entries get
		// a clock time only on the landing page, and older ones get none.
		switch (currentTimeLabel)
		{
			case YESTERDAY:
				if (isFromLandingPage)
				{
					stampStr = " " + Util.getTimeString(Util.getCalendar(date), false);
				}
				break;
			case WIHTIN_THE_HOUR:
				// Minutes since the message, since midnight here holds the current time: a message
				// 450000 ms old gives 7.
				stampStr = " " + Util.buildString(Str.t[656], new object[] { "", "", new Long((midnight - dateTimeStamp) / 60000L) });
				break;
			case EARLIER_TODAY:
				// Whole hours since the message: 5400000 ms (90 minutes) gives 1.
				stampStr = " " + Util.buildString(Str.t[1117], new object[] { new Long((midnight - dateTimeStamp) % 86400000L / 3600000L) });
				break;
		}
		
		// Width of the stamp plus control and layout margins; it goes into the sender line as a
		// negative S: value so the stamp has room on that line.
		int pixelsOff = Fonts.getWidth(stampStr, 0) + FTIControl.getDefaultMargin() + l.getMargin();
			
		if (msg != null) {
			// Preview width is the screen width less image and layout margins, the icon, two quote
			// marks and the scroll bar; getMessagePreview cuts the text to fit. A null message
			// shows Str.t[1087] instead.
			int maxWidthPerLine = ResolutionSkinData.Display_Width - 2 * ResolutionSkinData.IMAGE_MARGIN - 2 * ResolutionSkinData.LAYOUT_STANDARD_MARGIN - ResolutionSkinData.Icon_Width - 2 * Fonts.getWidth("\"", 0);
			maxWidthPerLine -= ResolutionSkinData.SCROLL_BAR_WIDTH;
			msg = getMessagePreview(msg, maxWidthPerLine);
		} else {
			msg = Str.t[1087];
		}
		
		ContactManager manager = ContactManager.getInstance();
		UID uid = UID.fromYID(yid);
		sender = manager.getContactDisplayName(uid, false);
		
		object[] images = null;
		
		String FF = "\u001B";
		StringBuffer ftiString = new StringBuffer();
		ftiString.append(FF).append("i:0").append(FF);
		// Unread conversations switch the sender name to font 2 and back to font 0 after it.
		if (isUnread)
		{
			ftiString.append(FF).append("F:").append(2).append(FF);
		}
		ftiString.append(FF).append("S:-").append(pixelsOff).append(FF).append(FF).append("I:1").append(FF).append(" ").append(sender).append(FF).append("S0").append(FF);
		if (isUnread)
		{
			ftiString.append(FF).append("F:").append(0).append(FF);
		}
		ftiString.append(FF).append("FC:").append(Integer.toHexString(Fonts.getSkinColor(3))).append(FF).append(stampStr).append(FF).append("FC0").append(FF)
			.append("\n").append(FF).append("F:").append(2).append(FF);
		if (isMe)
		{
			ftiString.append("Me:");
		}
		ftiString.append(FF).append("F:").append(0).append(FF);
		
		// Type 2 carries a file: images are avatar, status and attachment icon, and with exactly
		// one file entry its name (element 2) follows image 2. Other types append emoticon images
		// after avatar and status, and createEmoticonFTIText references them from index 2.
		if (type == 2)
		{
			// The own presence is used for the status icon only when the entry was sent by self
			// and the yid equals the signed-in yid, compared in upper case.
			ImageHolder[] preImages = new ImageHolder[] { IconManager.getAvatar(uid), getStatusIcon(uid, isMe && yid.ToUpper().Equals(WMUtils.SafeToUpper(YahooManager.getYID()))), IconManager.getImageHolder("yicon://mail/attachment_image", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size) };
			images = preImages;
			if (emoticonPositionData != null && emoticonPositionData.size() == 1)
			{
				String[] posdata = (String[])emoticonPositionData.elementAt(0);
				ftiString.append(FF).append("I:2").append(FF).append(" ");
				ftiString.append(FF).append("S:1").append(FF).append(" ").append(posdata[2]).append(FF);
			}
		} else {
			ImageHolder[] preImages = new ImageHolder[] { IconManager.getAvatar(uid), getStatusIcon(uid, isMe && yid.ToUpper().Equals(WMUtils.SafeToUpper(YahooManager.getYID()))) };
			images = makeNewImageHolderArray(preImages, emoticonData);
			ftiString.append(FF).append("S:1").append(FF).append(MessengerManager.createEmoticonFTIText(
				emoticonData, preImages.Length, msg, true)).append(FF);
		}
		ftiString.append("S0").append(FF);

		FTIControl chat = new FTIControl(ftiString.ToString(), images, -1, -1, 1);
		// The yid attribute drives ACTION_OPEN_CHAT and lets updateContentWithBookMark reselect
		// this row after a rebuild.
		chat.setAttribute(yid);
		chat.setActionId(ACTION_OPEN_CHAT);
		return chat;
	}

	private static ImageHolder getStatusIcon(UID uid, bool isMe)
	{
		ContactManager c = ContactManager.getInstance();
		Ticket t = Ticket.createOfflineTicket();
		// Reads field 48 of the contact with an offline ticket; it is a bit set tested in the
		// order available (1), idle (4), busy (2), so a value with both 1 and 2 shows available.
		// With online status display off, no icon comes from the contact.
		object[] result = c.getContact(uid, new int[] { 48 }, t, true);

		String presenceIcon = null;
		if (result != null && VirtualListRendererComponent.getDisplayOnlineStatus())
		{
			if (result[0] is Integer && result[0] != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
			{
				int presence = ((Integer)result[0]).intValue();
				if ((presence & 1) != 0)
				{
					presenceIcon = "yicon://vitality/available";
				}
				else if ((presence & 4) != 0)
				{
					presenceIcon = "yicon://vitality/idle";
				}
				else if ((presence & 2) != 0)
				{
					presenceIcon = "yicon://vitality/busy";
				}
				else
				{
					presenceIcon = "yicon://vitality/offline";
				}
			}
			else
			{
				// A missing or non-Integer field shows offline.
				presenceIcon = "yicon://vitality/offline";
			}
		}
		
		// For one's own row the panel's own status overrides the contact data; status -5 matches
		// no case and keeps the contact-derived icon.
		if (isMe)
		{	
			int sortOrder = manager.getMessengerStatus();
			
			// a custom status: take busy/available from the stored entry
			if (sortOrder > -1)
			{
				object[][] custom = manager.getStoredCustomStatusTexts();
				object[] customObject = custom[sortOrder];
				sortOrder = ((Boolean)customObject[0]).booleanValue() ? -2 : -1;
			}
			
			switch (sortOrder)
			{
				case -1:
					presenceIcon = "yicon://vitality/available"; break;
				case -2:
					presenceIcon = "yicon://vitality/busy"; break;
				case -4:
				case -3:
					presenceIcon = "yicon://vitality/offline"; break;
			}
		}
		
		if (presenceIcon != null)
		{
			return IconManager.getImageHolder(presenceIcon, ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		}
		return null;
	}

	//---- inside chat

	private Layout createInsideChatLayout()
	{
		// Builds the chat screen for the UID or yid in the state data: a write row, the messages
		// with time stamps, a placeholder when empty, safety, add and block links for non-buddies,
		// and finally the server history link.
		object[] stateData = getInsideConversationStatedata();
		UID uid = (UID)stateData[0];
		String partnerYid = (String)stateData[1];
		bool buddy = isBuddy(uid);

		Layout chat = new Layout();
		chat.setStyle(2);
		chat.setSpacing(0);
		chat.setLayoutListener(this);
		chat.setCommandListener(this);
        
		int[] cmdIds = new int[] { 21, 1125, 660 };

		Command[] commands = id2cmd(cmdIds);
		// commands[0] is replaced by a "Report abuse" command that commandAction recognizes by its
		// label; the array becomes the sub-commands of the reportAbuse entry, and only
		// optionsMenuCommands is set on the layout.
		commands[0] = new Command("Report abuse", Command.OK, 0);
		Vector optionsMenuCommands = null;

			optionsMenuCommands = new Vector();
			Command reportAbuse = new CommandEx(Str.t[592], commands, Command.OK, 0, -1);

			optionsMenuCommands.addElement(id2cmd(1418));
	        // Add-to-list is offered only when isBuddy finds no buddy bit.
	        if (!buddy) {
				optionsMenuCommands.addElement(id2cmd(1394));
	        }
			optionsMenuCommands.addElement(id2cmd(662));
			optionsMenuCommands.addElement(id2cmd(913));
			optionsMenuCommands.addElement(id2cmd(620));
			optionsMenuCommands.addElement(reportAbuse);
	        optionsMenuCommands.addElement(id2cmd(CID_BACK));

        Command[] tmpcmdArr = new Command[optionsMenuCommands.size()];
		optionsMenuCommands.CopyTo(tmpcmdArr);
        chat.setCommands(tmpcmdArr);

		chat.setKeyListener(this);

		// Opens the login prompt when signed out; the screen is still built either way.
		initRtc();
		
		String writeIcon = new StringBuffer(30).append("{I:0} {S:1}{M}").append(Str.t[1418]).append("{S0}{m}").ToString();
		ImageHolder imgkeyboard = IconManager.getImageHolder("yicon://action/blank", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		FTIControl writeItem = new FTIControl(writeIcon, new object[] { imgkeyboard }, 0, -1, 257);
		writeItem.setActionId(ACTION_WRITE_MESSAGE);
		writeItem.setVerticalAlignment(3);
		chat.addChild(writeItem);
		chat.addChild(new SpacerControl(1));

		// Without a yid the stack is reset to the list and null is returned, so getStateContent
		// keeps its previous layout.
		if (partnerYid == null)
		{
			pushStateInvalidYid();
			return null;
		}
		
		Vector messages = manager.getConversationMessages(partnerYid);
		ContactManager contactManager = ContactManager.getInstance();
		AbstractManager.startPage(contactManager);

		if (messages != null)
		{
			int msgLength = messages.size();
			long[] dateHelper = makeDateCalculations();
			// 0 means no previous message for createTimeStamp; after the loop one forced stamp is
			// added for the last message shown.
			long previousTimeStamp = 0L;
			for (int c = 0; c < msgLength; c++)
			{
				object[] message = (object[])messages.elementAt(c);
				if (message != null)
				{
                    Date messageDate = (Date)message[3];
					createTimeStamp(chat, messageDate, previousTimeStamp, dateHelper, false);
					chat.addChild(createChatMessageItem(message, this));
					previousTimeStamp = messageDate.getTime();
				}
			}
			if (previousTimeStamp != 0) {
				createTimeStamp(chat, new Date(previousTimeStamp), previousTimeStamp, dateHelper, true);
			}
		}

		AbstractManager.endPage();
		
		// The placeholder is added when there are no messages at all, after the contact page has
		// been ended.
		if (messages == null || messages.isEmpty())
		{
			FTIControl firstMessage = new FTIControl("{M}" + Str.t[1283] + "{m} " + Str.t[479], null, -1, -1, 768);
			chat.addChild(firstMessage);
		}

		if (!buddy) {
			addLinkToSafetyTips(chat);
			addAddToBuddyList(chat);
			addBlock(chat);
		}

		addLinkToServerHistory(chat);

		return chat;
	}

	private static void createTimeStamp(Layout layout, Date newMessageDate, long previousTimeStamp, long[] dateHelper, bool forceTimestamp)
	{
		// dateHelper element 1 is the start of today and element 2 is now minus 24 hours. A header
		// with day and time comes when a message from before today follows one on another day or
		// month, or when forced; otherwise a plain time appears when the previous message is more
		// than 300000 ms (five minutes) later.
		String currentMessageTimeStamp = null;
		String timeLabel = null;

		long today = dateHelper[1];
		long yesterday = dateHelper[2];

		long newTimeStamp = newMessageDate.getTime();
		
		if (((newTimeStamp < today) && (previousTimeStamp != 0)) || forceTimestamp)
		{
			Date previous = new Date(previousTimeStamp);
			String now = null;
			lock(typeof(Util)) {
				// Calendar fields 5 and 2 are day of month and month. The calendar variable is
				// reassigned to the previous message, so the time string shown belongs to the
				// previous message.
				Calendar row_clone = Util.getCalendar(newMessageDate);
				int row_date = row_clone.get(5);
				int month_of_row = row_clone.get(2);
				row_clone = Util.getCalendar(previous);
				int prev_date = row_clone.get(5);
				int month_of_pre_row = row_clone.get(2);

				if (row_date != prev_date || month_of_row != month_of_pre_row || forceTimestamp) {
					currentMessageTimeStamp = Util.getTimeString(row_clone, false);

		            // The day part comes from the previous message: after today's start gives
		            // Str.t[658], within the 24 hours before that Str.t[1091], otherwise its
		            // formatted date.
		            if (previousTimeStamp > today) {
						now = Str.t[658];
					} else if ((today >= previousTimeStamp) && previousTimeStamp > yesterday) {
						now = Str.t[1091];
					} else {
						now = Util.formatDate(previous, false);
					}

					timeLabel = now + " - " + currentMessageTimeStamp;
				}
			}
		}
		else
		{
			// Example: previous 12:10:00 and this 12:00:00 give 600000 ms, over the limit, so the
			// previous message's time is shown; with previous 0 the gap is negative and no stamp
			// is added.
			if ((previousTimeStamp - newTimeStamp) > 300000L)
			{
				Calendar prev = null;
				lock(typeof(Util)) {
					prev = Util.getCalendar(new Date(previousTimeStamp));
					currentMessageTimeStamp = Util.getTimeString(prev, false);
				}
			}
		}

		if (timeLabel != null)
		{
			FTIControl timeStampWithHeader = new FTIControl(timeLabel, null, 3, -1, 264);
			timeStampWithHeader.setHorizontalAlignment(3);
			layout.addChild(timeStampWithHeader);
		}
		else if (currentMessageTimeStamp != null)
		{
			FTIControl timeStamp = new FTIControl(currentMessageTimeStamp, null, 3, -1, 264);
			timeStamp.setHorizontalAlignment(3);
			layout.addChild(timeStamp);
		}
	}

	private Layout addLinkToServerHistory(Layout chat)
    {
        // Link row that opens the server archive for the chat partner; the link helpers below
        // follow the same spacer, row, spacer pattern with their own action ids.
        chat.addChild(new SpacerControl(1));
        ImageHolder imgblank = IconManager.getImageHolder("yicon://action/blank", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
        FTIControl call = new FTIControl("{I:0} " + Str.t[1120], new object[] { imgblank }, 2, -1, 257);
        call.setActionId(ACTION_SEE_SERVER_HISTORY);
        call.setHorizontalAlignment(1);
        call.setVerticalAlignment(3);
        chat.addChild(call);
        chat.addChild(new SpacerControl(1));
        return chat;
    }

	private Layout addLinkToSafetyTips(Layout chat)
	{
		// The safety tips row opens a fixed browser reference through actionOpenSafetyTips.
		chat.addChild(new SpacerControl(1));
		ImageHolder imgblank = IconManager.getImageHolder("yicon://action/blank", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		FTIControl call = new FTIControl("{I:0} Safety tips", new object[] { imgblank }, 2, -1, 257);
		call.setActionId(ACTION_SEE_SAFETY_TIPS);
		call.setHorizontalAlignment(1);
		call.setVerticalAlignment(3);
		chat.addChild(call);
		chat.addChild(new SpacerControl(1));
		return chat;
	}
	
	private Layout addBlock(Layout chat)
	{
		// Leads to blockBuddy through ACTION_BLOCK_BUDDY_PRE_GATE, which checks the connection
		// first.
		chat.addChild(new SpacerControl(1));
		ImageHolder imgblank = IconManager.getImageHolder("yicon://action/blank", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		FTIControl block = new FTIControl("{I:0} " + Str.t[660], new object[] { imgblank }, 2, -1, 257);
		block.setActionId(ACTION_BLOCK_BUDDY_PRE_GATE);
		block.setHorizontalAlignment(1);
		block.setVerticalAlignment(3);
		chat.addChild(block);
		chat.addChild(new SpacerControl(1));
		return chat;
	}
	
	private Layout addAddToBuddyList(Layout chat)
	{
		// Triggers sendAddToBuddyList through ACTION_ADD_BUDDY in componentAction.
		chat.addChild(new SpacerControl(1));
		ImageHolder imgblank = IconManager.getImageHolder("yicon://action/blank", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		FTIControl blank = new FTIControl("{I:0} " + Str.t[1394], new object[] { imgblank }, 2, -1, 257);
		blank.setActionId(ACTION_ADD_BUDDY);
		blank.setHorizontalAlignment(1);
		blank.setVerticalAlignment(3);
		chat.addChild(blank);
		chat.addChild(new SpacerControl(1));
		return chat;
	}
	
	private static long[] makeDateCalculations()
	{
		// Returns {now, start of today, now minus 24 hours}, the layout the time-label and
		// time-stamp helpers index into.
		long now = javaNet.lang.System.currentTimeMillis();

		Calendar c = null;
		int hourOfDay;
		int minute;
		int seconds;
		// Calendar fields 11, 12 and 13 are hour of day, minute and second, read under the same
		// lock the other date helpers here take.
		lock(typeof(Util)) {
			c = Util.getCalendar(null);
			hourOfDay = c.get(11);
			minute = c.get(12);
			seconds = c.get(13);
		}
		// Example: at 14:30:15 the offset is (14*60+30)*60+15 = 52215 s, so midnight is now minus
		// 52215000 ms; the milliseconds of now stay in the result. The largest offset, 86399000,
		// fits in int.
		long midnight = now - ((hourOfDay * 60 + minute) * 60 + seconds) * 1000;
		long yesterdayMidNight = now - 86400000L;
		
		return new long[] { now, midnight, yesterdayMidNight };
	}
	
	public static Component createChatMessageItem(object[] message, ITicketListener instance)
	{
		// message slots: 1 sender yid, 2 text, 4 type, 5 emoticon data, 6 file list for type 2.
		// Types 0, 1 and 3 become text rows, type 2 a picture link, and any other type returns
		// null.
		String yid = (String)message[1];
		String text = (String)message[2];
		int type = ((Integer)message[4]).intValue();
		object[] emoticonData = (object[])message[5];

		// Check if we were the person who wrote...
		bool isMe = false;
		// Own messages are detected by upper-case match with the signed-in yid; they get
		// Str.t[1121] as name and the light background.
		if (yid.ToUpper().Equals(WMUtils.SafeToUpper(YahooManager.getYID())))
		{
			isMe = true;
		}
		
		ContactManager manager = ContactManager.getInstance();
		UID uid = UID.fromYID(yid);
		String yidName = manager.getContactDisplayName(uid, true);

        if (isMe) {
			yidName = Str.t[1121];
        }

		String FF = "\u001B";
		FTIControl convoItem = null;
		StringBuffer buf = new StringBuffer();
		buf.append(FF).append("i:0").append(FF);
		buf.append(FF).append("I:1").append(FF);
		buf.append(FF).append("F:").append(2).append(FF);
		buf.append(" ").append(yidName).append(" : ");
		buf.append(FF).append("F:").append(0).append(FF);
		int bgColor = isMe ? LIGHT_BG_COLOR : DARK_BG_COLOR;
		switch (type) {
			case 0:
			case 1:
			case 3:
			{
				// Type 3 keeps the text layout but replaces the background colour.
				if (type == 3)
				{
					bgColor = 16711680;
				}
				ImageHolder[] imgs = new ImageHolder[] { IconManager.getAvatar(uid), getStatusIcon(uid, isMe) };
				// Emoticon images follow avatar and status, matching the offset imgs.Length given
				// to createEmoticonFTIText.
				object[] images = makeNewImageHolderArray(imgs, emoticonData);
				buf.append(MessengerManager.createEmoticonFTIText(emoticonData, imgs.Length, text, false));
				convoItem = new FTIControl(buf.ToString(), images, -1, bgColor, STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT);
				break;
			}
			case 2: 
            {
                // Only the first file entry is used; its URL [0], signature [1] and name [2]
                // become the attribute that ACTION_OPEN_PICTURE reads.
                Vector fileTransferInfo = (Vector)message[6];
                String[] fileTransferItem = (String[])fileTransferInfo.firstElement();
				ImageHolder[] imgs = new ImageHolder[] { IconManager.getAvatar(uid), getStatusIcon(uid, isMe), IconManager.getImageHolder("yicon://mail/attachment_image", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size) };
				object[] images = imgs;
                buf.append("\n");
                buf.append(FF).append("I:2").append(FF);
                buf.append(" ").append(fileTransferItem[2]);
				convoItem = new FTIControl(buf.ToString(), images, -1, bgColor, 1025);
                // COK is merged into the link command id unless dialog buttons go to the TI
                // layout.
                convoItem.setLinkCommand(id2cmd(22 | (PhoneConstants.DialogButtonsToTI ? 0 : COK)));
                convoItem.setActionId(ACTION_OPEN_PICTURE);
                convoItem.setAttribute(fileTransferItem);
				break;
            }
		}
		return convoItem;
	}

	public override void freeResources()
	{
		// Releases manager data and the saved list bookmark, so the next list build starts without
		// a restored position.
		manager.freeResources(0);
		
		m_bookmark = null;
	}
	
	public override void freePanelResources()
	{
		freeResources();
	}

	public override String getOneSearchContext()
	{
		return "messenger";
	}

	public override String getCarouselImageName()
	{
		return "yicon://carousel/messaging";
	}

	public override short getPlacementID()
	{
		return 336;
	}

	public override String getTitle()
	{
        // Inside a chat the title is the partner's display name; the settings state 251 and every
        // other state use fixed strings.
        if (m_currentState == STATE_INSIDE_CONVERSATION && PanelController.smGetStateData() != null)
        {
            UID user = (UID)getInsideConversationStatedata()[0];
            return ContactManager.getInstance().getContactDisplayName(user, false);
        }
        if (m_currentState == 251)
        {
            return Str.t[1220];
        }
        return Str.t[1089];
    }
	
	public override bool isManagerInstanceUsed(AbstractManager manager)
	{
		// Plain reference comparison against the static manager.
		return (object)MessengerPanel.manager == (object)manager;
	}

	public virtual bool isPanelMode()
	{
		return (m_currentState == 0);
	}


	/// <summary>
	/// Command handling. of all widgets components.
	/// </summary>
	/// <returns> true if action was handled. </returns>
	public override bool componentAction(Layout layout, Component item)
	{
		// The base class, and in settings state 251 the carousel settings handler, get the item
		// first; anything they consume stops here.
		if (base.componentAction(layout, item))
		{
			return true;
		}

		if (m_currentState == 251) {
			if (CarouselPanel.gsComponentAction(layout, item, WIDGET_ID)) {
				return true;
			}
		}

		// Dispatch on the item's action id; after the switch, dialog results are handled too, so a
		// single call can do both.
		int action = item.getActionId();
		switch (action)
		{
			case ACTION_OPEN_CHAT:
			{
				// The list position is saved before opening a chat so getStateContent can restore
				// it on return.
				m_bookmark = layout.getBookmarkFromState();

				object itemAttribute = item.getAttribute();
				if (itemAttribute != null && itemAttribute is String)
				{
					String yid = (String)itemAttribute;
					pushInsideConversationState(0, UID.fromYID(yid));
				}
				break;
			}
			case ACTION_SEE_SERVER_HISTORY:
				actionOpenServerArchive((UID)(getInsideConversationStatedata()[0]), Util.getTimeZone());
				break;
			case ACTION_SEE_SAFETY_TIPS:
				actionOpenSafetyTips();
				break;
			case ACTION_BLOCK_BUDDY_PRE_GATE:
			{
				// initRtc may open a login dialog instead and return false; the block is then
				// dropped, not queued.
				if (initRtc())
				{
					UID uid = (UID)(getInsideConversationStatedata()[0]);
					blockBuddy(uid);
				}
				break;
			}
			case ACTION_ADD_BUDDY:
			{
				// Same connection gate as blocking; a UID without yid resets the stack instead.
				if (initRtc())
				{
					UID uid = (UID)(getInsideConversationStatedata()[0]);
					String yid = uid.getYID();
					if (yid == null)
					{
						pushStateInvalidYid();
					} else {
						manager.sendAddToBuddyList(Ticket.getTicket(TICKET_ADD_TO_BUDDYLIST), yid);
					}
				}
				break;
			}
			case ACTION_NEW_CONVERSATION:
			{
				pushAddressBookState();
				break;
			}
			case ACTION_SIGNUP:
			{
				showSignUp();
				break;
			}
			case ACTION_WRITE_MESSAGE: // write dialog
            {
                String yid = (String)getInsideConversationStatedata()[1];
                if (yid == null) {
					pushStateInvalidYid();
                    return true;
                }
                // Mode 0 with data {yid, null}: the null slot means no prefilled text;
                // enteringState opens the text box.
                PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_WRITE_MESSAGE, 0), -1, new String[] { yid, null } );			
                return true;
            }
			case ACTION_SET_PRESENCE:
			{
				// Out of sync, the dropdown is discarded so the rebuild shows the real status
				// rather than the picked one.
				if (!YahooABSync.getInstance().messengerInSync)
				{
					DialogBox.Show((ILayoutListener)this, Str.t[468], 192);
					statusDropDown = null; // Force redraw from back from popup
					RallaLin.s_rallalin.updateContent();
					return true;
				}
				
				Component selected = statusDropDown.getCurrentSelectedItem();
				
				int id = selected.getActionId();
				// The Custom item has an action id instead of an attribute; every other item
				// carries an Integer that is a fixed status (-1..-4) or a stored custom index (0
				// or more), and setMessengerStatus takes both alike.
				if (id == ACTION_CUSTOM_STATUS)
				{
					createCustomStatusPopup();
				}
				else
				{
					Integer presenceHash = (Integer)selected.getAttribute();
					
					Ticket ticket = Ticket.getUserTicket(TICKET_SET_PRESENCE);
					manager.setMessengerStatus(ticket, presenceHash.intValue());
					// Choosing offline moves the dropdown back to Available, the same index
					// createStatusDropdown uses for -4.
					if (presenceHash.intValue() == -4)
					{
						statusDropDown.setCurrentSelectedIndex(getDropdownIndexForMessengerStatus(-1));
					}
					updateStatusDropdownHeader();
				}
				break;
			}
			case ACTION_VIEW_SETTINGS_AUTO_SIGN_IN:
			case ACTION_VIEW_SETTINGS_ALERT:
			case ACTION_VIEW_SETTINGS_VIBRATE:
			{
				// Opens the per-setting screen; the action id becomes state data that
				// getChangeSettingsLayout and commandAction read.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_CHANGE_SETTINGS, 0), -1, new Integer(action), 257);
				break;
			}

			case ACTION_SETTINGS_AUTO_SIGN_IN_ON:
			case ACTION_SETTINGS_AUTO_SIGN_IN_OFF:
			case ACTION_SETTINGS_ALERT_SOUND_ON:
			case ACTION_SETTINGS_ALERT_SOUND_OFF:
			case ACTION_SETTINGS_ALERT_VIBRATE_ON:
			case ACTION_SETTINGS_ALERT_VIBRATE_OFF:
			case ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN:
			{
				// Only when the button is now checked is RallaLin.updateRadiobuttons called with
				// this action and the negated check, followed by a full redraw.
				if (((ButtonControl)item).getCheck())
				{
					RallaLin.updateRadiobuttons(currentLayout, action, !((ButtonControl)item).getCheck());
					SkinManager.inst().redrawScreen();
				}
				break;
			}

			case ACTION_OPEN_PICTURE:
			{
				object attr = item.getAttribute();
				// The attribute is the file array from createChatMessageItem: URL, signature,
				// name.
				String[] arr = (String[])attr;
				String url = arr[0];
				String sig = arr[1];
				String name = arr[2];
				pushFullscreenPicutreState(url, sig, name);
				break;
			}
		}
			
		// Cancel handling....
		if (layout is DialogBox)
		{
			// A dialog result arrives with the dialog as layout; the dialog's own action id says
			// which question was answered and the item's attribute holds the chosen command.
			action = layout.getActionId();
			if (action == ACTION_LOGIN_TO_RTC || action == ACTION_LOGOUT_DIALOG)
			{
				// Closing the login or logout dialog lets initRtc prompt again; Yes signs in as
				// available.
				waitingForUserResponse = false;
                if (item == DialogBox.RESULT_YES) {
                    setMessengerStatus(-1);
					updateStatusDropdownHeader();
                }
			}
			else if (action == ACTION_BLOCK_DENY_BUDDY)
			{
				Command cmd = (Command)item.getAttribute();
				UID uid = getAddBuddyStateData();
				String yid = uid.getYID();
				if (yid == null)
				{
					pushStateInvalidYid();
					return true;
				}

				// Command 660 blocks and denies, 21 only denies; the add-buddy state is left
				// afterwards.
				if (isCmd(cmd, 660))
				{
					manager.sendBlockBuddy(Ticket.getTicket(TICKET_BLOCK_RTC_USER), yid);
					manager.sendDenyBuddylistAuthorization(Ticket.getTicket(TICKET_DENY_AUTHORIZATION), yid);
				} else if (isCmd(cmd, 21)) {
					manager.sendDenyBuddylistAuthorization(Ticket.getTicket(TICKET_DENY_AUTHORIZATION), yid);
				}
				
				if (m_currentState == STATE_ADD_BUDDY)
				{
					PanelController.smPopState();
				}
			}
			else if (action == ACTION_CLEAR_HISTORY)
			{
				Command cmd = (Command)item.getAttribute();
				if (isCmd(cmd, 25))
				{
					// From the list, yid stays null and the whole history is cleared; inside a
					// chat only that partner's history.
					String yid = null;
					if (m_currentState == STATE_INSIDE_CONVERSATION)
					{
						// Not in conv list
						object[] stateData = getInsideConversationStatedata();
						yid = (String)stateData[1];
						if (yid == null)
						{
							pushStateInvalidYid();
							return true;
						}
					}
					manager.sendClearHistory(Ticket.getTicket(TICKET_CLEAR_ALL_HISTORY), yid);
				}
			}
			else if (action == ACTION_BLOCK_BUDDY)
			{
				Command cmd = (Command)item.getAttribute();
				// Blocking from this dialog applies only inside a chat, taking the yid from the
				// state data.
				if (isCmd(cmd, 660) && m_currentState == STATE_INSIDE_CONVERSATION)
				{
					object[] stateData = getInsideConversationStatedata();
					String yid = (String)stateData[1];
					if (yid == null)
					{
						pushStateInvalidYid();
						return true;
					}
					manager.sendBlockBuddy(Ticket.getTicket(TICKET_BLOCK_RTC_USER), yid);
				}
			}
		}

        // Every action is reported as handled, including unknown ids.
        return true;
	}

	public virtual bool onKeyPressEvent(int keyCode, int gameAction)
	{
		// Any key leaves the full-screen picture; command bar, status bar and key listener removed
		// by createFullScreenImageLayout are restored before popping.
		if (m_currentState == STATE_FULLSCREEN_PICTURE)
		{
			restoreCmdAndStatusBars();
			PanelController.smPopState();
			return true;
		}
		return false;
	}

	public virtual bool onPointerPressEvent(int x, int y)
	{
		return false;
	}

	public override void commandAction(Command command, Displayable displayable)
	{
		// The base handler runs first; then an open popup takes the command, then the current
		// state, then the global sign-in (589) and back commands.
		base.commandAction(command, displayable);

		if (m_popupHandle != -1 && m_popupReference != null)
		{
			Layout popup = m_popupReference.get() as Layout;
			if (popup != null)
			{
				// The popup is closed before its command is processed, whatever the command.
				RallaLin.s_rallalin.popComponent(m_popupHandle);
				m_popupHandle = -1;
				m_popupReference = null;
				switch (popup.getActionId())
				{
					case ACTION_NEW_CONVERSATION:
					{
						// Command 16 confirms the entered yid and opens that chat; an empty yid
						// only refreshes the screen.
						if (isCmd(command, 16))
						{
							popup.selectFirstItem();
							LineEditControl yidField = (LineEditControl)popup.getSelectedItem();
							String yid = yidField.getText();
							if (!Util.isEmpty(yid))
							{
								pushInsideConversationState(0, UID.fromYID(yid));
								return;
							}
							RallaLin.s_rallalin.updateContent();
						}
						return;
					}
					case ACTION_CUSTOM_STATUS:
					{
						// statusDropDown is dropped so updateContent rebuilds it, and
						// setCurrentSelectedIndex below relies on that rebuild having created the
						// new dropdown. Screen updates are batched between startUpdate and
						// endUpdate, with endUpdate in finally.
						statusDropDown = null;
						SkinManager.inst().startUpdate();
						try
						{
							if (isCmd(command, 16))
							{
								LineEditControl text = (LineEditControl)popup.elementAt(0);
								ButtonControl busy = (ButtonControl)popup.elementAt(1);
								int status;
								// With text, it is stored with the busy flag and the returned
								// index becomes the status; without text the checkbox chooses busy
								// (-2) or available (-1).
								if (!Util.isEmpty(text.getText()))
								{
									status = manager.storeCustomStatusText(busy.getCheck(), text.getText());
								}
								else if (busy.getCheck())
								{
									status = -2;
								}
								else
								{
									status = -1;
								}
								manager.setMessengerStatus(Ticket.getUserTicket(TICKET_SET_PRESENCE), status);
								RallaLin.s_rallalin.updateContent();
								statusDropDown.setCurrentSelectedIndex(getDropdownIndexForMessengerStatus(status));
							}
							else
							{
								RallaLin.s_rallalin.updateContent();
							}
							updateStatusDropdownHeader();
						}
						finally
						{
							SkinManager.inst().endUpdate();
						}
						return;
					}
					case ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN:
					{
						int[] settings = MessengerManager.getMessengerSettings();
						int autoLogin = 0;
						int doNotAsk = 0;
						// settings[2] holds auto sign-in and settings[3] not-asking; command 25
						// turns auto sign-in on and also stops asking, while any other command
						// keeps it off and stops asking only if the box was ticked.
						if (RallaLin.checkBoxValue(popup, ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN))
						{
							doNotAsk = 1;
						}
						if (isCmd(command, 25))
						{
							autoLogin = 1;
							doNotAsk = 1;
						}
						settings[2] = autoLogin;
						settings[3] = doNotAsk;
						MessengerManager.saveMessengerSettings(settings);
						RallaLin.s_rallalin.updateContent();
						if (doNotAsk == 1)
						{
							DialogBox.Show((ILayoutListener)this, "You can change your automatic sign in preferences later by choosing Settings from the Options menu.", 1);
						}
						return;
					}
					default:
						return;
				}
			}
		}

		if (m_currentState == STATE_WRITE_MESSAGE)
		{
			bool textBoxShown = false;
			// State is checked again under the lock so the display is switched back from the
			// TextBox once; only then is the text sent on command 16. The write state is popped
			// either way.
			lock (this)
			{
				if (m_currentState == STATE_WRITE_MESSAGE)
				{
					RallaLin.s_display.setCurrent((Displayable)SkinManager.inst());
					textBoxShown = true;
				}
			}
			if (isCmd(command, 16) && textBoxShown)
			{
				String text = ((TextBox)displayable).getString();
				Ticket ticket = Ticket.getUserTicket(TICKET_SEND_MESSAGE);
				String[] writeData = getWriteMessageStateData();
				// writeData[0] is the recipient yid stored when the write state was pushed.
				manager.sendConversationMessage(ticket, text, writeData[0]);
			}
			PanelController.smPopState(null, 1);
		}
		else if (m_currentState == STATE_INSIDE_CONVERSATION)
		{
			// Every chat command needs the partner yid; without it the stack is reset to the list.
			object[] stateData = getInsideConversationStatedata();
			UID uid = (UID)stateData[0];
			String yid = (String)stateData[1];
			if (yid == null)
			{
				pushStateInvalidYid();
				return;
			}
			if (isCmd(command, 1418))
			{
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_WRITE_MESSAGE, 0), -1, new String[] { yid, null });
			}
			else if (isCmd(command, 1120))
			{
				actionOpenServerArchive(uid, Util.getTimeZone());
			}
			else if (isCmd(command, 1125))
			{
				actionOpenSafetyTips();
			}
			else if (isCmd(command, 913))
			{
				Ticket ticket = Ticket.getTicket(TICKET_REFRESH_AVATAR);
				ticket.setTicketListener(this);
				ContactManager.getInstance().refreshAvatar(ticket, uid);
			}
			else if (isCmd(command, 1394))
			{
				if (initRtc())
				{
					manager.sendAddToBuddyList(Ticket.getTicket(TICKET_ADD_TO_BUDDYLIST), yid);
				}
			}
			else if (isCmd(command, 660))
			{
				if (initRtc())
				{
					blockBuddy(uid);
				}
			}
			else if (isCmd(command, 662))
			{
				Component dialog = DialogBox.Show((ILayoutListener)this, "Are you sure you want to permanently delete your entire messaging history?",
					ContactManager.getInstance().getContactDisplayName(uid, false) + "?",
					id2cmd(new int[] { 20 | (PhoneConstants.DialogButtonsToTI ? 0 : COK), 25 }), false);
				dialog.setActionId(ACTION_CLEAR_HISTORY);
			}
			else if (isCmd(command, 620))
			{
				// File transfer counts as supported unless field 45 of the contact's entry is
				// present with byte 1 different from 1.
				bool supportsFileTransfer = true;
				if (uid != null)
				{
					object entry = uid.findEntry();
					if (entry != null)
					{
						byte[] capabilities = (byte[])AddressbookStorage.getInstance().getEntryField(uid.findEntry(), 45);
						if (capabilities != null && (object)capabilities != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
						{
							supportsFileTransfer = capabilities[1] == 1;
						}
					}
				}
				if (!supportsFileTransfer)
				{
					DialogBox.Show((ILayoutListener)this, "This contact's application does not support file transfer", (object)null, 64);
				}
				else if (initRtc())
				{
					uploadPhoto();
				}
			}
			else if ("Report abuse".Equals(command.getLabel()))
			{
				// Matched by label, since commands[0] in createInsideChatLayout was replaced by a
				// command with this text.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_TRANSIENT_REPORT_ABUSE, 0), -1, getInsideConversationStatedata()[0]);
			}
		}
		else if (m_currentState == 0)
		{
			if (isCmd(command, 1114))
			{
				pushAddressBookState();
			}
			else if (isCmd(command, 1395))
			{
				actionOpenMessageAYahooID();
			}
			else if (isCmd(command, 661))
			{
				// The list-level dialog lists command 25 first and merges COK into it, unlike the
				// per-chat one.
				Component dialog = DialogBox.Show((ILayoutListener)this, "Are you sure you want to permanently delete your entire messaging history?",
					id2cmd(new int[] { 25 | (PhoneConstants.DialogButtonsToTI ? 0 : COK), 20 }), false);
				dialog.setActionId(ACTION_CLEAR_HISTORY);
			}
			else if (isCmd(command, 701))
			{
				pushAddressBookState();
			}
			else if (isCmd(command, 667))
			{
				// Command 667 opens settings state 251.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 251, 0), -1);
			}
		}
		else if (m_currentState == STATE_CHANGE_SETTINGS)
		{
			// Command 26 saves the setting on screen, chosen by the layout's action id: auto
			// sign-in stores 1 for on and marks the question as answered; sound and vibrate store
			// 0 for on.
			if (isCmd(command, 26))
			{
				int[] settings = MessengerManager.getMessengerSettings();
				switch (currentLayout.getActionId())
				{
					case ACTION_VIEW_SETTINGS_AUTO_SIGN_IN:
						settings[2] = RallaLin.checkBoxValue(currentLayout, ACTION_SETTINGS_AUTO_SIGN_IN_ON) ? 1 : 0;
						settings[3] = 1;
						break;
					case ACTION_VIEW_SETTINGS_ALERT:
						settings[0] = RallaLin.checkBoxValue(currentLayout, ACTION_SETTINGS_ALERT_SOUND_ON) ? 0 : 1;
						break;
					case ACTION_VIEW_SETTINGS_VIBRATE:
						settings[1] = RallaLin.checkBoxValue(currentLayout, ACTION_SETTINGS_ALERT_VIBRATE_ON) ? 0 : 1;
						break;
				}
				MessengerManager.saveMessengerSettings(settings);
				PanelController.smPopState();
				DialogBox.Feedback(this, Str.t[309]);
			}
		}
		else if (m_currentState == STATE_UPLOADING_IMAGE && isCmd(command, 13))
		{
			// Sets slot 4 of the progress array shared with the upload, then asks the manager to
			// cancel and leaves the progress screen.
			int[] statusArray = (int[])getStateData_UploadImage_Statusarray();
			if (statusArray != null)
			{
				statusArray[4] = 1;
			}
			UID recipient = (UID)getStateData_UploadImage_Recipient();
			String recipientYid = recipient.getYID();
			if (recipientYid == null)
			{
				pushStateInvalidYid();
				return;
			}
			manager.sendCancelCurrentPhotoUpload(Ticket.getTicket(TICKET_RESPOND_IMAGE_REQUEST), recipientYid);
			PanelController.smPopState();
			return;
		}

		// Reached only when no popup or state branch returned first.
		if (isCmd(command, 589))
		{
			setMessengerStatus(-1);
			updateStatusDropdownHeader();
			return;
		}
		if (isCmd(command, CID_BACK))
		{
			PanelController.smPopState();
		}
	}

	/// <summary>
	/// Block a buddy after user confirmation.
	/// </summary>
	private void blockBuddy(UID uid)
	{
		// Buddies must be removed before blocking, so only a notice is shown for them. The
		// confirmation carries ACTION_BLOCK_BUDDY and is answered in componentAction.
		if (isBuddy(uid))
		{
            DialogBox.Show((ILayoutListener)this, "You must delete someone from your Messenger List before blocking them", 64);
            return;
		}
		String name = ContactManager.getInstance().getContactDisplayName(uid, false);
		Component dialog = DialogBox.Show((ILayoutListener)this, "Are you sure you want to block " + name + "?\n\nYou will no longer receive any instant messages from " + name + " and " + name + " will not be able to see your online status.", id2cmd(new int[] { 660, 13 }), false);
		dialog.setActionId(ACTION_BLOCK_BUDDY);
	}

	private void pushAddressBookState()
	{
		// enteringState replaces this transient state with the address book screen when in sync;
		// persisting it lets restoreState bring the user back here.
		object[] state = PanelController.smCreateUSI(WIDGET_ID, STATE_TRANSIENT_AB, 0);
		PanelController.smPushState(state, -1, null, 0);
		if (YahooABSync.getInstance().messengerInSync) 
		{
			persistState(state);
		}
	}

	private void pushFullscreenPicutreState(String url, String sig, String name) {
		object[] state = PanelController.smCreateUSI(WIDGET_ID, STATE_FULLSCREEN_PICTURE, 0);
		PanelController.smPushState(state, -1, new String[] { url, sig, name } );		
	}

	internal void actionOpenMessageAYahooID()
	{
		// The popup is tagged ACTION_NEW_CONVERSATION; commandAction reads the field when command
		// 16 closes it and opens that conversation.
		Layout popup = PanelController.createPopup(this);

		LineEditControl yid = new LineEditControl(53, Str.t[1118], "", LineEditControl.INPUT_STANDARD | LineEditControl.INPUT_NUMBERS);
		Command[] c = id2cmd(new int[] { 16 | (PhoneConstants.DialogButtonsToTI ? 0 : COK), 13 } );
		yid.setCommandHandling(c, this);
		popup.setCommands(c);
		
		popup.addChild(yid);
		
		popup.selectItem(yid);
		popup.setActionId(ACTION_NEW_CONVERSATION);
		m_popupHandle = RallaLin.s_rallalin.pushComponent(popup, 1);
		m_popupReference = new RallaLinWeakReference(popup);
	}

	public static int actionShowFullStatus(UID uid, PanelController listener)
	{
		// Returns the pushed popup handle, or -1 when the contact has no address book entry or no
		// valid status text in field 50. The popup shows avatar and presence icons with the name
		// and that text.
		int popuphandle = -1;
		if (uid.findEntry() != null) {
			int[] fields = new int[] { 50, 48 };
			object[] data = AddressbookStorage.getInstance().getEntryFields(uid.findEntry(), fields);
			String displayName = AddressbookStorage.getInstance().getEntryDisplayName(uid.findEntry());

			ImageHolder avatarImage = IconManager.getAvatar(uid);
			ImageHolder statusImage = getStatusIcon(uid, false);

			if (VirtualListRendererComponent.isValid(data[0]))
			{
				String status = (String)data[0];

				String FF = "\u001B";
				StringBuffer fti = new StringBuffer();
				fti.append(FF).append("i:0").append(FF);
				fti.append(FF).append("I:1").append(FF);
				fti.append(FF).append('M').append(FF);
				fti.append(displayName);
				fti.append(FF).append('m').append(FF);
				fti.append('\n').append(status);
				FTIControl fti_control = new FTIControl(fti.ToString(), new object[] { avatarImage, statusImage }, 4, -1, 0);

				Layout wrapper = PanelController.createPopup(listener);
				wrapper.enableScrolling(true);
				wrapper.enableCSKCommandMode(true);
				wrapper.setCommands(new Command[] { PanelController.CMD_ERROR_OK_CENTER} );
				wrapper.addChild(fti_control);

				popuphandle = RallaLin.s_rallalin.pushComponent(wrapper, 1);
			}
		}
		return popuphandle;
	}

	private void actionOpenServerArchive(UID uid, int timezoneOffset)
	{
		// Builds a reference with yid and timezone offset, e.g. offset 2 gives client_date=2, and
		// opens it in the front page's browser state 4 with a caption in state data slot 2.
		// Without a usable yid nothing happens.
		String yid = uid.getYID();
		String name = ContactManager.getInstance().getContactDisplayName(uid, false);

		String urlCall = null;
		if (yid != null && (object)yid != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
		{
			urlCall = Util.buildString("messaging;archive;yid=%1&client_date=%2", new object[] { yid, timezoneOffset + "" });
		}

		if (urlCall != null)
		{
			Vector a = new Vector();
			a.addElement(new String[] { "x_reference", urlCall });
			object[] stateData = new object[4];
			stateData[0] = a;
			stateData[2] = "More history for your conversation with " + name + ".";
			object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 4 /* STATE_BROWSER */, 0);
			PanelController.smPushState(usi, -1, stateData);
		}
	}
	
	private void actionOpenSafetyTips()
	{
		// Same browser state as the archive, with a fixed reference and no caption.
		Vector a = new Vector();
		a.addElement(new String[] { "x_reference", "messaging_safety" });
		object[] stateData = new object[4];
		stateData[0] = a;
		object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 4 /* STATE_BROWSER */, 0);
		PanelController.smPushState(usi, -1, stateData);
	}

	public virtual String getHelpId()
	{
		return null;
	}

	public override String getDataTrackingProperty()
	{
		return DataTracking.getInternalProperty(8);
	}
	
	public override String getDataTrackingWidgetId()
	{
		return DataTracking.getInternalWidgetId(8);
	}

	private void updateContentWithBookMark()
	{
		// Rebuilds the visible list or chat while keeping scroll position and selection, backing
		// off while the dropdown is expanded, the custom status popup is open or another component
		// is pushed. An inactive panel only drops its cached layout so the next display rebuilds
		// it.
		if (isActivePanel())
		{
			Layout layout = currentLayout;
			if (layout == null)
			{
				return;
			}
			if (m_currentState == 0 || m_currentState == STATE_INSIDE_CONVERSATION)
			{
				// Bookmark and selected attribute are read before updateContent replaces
				// currentLayout.
				object[] bookmark = layout.getBookmarkFromState();

				object itemAttribute = null;
				if (layout.getSelectedItem() != null)
				{
					itemAttribute = layout.getSelectedItem().getAttribute();
				}
				// The open status list stays open; a later refresh rebuilds the screen.
				if (statusDropDown != null && statusDropDown.isExpanded())
				{
					return;
				}

				RallaLin.s_navContent.updateContent();
				
				// The same checks run again after the rebuild, since restoring the bookmark under
				// an open dropdown or popup is skipped.
				if (statusDropDown != null && statusDropDown.isExpanded())
				{
					return;
				}
				if (isCustomStatusPopupOpen())
				{
					return;
				}
				if (RallaLin.s_rallalin.peekComponent() != null)
				{
					return;
				}
				
				// layout was recreated from state
				layout = currentLayout;
				
				layout.gotoBookmark(bookmark);
				if (itemAttribute == null)
				{
					return;
				}
				// Only the list reselects by attribute: its rows carry the yid, so the same
				// conversation stays selected even if its position changed.
				if (m_currentState == 0)
				{
					for (int cursor = 0, length = layout.size(); cursor < length; cursor++)
					{
						if (itemAttribute.Equals(layout.elementAt(cursor).getAttribute()))
						{
							layout.selectItem(cursor);
							RallaLin.s_navContent.redrawModifiedContent();
							return;
						}
					}
				}
			}
		}
		else
		{
			currentLayout = null;
		}
	}
	
	private void updateContentAfterSynch()
	{
		// After a sync the stored UID may be stale; replacing it with one rebuilt from the yid
		// precedes the redraw.
		if (isActivePanel() && m_currentState == STATE_INSIDE_CONVERSATION)
		{
			// Refresh conversation state to contain correct uid
			object[] stateData = getInsideConversationStatedata();
			String yid = (String)stateData[1];
			if (yid == null)
			{
				pushStateInvalidYid();
				return;
			}
			UID uid = UID.fromYID(yid);
			PanelController.smSetStateData(uid);
			updateContentWithBookMark();
		}
	}

	/// <summary>
	/// Network callbacks.
	/// </summary>
	public virtual void ticketReturned(Ticket ticket, int errorCode, String errorMessage)
	{
		// An exact match, not a bit test: Ticket.RALLALIN_INITIALIZED alone asks for the sign-in prompt.
		if (ticket.flags == Ticket.RALLALIN_INITIALIZED) {
			// The sign-in prompt state; enteringState applies the last online status when it is
			// accepted.
			PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_TRANSIENT_LOGIN_RTC, 0), -1, null, STATEFLAG_HIDE_MENU_GLOBAL);
			return;
		}

		// Ticket.LOGGED_IN forces the cached layout to be rebuilt on the next draw.
		if ((ticket.flags & Ticket.LOGGED_IN) != 0)
		{
			currentLayout = null; // Clean up layout so it will be re-created
			// Only the active panel redraws now; otherwise the null layout waits for the next
			// display.
			if (isActivePanel())
			{
				RallaLin.s_rallalin.updateContent();
			}
		}

		// Ticket.RTC_LOGIN_STATUS_CHANGED marks a status refresh; it ends handling before the per-ticket dispatch.
		if ((ticket.flags & Ticket.RTC_LOGIN_STATUS_CHANGED) != 0)
		{
			// Online dots in contact lists follow the sign-in state.
			VirtualListRendererComponent.displayOnlineStatus(MessengerManager.isSignedInToRtc());
			updateContentWithBookMark();
			if (MessengerManager.isSignedInToRtc())
			{
				removeLoggingInDialog();
			}
			return;
		}
		
		// Per-ticket dispatch: successes by ticket state, failures by mapping errorCode to a
		// string id.
		int ticketState = Ticket.getTicketStateID(ticket);
		if (errorCode == 0)
		{
			switch (ticketState) {
				case TICKET_UPLOAD_PHOTO_TO_DGW:
				{
					// The uploaded image is forwarded only if this widget's progress screen is
					// still current; otherwise the result is dropped.
					if ( ! (Util.isEqual(PanelController.smGetActiveWidgetId(), WIDGET_ID) && m_currentState == STATE_UPLOADING_IMAGE))
					{
						return;
					}
					// jobParams[0] is the signature from the upload; slot 1 of the image array
					// holds the original one, and both go with the yid to sendConversationImage
					// after progress is set to 90.
					String tweakedSig = (String)ticket.jobParams[0];
					Ticket t1 = Ticket.getTicket(TICKET_SEND_IMAGE);
					
					UID recipient = (UID)getStateData_UploadImage_Recipient();
					object[] imageArray = (object[])getStateData_UploadImage_ImageArray();
					setStateData_UploadImage_RequestStatus(new Integer(90), "Image uploaded. Notifying recipient");
					String origSig = null;
					String yidStr = recipient.getYID();
					if (imageArray != null && yidStr != null) {
						origSig = (String)imageArray[1];
						manager.sendConversationImage(t1, tweakedSig, yidStr, origSig);
					} else if (yidStr == null) {
						pushStateInvalidYid();
					}
					RallaLin.s_rallalin.updateContent();
					return;
				}
				case TICKET_GET_UNREAD_MESSAGES:
				case TICKET_GET_CONVERSATION_CONTACT:
				case TICKET_SEND_HEARTBEAT:
				case TICKET_SEND_UDP_HEARTBEAT:
				case TICKET_REFRESH_AVATAR:
				{
					// A successful poll or heartbeat shows the connection works: the login dialog
					// closes and the failure count resets.
					removeLoggingInDialog();

					MessengerManager.resetNrFailedHearbeats();
					updateContentWithBookMark();
					break;
				}
				case TICKET_SET_PRESENCE:
				{
					updateStatusDropdownHeader();
					return;
				}
				case TICKET_CLEAR_ALL_HISTORY:
				{
					// After clearing history the widget goes back to its initial state.
					PanelController.smSetInitialState(WIDGET_ID);
					break;
				}
				case TICKET_AFTER_SYNCH:
				{
					updateContentAfterSynch();
					break;
				}
				case TICKET_BLOCK_RTC_USER:
				{
					String yid = (String)ticket.jobParams[0];
					String name = ContactManager.getInstance().getContactDisplayName(UID.fromYID(yid), false);
					DialogBox.Show((ILayoutListener)this, "You have blocked " + name + ".", 64);
					break;
				}
				case TICKET_SEND_IMAGE:
				{
					// The image was delivered: the loading animation stops and the progress screen
					// is left.
					PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
					PanelController.smPopState();
					DialogBox.Show((ILayoutListener)this, "Transfer finished", 64);
					break;
				}
			}
		}
		else
		{
			int errorMsg = -1;
			switch (errorCode) {
				// Error codes collapse to five string ids, e.g. 12 gives Str.t[296]; other codes
				// leave -1 and show nothing.
				case 1:
				case 12:
				case 13:
				{
					errorMsg = 296;
					break;
				}
				case 7:
				{
					errorMsg = 530;
					break;
				}
				case 3:
				case 4:
				case 8:
				case 9:
				case 10:
				case 11:
				{
					errorMsg = 50;
					break;
				}
				case 18:
				{
					errorMsg = 51;
					break;
				}
				case 17:
				{
					errorMsg = 52;
					break;
				}
			}

			// The bounds check skips ids outside the loaded string table.
			if (errorMsg > 0 && errorMsg < Str.t.Length)
			{
				showMessage(1, Str.t[errorMsg], errorMessage, new int[1]);
			}

			// Failed heartbeats are counted; a failed presence change is rolled back in the
			// manager, and any open status selection and login dialog are closed before redrawing.
			if (ticketState == TICKET_SEND_HEARTBEAT) {
				MessengerManager.bumpUpNrFailedHearbeats();
			} else if (ticketState == TICKET_SET_PRESENCE) {
				manager.rollbackState();

				closeStatusSelection();
				
				removeLoggingInDialog();
				
				RallaLin.s_rallalin.updateContent();
			}
		}
	}

	private bool isCustomStatusPopupOpen()
	{
		// Open means a handle, a live weak reference and a popup whose action is
		// ACTION_CUSTOM_STATUS; other popups sharing these fields give false.
		if (m_popupHandle == -1)
		{
			return false;
		}
		
		if (m_popupReference == null)
		{
			return false;
		}
		
		Layout popup = m_popupReference.get() as Layout;
		
		if (popup == null)
		{
			return false;
		}
		
		return (popup.getActionId() == ACTION_CUSTOM_STATUS);
	}

	private void closeStatusSelection()
	{
		// Closes the custom status popup and collapses an expanded dropdown when the status
		// changes from outside.
		if (isCustomStatusPopupOpen())
		{
			RallaLin.s_rallalin.popComponent(m_popupHandle);
			m_popupHandle = -1;
			m_popupReference = null;
		}
		
		if (statusDropDown != null && statusDropDown.isExpanded())
		{
			statusDropDown.collapseDropDown();
		}
	}

	/// <summary>
	/// Panel error handler
	/// </summary>
	public override void errorHandler(int screentype)
	{
		// Stops the animation and message; an error for the current state rebuilds the screen,
		// otherwise the whole widget is popped.
		PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
		removeMessage();
		// Rebuild screen.
		if (m_currentState == screentype)
		{
			RallaLin.s_rallalin.updateContent();
		}
		else
		{
			// Pop screen state
			PanelController.smPopCurrentWidget();
		}
	}

	public override bool handleCallKey()
	{
		return false;
	}

	private void showSignUp()
	{
		// Pushes state 207 of another widget.
		PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 207, 0), -1);
	}

	public virtual void handleNewMessages(Vector messages)
	{
		// Settings slot 0 equal to 1 clears the vibrate flag and slot 1 equal to 1 clears the
		// alert flag before raiseAlert; without settings both stay on.
		int[] messengerSettings = MessengerManager.getMessengerSettings();
		bool alert = true;
		bool vibrate = true;
		if (messengerSettings != null)
		{
			int notificationSound = messengerSettings[0];
			int notificationVibrate = messengerSettings[1];
			if (notificationSound == 1)
			{
				vibrate = false;
			}
			if (notificationVibrate == 1)
			{
				alert = false;
			}
		}
		RallaLin.s_rallalin.raiseAlert(alert, vibrate);
		
		bool isInChat = false;
		UID conversationUid = null;
		String conversationYid = null;
		
		// In a chat or while writing, that partner's yid is resolved so their ordinary messages
		// (type below 10) are not also shown as notifications.
		if (m_currentState == STATE_INSIDE_CONVERSATION || m_currentState == STATE_WRITE_MESSAGE)
		{
			isInChat = true;
			if (m_currentState == STATE_INSIDE_CONVERSATION)
			{
				conversationUid = (UID) getInsideConversationStatedata()[0];
			}
			else
			{
				String[] yid = getWriteMessageStateData();
				conversationUid = UID.fromYID(yid[0]);
			}
			conversationYid = conversationUid.getYID();
			if (conversationYid == null)
			{
				pushStateInvalidYid();
				return;
			}
		}
		
		for (int i = 0; i < messages.size(); i++)
		{
			object[] messageData = (object[])messages.elementAt(i);
			if (messageData == null)
			{
				continue;
			}
			
			if (isInChat)
			{
				String senderYid = (String)messageData[1];
				int type = ((Integer)messageData[4]).intValue();
				if (senderYid.ToUpper().Equals(WMUtils.SafeToUpper(conversationYid)) && type < 10)
				{
					continue;
				}
			}
			// Every other message gets a global notification.
			showGlobalNotification(messageData);
		}
	}

	private static String getMessagePreview(String str, int width)
	{
		// Newlines become spaces so the preview stays on one line; then the text is shortened to
		// the width in font 0 and wrapped in double quotes, whose widths callers already subtract.
		str = str.Replace('\n', ' ');
		str = Fonts.getShortenString(str, width, 0);
		return new StringBuffer((javaNet.lang.String)"\"").append(str).append("\"").ToString();
	}

	private void showGlobalNotification(object[] messageData)
	{
        // messageData slots: 1 sender yid, 2 text, 4 type, 5 emoticon data, 6 file list. The key
        // conversationYid and the payload conversationUid tell NavContentArea which notifications
        // belong together and what the buttons' states receive.
        String message = (String)messageData[2];
		String yid = (String)messageData[1];
		Integer type = (Integer)messageData[4];
		object[] emoticonData = (object[])messageData[5];

		int[] buttonId;
		object[] stateEntries;
		object[] button2StateEntriceMap = null;

		ImageHolder imgFriend = IconManager.getImageHolder("yicon://vitality/new_message", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		
		UID uid = UID.fromYID(yid);
		object conversationUid = uid;
		bool ignoreDelay = false;
		bool vibrate = true;
		String conversationYid = yid;
		
		String sender = ContactManager.getInstance().getContactDisplayName(uid, true);
		object[] images = null;
		
		String FF = "\u001B";
		StringBuffer sb = new StringBuffer(65).append(FF).append("I:0").append(FF);
		int type_val = type.intValue();
		// A photo request (13) needs a non-empty file list; otherwise it falls to the error
		// default.
		if (type_val == 13)
		{
			Vector files = (Vector)messageData[6];
			if (files == null || files.size() == 0)
			{
				// a photo request without files is shown as an error
				type_val = -1;
			}
		}
		// Preview width: screen width less image margins, the frame border plus 2 on each side,
		// the icon and two quote marks.
		int previewWidth = ResolutionSkinData.Display_Width - 2 * ResolutionSkinData.IMAGE_MARGIN - 2 * (SkinManager.FRAME_BORDER_WIDTH + 2) - ResolutionSkinData.Icon_Width - 2 * Fonts.getWidth("\"", 0);
		switch (type_val) {
			case 0:
			case 1:
			case 2:
			case 3:
				{
					// Chat messages (0-3): the first button opens the conversation in notification
					// mode, and both buttons map to the transient notification state, which
					// enteringState replaces with the newest conversation.
					buttonId = new int[] { 22 | (PhoneConstants.DialogButtonsToTI ? 0 : COK), 262157 };
					stateEntries = new object[] { createInsideConversationUSI(1), null };
					object[] vectorArray1 = new object[2];
					vectorArray1[0] = smCreateUSI(MessengerPanel.WIDGET_ID, STATE_TRANSIENT_NOTIFICATION, 1); 
					vectorArray1[1] = smCreateUSI(MessengerPanel.WIDGET_ID, STATE_TRANSIENT_NOTIFICATION, 1);
					button2StateEntriceMap = vectorArray1;
					
					String urlCall = null;
					// Image slots: 0 avatar, 1 new-message icon, 2 status, 3 attachment for files;
					// emoticons start after the first three.
					if (type_val == 2)
					{
						Vector fileTransferArray = (Vector)messageData[6];
						ImageHolder[] imgs = new ImageHolder[] { IconManager.getAvatar(uid), imgFriend, getStatusIcon(uid, false), IconManager.getImageHolder("yicon://mail/attachment_image", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size) };
						images = imgs;
						if (fileTransferArray != null && fileTransferArray.size() == 1)
						{
							String[] posdata = (String[])fileTransferArray.elementAt(0);
							urlCall = FF + "I:3" + FF + getMessagePreview(" " + posdata[2], previewWidth);
						}
					}
					else
					{
						ImageHolder[] imgs = new ImageHolder[] { IconManager.getAvatar(uid), imgFriend, getStatusIcon(uid, false) };
						images = makeNewImageHolderArray(imgs, emoticonData);
						String preview = getMessagePreview(message, previewWidth);
						urlCall = MessengerManager.createEmoticonFTIText(emoticonData, imgs.Length, preview, true);
					}
					
					sb.append(FF).append("S:1").append(FF).append(FF).append("I:2").append(FF).append(FF).append("M").append(FF).append(sender).append(FF).append("m").append(FF).append(FF).append("S0").append(FF).append("\n");
					sb.append(FF).append("S:1").append(FF).append(FF).append("I:1").append(FF).append(" ").append(Str.t[1122]).append(FF).append("S0").append(FF).append("\n");
					sb.append(FF).append("S:1").append(FF).append(urlCall).append(FF).append("S0").append(FF);
					break;
				}
			case 10:
				{
					// Buddy request (10): buttons lead to STATE_ADD_BUDDY in MODE_DENY (2) or mode
					// 0 to accept; the "req:" key is consumed when that state is entered.
					buttonId = new int[] { 665, 659 | (PhoneConstants.DialogButtonsToTI ? 0 : COK), 262810 };
					stateEntries = new object[] { smCreateUSI(WIDGET_ID, STATE_ADD_BUDDY, 2), smCreateUSI(WIDGET_ID, STATE_ADD_BUDDY, 0), null };
					
					sb.append(Util.buildString(Str.t[429], new object[] { sender }));
					conversationYid = "req:" + conversationYid;
					vibrate = false;
					break;
				}

			case 11:
				{
					// Type 11 shows text only, with a single button and no state.
					buttonId = new int[] { 21 };
					stateEntries = new Integer[1];
					
					if (message != null)
					{
						sb.append(Util.buildString(Str.t[445], new object[] { sender, message }));
					} else {
						sb.append(Util.buildString(Str.t[478], new object[] { sender }));
					}
					vibrate = false;
					break;
				}
            case 13:
                {
                    Vector fileTransferArray = (Vector)messageData[6];
                    
                    // Photo request (13): buttons accept (mode 0) or deny (mode 2) through
                    // STATE_PHOTO_INVITE_REQUEST, which receives {uid, message} as data. Each line
                    // is the file name and its size in file[1], given in bytes.
                    buttonId = new int[] { 659, 262810 };
					stateEntries = new object[] { 
                        smCreateUSI(WIDGET_ID, STATE_PHOTO_INVITE_REQUEST, 0),
                        smCreateUSI(WIDGET_ID, STATE_PHOTO_INVITE_REQUEST, 2)
                        };
                    
                    sb.append(ContactManager.getInstance().getContactDisplayName(uid, false)).append(" wants to send you a photo:\n\n");
                    for (int c = 0, cLen = fileTransferArray.size(); c < cLen; c++)
                    {
                        String[] file = (String[])fileTransferArray.elementAt(c);
                        sb.append(file[0]).append("(").append(Util.bytesToMBString(Long.parseLong(file[1]))).append(")\n");
                    }
                    sb.append("Accept this photo? You will receive another alert when the transfer is complete.");
                    conversationYid = "photo:" + conversationYid;
                    conversationUid = new object[] { uid, message };
                    vibrate = false;
                    break;
                }
			default:
				{
					buttonId = new int[] { 21 };
					stateEntries = new Integer[1];

					sb.setLength(0);
					sb.append("Error");
					break;
				}
		}

		// Types without their own images get just the avatar.
		if (images == null)
		{
			ImageHolder[] imgs = new ImageHolder[] { IconManager.getAvatar(uid) };
			images = imgs;
		}
        FTIControl content3 = new FTIControl(sb.ToString(), images, 0, -1, 1536);
        content3.setMargins(0,0,-1,0);
		// Queued icon requests are sent before the notification is shown.
		IconManager.requestQueuedIcons(false);
		RallaLin.s_navContent.showGlobalNotification(WIDGET_ID, Str.t[1122], content3, conversationYid, NavContentArea.GLOBAL_NOTIFICTION_TYPE_MESSENGER, conversationUid, buttonId, stateEntries, button2StateEntriceMap, ignoreDelay, true, vibrate);
	}

	private static void removeLoggingInDialog()
	{
		// Handle 0 means no dialog; it is reset after popping so a repeated call does nothing.
		if (currentLoggedInDialogHandle != 0)
		{
			RallaLin.s_rallalin.popComponent(currentLoggedInDialogHandle);
			currentLoggedInDialogHandle = 0;
		}
	}

	// Making sure the image holder that handles emoticons have an image that exists 
	private static object[] makeNewImageHolderArray(ImageHolder[] preImages, object[] emoticonData)
	{
		// Without emoticons the base images are returned as they are.
		if (emoticonData == null)
		{
			return preImages;
		}
		
		int preImagesLength = preImages.Length;
			
		// Base images come first, then one image per emoticon entry, whose int[] element 2 selects
		// a row of emoticonUrlSig. Example: 2 base images and 3 emoticons give 5 slots, emoticons
		// at 2 to 4.
		object[] emoticonImages = new object[emoticonData.Length + preImagesLength];
		int cursor = 0;
		for (int c = 0; c < emoticonImages.Length; c++)
		{
			if (c < preImagesLength)
			{
				emoticonImages[c] = preImages[c];
			} else {
				String[] posdata = emoticonUrlSig[((int[])emoticonData[cursor++])[2]];
				String urlStr = posdata[0];				
				String sig = posdata[1];
				emoticonImages[c] = IconManager.getImageHolder(urlStr, sig, (String)null, ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size, true, true);
			}
		}
		return emoticonImages;
	}

	//---- not logged in

	private static Layout createNotLoggedInItem()
	{
		// Signed-out screen: header, description and a sign-in row whose ACTION_SIGNUP leads to
		// showSignUp through componentAction.
		Layout notLoggedInLayout = new Layout().setSpacing(ResolutionSkinData.WP_Layout_Spacing).enableScrolling(false);
		FTIControl header = new FTIControl(Str.t[953], null, 2, ResolutionSkinData.panel_all_header_background_color, STATEFLAG_HIDE_ONESEARCH);
		FTIControl description = new FTIControl(Str.t[108], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);

		StringBuffer loginText = new StringBuffer();
		ImageHolder imgLogin = IconManager.getImageHolder("yicon://action/sign_in_up", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
		loginText.append("\u001Bi:0\u001B");
		loginText.append(Str.t[1009]);
		String createAccount = loginText.ToString();
		FTIControl startAccountCreation = new FTIControl(createAccount, new object[] { imgLogin }, 2, -1, 1);
		startAccountCreation.setActionId(ACTION_SIGNUP);
		startAccountCreation.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
		
		startAccountCreation.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
		startAccountCreation.setVerticalAlignment(3);

		notLoggedInLayout.addChild(header);
		notLoggedInLayout.addChild(description);
		SpacerControl sc = new SpacerControl();
		sc.setVisibility(false);
		notLoggedInLayout.addChild(sc);
		sc.setVisibility(true);
		notLoggedInLayout.addChild(sc);
		notLoggedInLayout.addChild(startAccountCreation);
		sc = new SpacerControl();
		notLoggedInLayout.addChild(sc);
		
		Command[] commands = id2cmd(new int[] { CID_BACK });
		// The extra command is added only when the center soft key label is shown and
		// PhoneConstants.BBMenuStyle is off.
		if( !SkinMenuBar.isCSKLabelHidden() && !PhoneConstants.BBMenuStyle )
			commands = addCmdToArr(commands, id2cmd(66188));
		notLoggedInLayout.setCommands(commands);
		
		return notLoggedInLayout;
	}

	internal virtual void doCommandFailed(int errorCode, String yid)
	{
		// The header is refreshed first, so it matches the status the manager keeps after the
		// failure. Codes 7 and 40 give the same text, and unknown codes fill Str.t[480] with the
		// number.
		updateStatusDropdownHeader();
		
		String msg = "";
		switch (errorCode)
		{
			case 2:
				msg = Str.t[457];
				break;
			case 3:
				msg = yid + " does not exist.";
				break;
			case 5:
				msg = Util.buildString(Str.t[481], new object[] { yid });
				break;
			case 7:
				msg = yid + " did not accept your photo transfer.";
				break;
			case 10:
				msg = yid + " is already a friend.";
				break;
            case 33:
				msg = yid + " is on your Ignore List and cannot be added.";
				break;
            case 40:
				msg = yid + " did not accept your photo transfer.";
				break;
			default:
				msg = Util.buildString(Str.t[480], new object[] { javaNet.lang.String.valueOf(errorCode) });
				break;
		}
		
		DialogBox.Show((ILayoutListener)this, msg, 64);
	}

	public virtual void doClearMessageHistory(int errorCode, String yid)
	{
		// A null yid means the whole history; otherwise the contact's display name fills the text.
		// On success for everyone Str.t[459] is shown without filling.
		String msg = "";
		if (errorCode != 0)
		{
			if (yid != null)
			{
				msg = Util.buildString(Str.t[460], new object[] { ContactManager.getInstance().getContactDisplayName(UID.fromYID(yid), true) });
			} else {
				msg = Str.t[461];
			}
		} else {
			if (yid != null)
			{
				msg = Util.buildString(Str.t[459], new object[] { ContactManager.getInstance().getContactDisplayName(UID.fromYID(yid), true) });
			} else {
				msg = Str.t[459];
			}
		}
		DialogBox.Show((ILayoutListener)this, msg, 64);
	}

	public virtual void doLoggedOutFromServer(int typeOfAction, int errorCode)
	{
		// Open status selection is closed before the dialog. Codes 1-8 map to Str.t[446]..[453],
		// others append the code to Str.t[454]; action 2856 adds Str.t[455] and uses dialog flags
		// 140.
		closeStatusSelection();
		
		updateStatusDropdownHeader();

		String message = null;
		int response = 1;
		switch (errorCode)
		{
			case 1:
				message = Str.t[446];
				break;
			case 2:
				message = Str.t[447];
				break;
			case 3:
				message = Str.t[448];
				break;
			case 4:
				message = Str.t[449];
				break;
			case 5:
				message = Str.t[450];
				break;
			case 6:
				message = Str.t[451];
				break;
			case 7:
				message = Str.t[452];
				break;
			case 8:
				message = Str.t[453];
				break;
			default:
				message = Str.t[454] + " " + errorCode;
				break;
		}
		
		switch (typeOfAction)
		{
			case 2856:
				response = 140;
				message = message + " " + Str.t[455];
				break;
			case 2857:
				response = 1;
				break;
		}
		
		Component dialog = DialogBox.Wait((ILayoutListener)this, message, response);
		dialog.setActionId(ACTION_LOGOUT_DIALOG);
		// initRtc stays blocked until componentAction handles this dialog, where Yes signs in
		// again.
		waitingForUserResponse = true;
		removeLoggingInDialog();
	}
	
	private void doAutologinMessage()
	{
		// Popup tagged ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN; commandAction reads its checkbox and
		// the chosen command to save the settings.
		Layout popup = PanelController.createPopup(this);
		popup.setCommands(id2cmd(new int[] { 25, 262164 } ));
		popup.addText("Do you want to sign in to Messenger automatically every time you start Yahoo! Go?");
		popup.addChild(new SpacerControl().setHeight(Fonts.getHeight(0)));
		popup.addChild(new SpacerControl(1));
		ButtonControl check = new ButtonControl("Do not ask me this again", 2);
		check.setActionId(ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN);
		check.setCheck(false);
		popup.addChild(check);
		
		popup.setActionId(ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN);
		m_popupHandle = RallaLin.s_rallalin.pushComponent(popup, 1);
		m_popupReference = new RallaLinWeakReference(popup);
	}
	
	private Layout createLayoutFTU()
	{
		// Each {I:0} in the text draws the same triangle image.
		String text1 = "oneConnect is an address book that will:\n\n ";
		String text2 = "{I:0} Backup your mobile phone address book to your Yahoo! Address Book\n\n{I:0} Let you stay connected via IM, SMS, email & more\n";
		String lastword = "Click 'Next' to get started";
		ImageHolder soft = IconManager.getImageHolder("yicon://symbols/right_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
		FTIControl FTItext = new FTIControl("{M}" + text1 + "{m}" + text2 + "{M}" + lastword + "{m}", new object[] { soft }, -1, -1, 768);
		Layout aboutInstallation = new Layout();
		aboutInstallation.addChild(FTItext);
		aboutInstallation.setCommandListener(this);
		aboutInstallation.setCommands(id2cmd(new int[] { 66237, CID_BACK }));
		aboutInstallation.enableCSKCommandMode(true);
		return aboutInstallation;
	}

	public override Component getStateContent(object[] usi, object data)
	{
		// Settings screens are built regardless of sign-in. Other states need a signed-in session
		// and a synced address book; when not in sync, the previous currentLayout is returned
		// unchanged.
		if (m_currentState == 251) {
			return currentLayout = createLayoutSettings();
		}
		if (m_currentState == STATE_CHANGE_SETTINGS) {
			return currentLayout = getChangeSettingsLayout();
		}
		if (RallaLin.loggedIn())
		{
			if (YahooABSync.getInstance().messengerInSync)
			{
				switch (m_currentState) {
					case 0:
					{
						currentLayout = createConversationlistLayout();
						// A bookmark saved by ACTION_OPEN_CHAT is applied once, then cleared.
						if (m_bookmark != null)
						{
							currentLayout.setBookmark(m_bookmark);
							m_bookmark = null;
						}
						// The list and chat screens persist their USI, data and bubble each time
						// they are built.
						persistState(null);
						break;
					}
					case STATE_INSIDE_CONVERSATION:
					{
						Layout l = createInsideChatLayout();
						if (l != null)
						{
							currentLayout = l;
							persistState(null);
						}
						break;
					}
					case STATE_ADD_BUDDY:
					{
						// STATE_ADD_BUDDY shows an empty layout; its work is done in
						// enteringState.
						currentLayout = new Layout();
						break;
					}
					case STATE_UPLOADING_IMAGE:
					{
						currentLayout = createUploadingImageLayout();
						break;
					}
					case STATE_FULLSCREEN_PICTURE:
					{
						currentLayout = createFullScreenImageLayout();
						break;
					}
				}
			}
		}
		else
		{
			currentLayout = createNotLoggedInItem();
			currentLayout.setCommandListener(this);
			currentLayout.setLayoutListener(this);
		}
		
		return currentLayout;
	}

	private static object[] getInsideConversationStatedata()
	{
		// Returns {uid, yid}; state data may be a UID or a yid string, and any other type yields
		// {null, null}, which callers treat as an invalid conversation.
		object data = PanelController.smGetStateData();
		UID uid = null;
		String yidStr = null;
		if (data is UID)
		{
			uid = (UID)data;
			yidStr = uid.getYID();
			if (yidStr == null) // Are we missing YID
			{
				// A UID known only by address book id is matched to a yid and then rebuilt from
				// it.
				String abId = uid.getABID();
                if (abId != null)
                {
                    yidStr = MessengerManager.lookupYidMatchForAbId(abId);
                    if (yidStr != null)
                    {
                        uid = UID.fromYID(yidStr);
                    }
			    }
			}
		}
		else if (data is String)
		{
			yidStr = (String)data;
			uid = UID.fromYID(yidStr);
		}
		
		return new object[] { uid, yidStr};
	}

	private void uploadPhoto()
	{
		// Pushes state 3 of the rallalin-flickr widget with its default data; enteringState starts
		// the upload when that widget returns an object[].
		PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 3, 1), 0, FlickrPanel.getDefaultStateData());
	}

	/// <summary>
	/// Handle state changed callbacks.
	/// </summary>
	public override void enteringState(object[] currentUsi, object data, object[] previousUsi, int returnValue, object returnData, int stateAction, int flags, bool visible)
	{
		// Transient states do their work and leave, notification mode toggles delayed
		// notifications, and returns from other widgets start chats or uploads; the final switch
		// opens the dialogs and text boxes that belong to the entered state.
		String prevPanelId = smGetUSIPanelId(previousUsi);
		int prevStateId = smGetUSIStateId(previousUsi);
		int stateId = smGetUSIStateId(currentUsi);
		int mode = smGetUSIModeId(currentUsi);
		if (!YahooABSync.getInstance().messengerInSync)
		{
			// Out of sync, coming from the carousel first shows the sync progress state of another
			// widget.
			if (Util.isEqual(prevPanelId, "rallalin-carousel"))
			{
				PanelController.smPushState(PanelController.smCreateUSI("rallalin-oneconnect", 19 /* STATE_SYNC_PROGRESS*/, 0), -1, null);
			}
		}
			
		if (stateId == STATE_TRANSIENT_AB)
		{
			// On stateAction 0 or 2, and only when in sync, the transient state is replaced by the
			// profile state of another widget.
			if ((stateAction == 0 || stateAction == 2) && YahooABSync.getInstance().messengerInSync)
			{
				PanelController.smReplaceState(PanelController.smCreateUSI("rallalin-oneconnect", 2 /* STATE_EDIT_PROFILE */, 1), 0, null);
				RallaLin.s_rallalin.redrawModifiedContent();

				initRtc();
			}
		}
		else if (stateId == STATE_TRANSIENT_REPORT_ABUSE)
		{
			// Action 0 pushes the report screen with the UID; on return (1) a TRUE result blocks
			// the contact after the connection check.
			if (stateAction == 0)
			{
				PanelController.smPushState(PanelController.smCreateUSI("rallalin-oneconnect", 20, 0), -1, data);
			}
			else if (stateAction == 1)
			{
				PanelController.smPopState();
				if (returnData == Boolean.TRUE && initRtc())
				{
					UID uid = (UID)PanelController.smGetStateData();
					blockBuddy(uid);
				}
			}
		}	
		else if (stateId == STATE_TRANSIENT_LOGIN_RTC)
		{
			if (stateAction == 0) {
				setMessengerStatus(MessengerManager.getLastOnlineStatus());
			}
			PanelController.smPopState();
		}
		else if (stateId == STATE_TRANSIENT_LOGOUT_RTC) {
			if (stateAction == 0)
			{
				logoutFromRtc();
			}
			PanelController.smPopState();
		}
		// Entering a mode-1 state blocks delayed notifications; returning from one lifts the
		// block.
		if (mode == 1 && stateAction == 0)
		{
			RallaLin.s_navContent.blockDelayedGlobalNotification(true);
		} 
		else if (PanelController.smGetUSIModeId(previousUsi) == 1 && stateAction == 1)
		{
			RallaLin.s_navContent.blockDelayedGlobalNotification(false);
		}
		if (stateId == STATE_ADD_BUDDY)
		{
			UID uid = getAddBuddyStateData();
			String yid = uid.getYID();
			if (yid == null)
			{
				pushStateInvalidYid();
				return;
			}
			// The pending request notification is keyed "req:" plus yid, as built in
			// showGlobalNotification.
			NavContentArea.consumeGlobalNotifications("req:" + yid);
			
			// Accept path: authorize, add to the list only if not already a buddy, then pop with
			// result 0. MODE_DENY instead asks whether to block or deny.
			if (mode != MODE_DENY)
			{
				bool buddy = isBuddy(uid);
				manager.sendAcceptBuddylistAuthorization(Ticket.getTicket(TICKET_ACCEPT_AUTHORIZATION), yid, false);
				if (!buddy)
				{
					manager.sendAddToBuddyList(Ticket.getTicket(TICKET_ADD_TO_BUDDYLIST), yid);
				}
				PanelController.smPopState(null, 0);
				return;
			}
			Command[] cmd2 = id2cmd(new int[] { 660, 21 | (PhoneConstants.DialogButtonsToTI ? 0 : COK) });
			DialogBox dialog = (DialogBox)DialogBox.Show((ILayoutListener)this, Util.buildString(Str.t[470], new object[] { yid }), cmd2, true);
			dialog.setActionId(ACTION_BLOCK_DENY_BUDDY);
			dialog.setCommandListener(this);
			return;
		}
		if (stateId == STATE_TRANSIENT_NOTIFICATION)
		{
			UID uid = null;
			
			// Replaces itself with the newest active conversation (slot 0), or with the list in
			// mode 1 when there is none.
			object[] usi = PanelController.smCreateUSI(WIDGET_ID, 0, 1);
			object[] data2 = manager.getActiveConversations();
			if (data2 != null && data2.Length != 0)
			{
				object[] entry = (object[])data2[0];
				if (entry != null)
				{
					String yid = (String)entry[0];
					uid = UID.fromYID(yid);
					usi = createInsideConversationUSI(1);
				}
			}
			PanelController.smReplaceState(usi, -1, uid);
			return;
		}
		if (stateId == STATE_INSIDE_CONVERSATION)
		{
			object[] data3 = getInsideConversationStatedata();
			String yid = (String)data3[1];
			if (yid == null)
			{
				pushStateInvalidYid();
				return;
			}
			// Opening a chat removes that partner's pending notifications.
			NavContentArea.consumeGlobalNotifications(yid);
		}
		if (Util.isEqual(prevPanelId, "rallalin-frontpage"))
		{
			if (stateId == STATE_INSIDE_CONVERSATION)
			{
				String yid = null;
				if (returnData is String)
				{
					yid = (String)returnData;
				}
				// Coming from the front page into a chat already on the stack, the stack is reset
				// to just this chat, passing any returned yid.
				int idx = PanelController.smStackContains(currentUsi, 1);
				if (idx > -1)
				{
					PanelController.smPopState(null, 0);
					PanelController.smResetState(new object[][] { currentUsi }, 0, yid);
					PanelController._printStack("Clearing stack history");
				}
			}
		}
		else if (Util.isEqual(prevPanelId, "rallalin-flickr"))
		{
			// An object[] returned by the photo widget starts an upload to the current partner
			// with state data {recipient, image array, null request status}; the null status makes
			// createUploadingImageLayout send the request.
			if (returnData != null && returnData is object[])
			{
				object[] imageData = (object[])returnData;
				object[] data2 = new object[5];
				UID uid = (UID)getInsideConversationStatedata()[0];
				data2[1] = imageData;
				data2[0] = uid;
				data2[2] = null; // request status
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, STATE_UPLOADING_IMAGE, 0), 0/*send*/, data2, 257);
			}
		}
		switch (stateId)
		{
			case STATE_WRITE_MESSAGE:
			{
				// The text box opens only when coming from the chat; if the connection check fails
				// the write state is popped again.
				if (prevStateId == STATE_INSIDE_CONVERSATION)
				{
					if (initRtc())
					{
						String prefilled = null;
						TextBox t = new TextBox(Str.t[1418], "", STATEFLAG_HIDE_MENU_GLOBAL, TextField.ANY);
						String[] yidMessages = getWriteMessageStateData();
						prefilled = yidMessages[1];
						if (!Util.isEmpty(prefilled))
						{
							t.insert(prefilled, 0);
						}
						t.setCommandListener(this);
						t.addCommand(id2cmd(13));
						t.addCommand(id2cmd(65552));
						RallaLin.s_display.setCurrent(t);
					}
					else
					{
						PanelController.smPopState();
					}
				}
				break;
			}
			case STATE_DISPLAY_CLEAR_HISTORY_ERROR:
			{
				PanelController.smPopState(null, 0);
				if (!(data is object[]))
				{
					break;
				}
				object[] result = (object[])data;
				int errorCode = ((Integer)result[0]).intValue();
				String yid = (String)result[1];
				doClearMessageHistory(errorCode, yid);
				break;
			}
            case STATE_DISPLAY_AUTOLOGIN_MESSAGE:
			{
				PanelController.smPopState(null, 0);
				doAutologinMessage();
                break;
            }
            case STATE_PHOTO_TRANSFER_CANCELED:
			{			
				PanelController.smPopState(null, 0);
                break;
            }
            case STATE_PHOTO_INVITE_RESPONSE:
			{			
				PanelController.smPopState(null, 0);
				// Permission 0 starts the upload with a fresh five-slot progress array and the
				// image text from slot 3; any other answer records -1 and the canceller's name,
				// preferring the recipient's display name.
				if (data is object[])
				{
					object[] inviteResponse = (object[])data;
                
					Integer permission = (Integer)inviteResponse[2];	
					if (permission != null && permission.intValue() == 0)
					{
						setStateData_UploadImage_RequestStatus(new Integer(10), "Uploading ...");

						int[] statusArray = new int[5];
						setStateData_UploadImage_Statusarray(statusArray);
						object[] arr = (object[])getStateData_UploadImage_ImageArray();
						if (arr != null)
						{
							String image_text = (String)arr[3];
						
							manager.uploadPhoto(Ticket.getTicket(TICKET_UPLOAD_PHOTO_TO_DGW), image_text, statusArray);
						}
					}
					else
					{
						UID recipient = (UID)getStateData_UploadImage_Recipient();
					
						String name = (String)inviteResponse[0];
					
						if (recipient != null)
						{
							name = ContactManager.getInstance().getContactDisplayName(recipient, false);
						}
					
						setStateData_UploadImage_RequestStatus(new Integer(-1), name + " cancelled your picture transfer.");
					}
				}
				RallaLin.s_rallalin.updateContent();
				break;
            }
            case STATE_PHOTO_INVITE_REQUEST:
            {
				PanelController.smPopState(null, 0);
				object[] inviteRequest = (object[])data;
                
				UID uid = (UID)inviteRequest[0];
                String yidStr = uid.getYID();
                if (yidStr == null)
                {
                    pushStateInvalidYid();
                    return;
                }
				Ticket ticket = Ticket.getUserTicket(TICKET_RESPOND_IMAGE_REQUEST);
				// Accepts unless entered in MODE_DENY; inviteRequest[1] is the message carried
				// from the notification.
				manager.sendResponseToConversationImageRequest(ticket, (String)inviteRequest[1], yidStr, !(mode == MODE_DENY));
                break;
            }
		}
    }
    
	public override void notifyDestroyed()
	{
		// Undoes the constructor's registrations and drops the cached layout.
		RallaLin.deregisterMidletEventListener(this);
		manager.setTicketListener(null);
		currentLayout = null;
	}

	public static void pushInsideConversationState(int modeId, UID uid)
	{
		// A null UID pushes nothing.
		if (uid != null)
		{
			PanelController.smPushState(createInsideConversationUSI(modeId), -1, uid);      
		}
	}
	
    private static object[] createInsideConversationUSI(int modeId)
    {
		return PanelController.smCreateUSI(WIDGET_ID, STATE_INSIDE_CONVERSATION, modeId);
    }

    /// <returns>
    /// Returns [0] the uid as a string to send the message to if SUCCESSFUL, else null.
    /// Returns [1] the message to send.
    /// </returns>
    private static String[] getWriteMessageStateData()
    {
        // Falls back to {null, null} when the state data is not a string array.
        String[] writeMessageData = new String[2];
        object stateData = PanelController.smGetStateData();
		if (stateData is String[])
		{
            writeMessageData = (String[])stateData;
        }
        return writeMessageData;
    }

	private static UID getAddBuddyStateData()
    {
		UID uid = null;
		object stateData = PanelController.smGetStateData();
		if (stateData is UID)
		{
			uid = (UID)stateData;
		}
		return uid;
	}
	
	public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
	{
	}

	public override bool restoreState(object[] usi, object data, bool noUpdate)
	{
		// Restores a persisted USI: the list directly, a chat or the transient address book state
		// on top of a list so back returns to it; any other state is not restored.
		if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 0, 0))) {
			PanelController.smPushState(usi, -1);
			return true;
		}
		else if ( PanelController.smGetUSIStateId(usi) == STATE_INSIDE_CONVERSATION ) {
			PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
			PanelController.smPushState(usi, -1, data);
			return true;
		} else if ( PanelController.smGetUSIStateId(usi) == STATE_TRANSIENT_AB ) {
			PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
			PanelController.smPushState(usi, -1, data);
			return true;
		}
		return false;
	}
	
	private void persistState(object[] usi) {
        if (usi == null) {
            usi = PanelController.smGetUSI();
        }
        // Stores the given or current USI with its state data and the summary built by getBubble.
        WidgetManager.getInstance().setPersistentState(WIDGET_ID, usi, PanelController.smGetStateData(), getBubble());
	}

	public override void updatePersistedStateAfterImageLoad() {
		// The chat bubble carries the partner's avatar, so it is saved again once images have
		// loaded.
		if (m_currentState == STATE_INSIDE_CONVERSATION) {
			persistState(null);
		}
	}
	
	private object[] getBubble()
	{
		// Returns an eight-slot array where slot 1 is an icon id, 2 avatar bytes, 3 title and 7
		// body.
		String title;
		String body = "";
		Integer icon;

		if (m_currentState == STATE_INSIDE_CONVERSATION)
		{
			object[] stateData = getInsideConversationStatedata();
			UID uid = (UID)stateData[0];
			String yidStr = (String)stateData[1];
			if (yidStr == null)
			{
				pushStateInvalidYid();
				return null;
			}
			
			StringBuffer buf = new StringBuffer();
			buf.append(Str.t[1112]).append(" ");
			buf.append(ContactManager.getInstance().getContactDisplayName(uid, false));
			// Titles are capped at 100 characters: 101 or more keep 97 and gain "...".
			if (buf.Length > 100) {
				buf.setLength(97);
				buf.append("...");
			}
			title = buf.ToString();

			Vector msgs = manager.getConversationMessages(yidStr);

			if (msgs != null && msgs.size() > 0)
			{
				object[] latestMsg = (object[])msgs.firstElement();
				Date d = (Date)latestMsg[3];
				body = Str.t[1109] + " " + Util.formatDate(d, true);
			}
			
			byte[] iconData = IconManager.checkForCachedImageData(
				new AbstractManager.ImageItem1(Util.buildString("avatar://yid/%1", new object[] { yidStr })),
				true, uid.findEntry(), ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, true);
			// If the avatar is not cached yet a fetch is queued and the bubble goes without it
			// until updatePersistedStateAfterImageLoad saves again.
			if (iconData == null) {
				// Enqueue a fetch; take it next time
				IconManager.getAvatar(uid); 
				IconManager.requestQueuedIcons(false);
			}
			
			return new object[] { null, null, iconData, title, null, null, null, body };
		}
		else if (m_currentState == STATE_TRANSIENT_AB)
		{
			object[] matches = AddressbookStorage.getInstance().findMatchingEntries((String)null, 4, false);
			int unconfirmed = 0;
			if (matches != null)
			{
				unconfirmed = matches.Length;
			}
			title = Str.t[1113];
			body = Util.buildString(Str.t[1110], new object[] { new Integer(unconfirmed) });
			icon = new Integer(0);
		}
		else if (MessengerManager.isSignedInToRtc())
		{
			icon = new Integer(0);
			
			StringBuffer t = new StringBuffer();
			// Names of active conversations up to the first null slot, joined with ", "; the title
			// uses Str.t[1093] for two or more and Str.t[1092] for one.
			object[] active = manager.getActiveConversations();
			int aLen = active == null ? 0 : active.Length;
			int size = 0;
			
			String[] conversationUsers = new String[aLen];
			for(int i=0; i<aLen; i++) {
				object[] data = (object[])active[i];
				
				if(data == null) {
					break;
				}
				
				String senderYid = (String)data[0];
				UID uid = UID.fromYID(senderYid);
				String name = ContactManager.getInstance().getContactDisplayName(uid, true);
				conversationUsers[size++] = name;
			}
			
			if(size > 0) {
				t.append(Util.buildString(
					Str.t[size > 1 ? 1093 : 1092], new object[] { new Integer(size) }))
					.append(" ");
				StringBuffer users = new StringBuffer();
				
				for(int i=0; i<conversationUsers.Length; i++) {
					object u = conversationUsers[i];
					if(u == null) break;
					if(i > 0)
						users.append(", ");
					users.append(u);
				}
				
				body = users.ToString();
			} else {
				t.append(Str.t[1108]);
			}
			
			title = t.ToString();
		}
		else
		{
			icon = new Integer(10);
			title = Str.t[1111];
		}

		return new object[] { null, icon, null, title, null, null, null, body };
	}

	private static bool isBuddy(UID uid)
    {
		// Buddy means bit 0x20 of byte 0 in field 45 of the contact's address book entry; a null
		// UID or missing entry gives false.
		if (uid == null)
		{
			return false;
		}
		bool buddyPresent = false;
        object entry = uid.findEntry();
        if (entry != null)
        {
            object presence = AddressbookStorage.getInstance().getEntryField(uid.findEntry(), 45);
            if ((presence != null) && (presence != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT))
            {
                byte[] value = (byte[])presence;
                buddyPresent = ((value[0] & 32) != 0);
            }
        }
		return buddyPresent;
    }

	private void pushStateInvalidYid()
	{
		// Used wherever a conversation lacks a yid: the whole stack is reset to the list and an
		// error dialog shown.
		PanelController.smResetState(smCreateUSI(WIDGET_ID, 0, 0), -1);
		DialogBox.Error(this, Str.t[1135], id2cmd(new int[] { 21 }));
	}

	private Layout createLayoutSettings() {

		// Overview rows show on or off per setting; settings[2] is on at 1, while sound (0) and
		// vibrate (1) are on at 0. Each row opens STATE_CHANGE_SETTINGS through componentAction.
		Layout layout = new Layout();
		layout.setLayoutListener(this);
		layout.setCommandListener(this);
		
        layout.setCommands(id2cmd(new int[]{CID_BACK}));
		
		StringBuffer sb = new StringBuffer((javaNet.lang.String)"{S:1}");
		sb.append(Str.t[1130]);
		sb.append("{S0}");
		FTIControl header = new FTIControl(sb.ToString(), null, 1, SkinManager.inst().getSkinColor(
				ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top), 768);
		header.setHorizontalAlignment(3);
		layout.addChild(header);
		FTIControl heading = new FTIControl(Str.t[1438], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
		layout.addChild(heading); 

		int[] settings = MessengerManager.getMessengerSettings();
		
		//Automatic Sign in
		layout.addHeadingText("Automatic sign in");
		FTIControl autologin_row = new FTIControl(settings[2] == 1 ? Str.t[694] : Str.t[693], null, 0, -1, 1);
		autologin_row.setActionId(ACTION_VIEW_SETTINGS_AUTO_SIGN_IN);
		layout.addChild(autologin_row);	
		layout.addChild(new SpacerControl(1));
		
		layout.addChild(new SpacerControl().setHeight(Fonts.getHeight(0)));

		//Alert Sound
		layout.addHeadingText("Alert sound");
		FTIControl alert_row = new FTIControl(settings[0] == 0 ? Str.t[694] : Str.t[693], null, 0, -1, 1);
		alert_row.setActionId(ACTION_VIEW_SETTINGS_ALERT);
		layout.addChild(alert_row);	
		layout.addChild(new SpacerControl(1));
		
		layout.addChild(new SpacerControl().setHeight(Fonts.getHeight(0)));

		//Alert Vibrate
		layout.addHeadingText("Alert vibrate");
		FTIControl vibrate_row = new FTIControl(settings[1] == 0 ? Str.t[694] : Str.t[693], null, 0, -1, 1);
		vibrate_row.setActionId(ACTION_VIEW_SETTINGS_VIBRATE);
		layout.addChild(vibrate_row);	
		layout.addChild(new SpacerControl(1));
		
		CarouselPanel.gsAppendSettingsItems(layout, WIDGET_ID);

		return layout;
	}

    private Layout createFullScreenImageLayout()
    {
		// State data is {url, signature, name}; without it null is returned. The command and
		// status bars are removed and keys routed to this panel until onKeyPressEvent restores
		// them.
		object stateData = PanelController.smGetStateData();
        if (stateData == null)
        {
			return null;
        }
        String url = ((String[])stateData)[0];
        String sig = ((String[])stateData)[1];
        
		Layout fullScreenPicLayout = new Layout();
		fullScreenPicLayout.enableScrolling(false);
		fullScreenPicLayout.setLayoutListener(this);
		fullScreenPicLayout.setCommandListener(this);
		fullScreenPicLayout.setCommands(id2cmd(new int[]{CID_BACK}));
		
		ImageHolder image = IconManager.getImageHolder(url, sig, (String)null, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height, true, true );
        image.setImageNotReleaseable(false);
        
		SkinManager.inst().setKeyListener(this);
		SkinManager.inst().setCommandBar(null);
		SkinManager.inst().setStatus(null);
		SkinManager.inst().setStatusBarConstraints(0, ResolutionSkinData.Display_Width);
		SkinManager.inst().adjustDimensions(true, true, true, true);
		IconControl ic = new IconControl(image, 1);
		fullScreenPicLayout.addChild(ic);
		return fullScreenPicLayout;
    }

	public virtual void restoreCmdAndStatusBars() 
	{
		SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
		SkinManager.inst().setStatus(RallaLin.getStatusBar());
		SkinManager.inst().setKeyListener(RallaLin.s_navContent);
	}

    private Layout createUploadingImageLayout()
    {
        // Progress screen of an upload, rebuilt on every update from the state-data slots.
        Integer requestStatus = (Integer)getStateData_UploadImage_RequestStatus();
        String statusText = (String)getStateData_UploadImage_StatusText();
        UID recipient = (UID)getStateData_UploadImage_Recipient();
        object[] imgArr = (object[])getStateData_UploadImage_ImageArray();
        object imgInfo = imgArr[2];
        // filesize defaults to 1 so the percentage never divides by zero when the size is missing.
        int filesize = 1;
        if (imgInfo is Long)
        {
			filesize = (int)((Long)imgInfo).longValue();
        }
        
        // On the first build the request status is null, so it becomes 0 with a waiting text and
        // the image request is sent; later builds skip this.
        if (requestStatus == null) {
            String name = ContactManager.getInstance().getContactDisplayName(recipient, false);
            requestStatus = new Integer(0);
            statusText = "Waiting for " + name + " to accept the transfer.";
            setStateData_UploadImage_RequestStatus(requestStatus, statusText);
            String sig = (String) imgArr[1];
            
            Ticket t = Ticket.getUserTicket(TICKET_SEND_IMAGE_REQUEST);
            AbstractManager.startPage(manager);
                manager.sendConversationImageRequest(t, filesize, sig, recipient.getYID());
            AbstractManager.endPage();
        }
        

        Layout l = new Layout();
        l.addHeadingText("Sending");
		l.setCommands(id2cmd(new int[] { 262157 }));
        l.setCommandListener(this);

        int reqStatusInt = requestStatus.intValue();
        if (reqStatusInt < 0)
        {
            l.addBoldText("Request denied");
        }        
        else {
			ButtonControl control = new ButtonControl(statusText, 16);
			l.addChild(control);

            int progress = 0;

            int[] status = (int[])getStateData_UploadImage_Statusarray();
            bool nostatus = false;
            bool hasProgressArray = (status != null);
            if (hasProgressArray)
            {
                // status[1] is the bytes sent. Example: 102400 of 204800 gives progress 50, shown
                // as 10 + 50*0.8 = 50 percent with "100 of 200 kB sent". Without a progress array
                // the bar stays at 10.
                nostatus = (filesize == status[1]);
                progress = (100*status[1])/filesize;
                
                String msg = "%s of %s kB sent";
                int sent = (status[1]>>10);
                int total = (filesize >>10);
                l.addText(Util.buildString(msg, new object[] { new Integer(sent), new Integer(total) }));
            }
            
			int progressPercent = 10 + (int)(progress*0.8);
            control.setProgress(progressPercent);
            control.setCustomStatus(statusText);

            // While bytes remain, a 200 ms one-time timer calls executeTimer to rebuild this
            // screen.
            if (hasProgressArray && !nostatus)
            {
                UITimerThread.registerOneTimeTask(this, 200, new object[1]);
            }
        }
        
        return l;
    }
    
    public override void executeTimer(object[] data)
    {
        // The timer redraws only if this widget's upload state is still current.
        object[] usi = PanelController.smGetUSI();
        if (Util.isEqual(smGetUSIPanelId(usi), WIDGET_ID) && smGetUSIStateId(usi) == STATE_UPLOADING_IMAGE )
        {
            RallaLin.s_rallalin.updateContent();
        }
    }

    private void setStateData_UploadImage_RequestStatus(Integer status, String statusText)
    {
        // Request status values set in this panel: 0 waiting, 10 uploading, 90 notifying, -1
        // denied. Missing state data is reported and replaced with a new five-slot array.
        object[] memo = null;
        object memoData = PanelController.smGetStateData();
        if (memoData != null) 
        {
            memo = (object[]) memoData;        
        }
        else {
            DebugHelper.assertTrue(CCANCEL, false, "setStateData_UploadImage_RequestStatus failure: statedata is null");
            memo = new object[5];
            PanelController.smSetStateData(memo);
        }
        
        memo[SD_UPLOADIMAGE_IDX_REQ] = status; // NULL, INT_NEGATIVE, INT_POSITIVE
        memo[SD_UPLOADIMAGE_IDX_TEXT] = statusText; // msg 
    }
    private object getStateData_UploadImage_Recipient()
    {
        object data = PanelController.smGetStateData();
        if (data != null)
        {
            object[] memo = (object[]) data;
            return memo[SD_UPLOADIMAGE_IDX_RECIPIENT];             
        }
        return null;
    }
    private void setStateData_UploadImage_Statusarray(int[] array)
    {
        // Same fallback as the request status setter when no state data exists.
        object[] memo = null;
        object memoData = PanelController.smGetStateData();
        if (memoData != null) 
        {
            memo = (object[]) memoData;        
        }
        else {
			DebugHelper.assertTrue(CCANCEL, false, "setStateData_UploadImage_Statusarray failure: statedata is null");
            memo = new object[5];
            PanelController.smSetStateData(memo);
        }
        memo[SD_UPLOADIMAGE_IDX_STATUSARRAY] = array; // progress 
    }
    private object getStateData_UploadImage_Statusarray()
    {
        object data = PanelController.smGetStateData();
        if (data != null)
        {
            object[] memo = (object[]) data;
            return memo[SD_UPLOADIMAGE_IDX_STATUSARRAY];             
        }
        return null;
    }
    private object getStateData_UploadImage_ImageArray()
    {
        object data = PanelController.smGetStateData();
        if (data != null)
        {
            object[] memo = (object[]) data;
            return memo[SD_UPLOADIMAGE_IDX_IMGARR];             
        }
        return null;
    }
    private object getStateData_UploadImage_RequestStatus()
    {
        object data = PanelController.smGetStateData();
        if (data != null)
        {
            object[] memo = (object[]) data;
            return memo[SD_UPLOADIMAGE_IDX_REQ];             
        }
        return null;
    }
    private object getStateData_UploadImage_StatusText()
    {
        object data = PanelController.smGetStateData();
        if (data != null)
        {
            object[] memo = (object[]) data;
            return memo[SD_UPLOADIMAGE_IDX_TEXT];             
        }
        return null;
    }
    
    private String[] getStateData_Fullscreen_Picture()
    {
        object memoData = PanelController.smGetStateData();
        if (memoData != null) 
        {
            return (String []) memoData;        
        }
        return null;
    }

    private Layout getChangeSettingsLayout() {
    	// State data is the ACTION_VIEW_SETTINGS_* id, kept as the layout action so commandAction
    	// knows which setting command 26 saves; the on and off buttons get their checks from
    	// current settings.
    	int[] settings = MessengerManager.getMessengerSettings();
    	
        Layout layout = new Layout();
        layout.setLayoutListener(this);
        layout.setCommandListener(this);
        layout.setCommands(id2cmd(new int[]{26, 12}));

        int d = ((Integer)PanelController.smGetStateData()).intValue();
		layout.setActionId(d);
		String settingName = "";
		String settingDescription = "";
		ButtonControl btn_on = new ButtonControl(Str.t[694], 4);
		btn_on.setCommands( id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
		ButtonControl btn_off = new ButtonControl(Str.t[693], 4);
		btn_off.setCommands( id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
		switch (d) {
			case ACTION_VIEW_SETTINGS_AUTO_SIGN_IN: 	{
				bool automatic_sign_in = settings[2] == 1;
				settingName = "Automatic sign in";
				settingDescription = "Set automatic sign in to 'On' to sign in to Messenger automatically when you start Yahoo! Go.";
				btn_on.setActionId(ACTION_SETTINGS_AUTO_SIGN_IN_ON);
				btn_on.setCheck(automatic_sign_in);
				btn_off.setActionId(ACTION_SETTINGS_AUTO_SIGN_IN_OFF);
				btn_off.setCheck(!automatic_sign_in);
				break;
			}
			case ACTION_VIEW_SETTINGS_ALERT: {
				bool sound = settings[0] == 0;
				settingName = "Alert sound";
				settingDescription = "Make a anoying sound every time you receice a message";
				btn_on.setActionId(ACTION_SETTINGS_ALERT_SOUND_ON);
				btn_on.setCheck(sound);
				btn_off.setActionId(ACTION_SETTINGS_ALERT_SOUND_OFF);
				btn_off.setCheck( ! sound);
                break;
			}
			case ACTION_VIEW_SETTINGS_VIBRATE: {
				bool vibrate = settings[1] == 0;
				settingName = "Alert vibrate";
				settingDescription = "Buzz like a bee every time you receive a message";
				btn_on.setActionId(ACTION_SETTINGS_ALERT_VIBRATE_ON);
				btn_on.setCheck(vibrate);
				btn_off.setActionId(ACTION_SETTINGS_ALERT_VIBRATE_OFF);
				btn_off.setCheck( ! vibrate);
				break;
			}
		}
		layout.addHeadingText(settingName);
		layout.addChild(btn_on);
		layout.addChild(btn_off);
		layout.addText(settingDescription);
        return layout;
    }
    
    public override String getWidgetId() {
        return WIDGET_ID;
    }

	/// <summary>
	/// Shared by all instances and the static helpers; reassigned by each constructor.
	/// </summary>
	private static MessengerManager manager = null;
	/// <summary>
	/// Last heading group written by createTimeAgoLable and read by createStackedConversationItem;
	/// LABEL_NOT_SET before the first.
	/// </summary>
	private static int currentTimeLabel;
	/// <summary>
	/// Handle of the open login wait dialog, 0 when none.
	/// </summary>
	private static int currentLoggedInDialogHandle;

	/// <summary>
	/// List position saved when opening a chat, applied once on the next list build.
	/// </summary>
	private object[] m_bookmark;
	/// <summary>
	/// Handle of the open popup, -1 once one is closed; isCustomStatusPopupOpen also requires
	/// m_popupReference.
	/// </summary>
	private int m_popupHandle;
	private RallaLinWeakReference m_popupReference;
	/// <summary>
	/// Presence dropdown kept across list rebuilds; setting it to null forces a new one.
	/// </summary>
	private DropDownControl2 statusDropDown;

	/// <summary>
	/// Last built layout, returned by getStateContent and set to null to force a rebuild.
	/// </summary>
	private Layout currentLayout = null;
	/// <summary>
	/// Set while a login or logout dialog waits; initRtc returns false meanwhile.
	/// </summary>
	private bool waitingForUserResponse = false;
	
	/// <summary>
	/// Rows of URL and signature, indexed by element 2 of each emoticon entry in
	/// makeNewImageHolderArray.
	/// </summary>
	private static String[][] emoticonUrlSig = new String[][] {
		new String[]{"http://emoticons.example/01_happy_19x19.png", "zJkEPQX3VePTE5355Rb8YQ--"},
		new String[]{"http://emoticons.example/02_sad_19x19.png", "taCbvcPsF4VPcEWmcm_f2w--"},
		new String[]{"http://emoticons.example/03_wink_19x19.png", "j0grXgc4PledGAIwMQQ.3w--"},
		new String[]{"http://emoticons.example/04_big_grin_19x19.png", "8WqV.30RwmIsoHPi3YoyBQ--"},
		new String[]{"http://emoticons.example/10_tongue_19x19.png", "c4l8RPq2pkgE7D2gGHNCgQ--"},
		new String[]{"http://emoticons.example/11_kiss_19x19.png", "xgYB5pOfcygEpP3uDjXH0Q--"},
		new String[]{"http://emoticons.example/08_heart_love_19x19.png", "qM5si3Z.BuQM0MUGg.x9lQ--"},
		new String[]{"http://emoticons.example/20_crying_19x19.png", "Dxc1HLwJhY4fpdIdtyBetA--"},
		new String[]{"http://emoticons.example/21_laughing_19x19.png", "Bj9Ddljz2Rxn0tcqifI7uw--"},
		new String[]{"http://emoticons.example/16_cool_19x19.png", "tg.wltla7aq2WSMZaP78og--"},
		new String[]{"http://emoticons.example/30_loser_19x19.png", "2d8uCQnhvyrlBh2GAH6UQg--"},
		new String[]{"http://emoticons.example/13_shock_surprise_19x19.png", "mj6E70toywDQdsL3ytAKUQ--"}
	};
	
	/// <summary>
	/// Weak reference behind getInstance.
	/// </summary>
	private static RallaLinWeakReference weakInstance = null;

	/// <summary>
	/// State ids are combined with WIDGET_ID by smCreateUSI; they must differ from each other, from
	/// 0 (the list) and from 251 (settings).
	/// </summary>
	private const int STATE_INSIDE_CONVERSATION = 10;
	public const int STATE_WRITE_MESSAGE = 12;
	public const int STATE_DISPLAY_CLEAR_HISTORY_ERROR = 16;
	
	public const int STATE_ADD_BUDDY = 17;
	public const int STATE_TRANSIENT_AB = 18;
	public const int STATE_TRANSIENT_LOGIN_RTC = 19;
	public const int STATE_TRANSIENT_LOGOUT_RTC = 20;
	public const int STATE_CHANGE_SETTINGS = 21;
	public const int STATE_DISPLAY_AUTOLOGIN_MESSAGE = 22;
    public const int STATE_UPLOADING_IMAGE = 23;
    public const int STATE_PHOTO_TRANSFER_CANCELED = 24;
    public const int STATE_PHOTO_INVITE_RESPONSE = 25;
    public const int STATE_PHOTO_INVITE_REQUEST = 26;
	public const int STATE_FULLSCREEN_PICTURE = 27;
	public const int STATE_TRANSIENT_NOTIFICATION = 28;
	public const int STATE_TRANSIENT_REPORT_ABUSE = 29;

	public const int MODE_NOTIFICATION = 1;

	/// <summary>
	/// Mode set by notification buttons to deny a buddy request or a photo transfer.
	/// </summary>
	public const int MODE_DENY = 2;

	public static readonly Command CMD_BACK = id2cmd(CID_BACK);
	
	/// <summary>
	/// Action ids on items, dialogs and popups; componentAction and commandAction switch on them.
	/// </summary>
	private const int ACTION_OPEN_CHAT = 0;
	private const int ACTION_LOGIN_TO_RTC = 1;
	private const int ACTION_SEE_SERVER_HISTORY = 2;
	private const int ACTION_NEW_CONVERSATION = 3;
	private const int ACTION_OPEN_ME = 5;
	private const int ACTION_SIGNUP = 6;
	private const int ACTION_LOGOUT_DIALOG = 8;
	private const int ACTION_AUTHORIZE_BUDDY = 9;
	private const int ACTION_BLOCK_DENY_BUDDY = 10;
	private const int ACTION_WRITE_MESSAGE = 11;
	private const int ACTION_SET_PRESENCE = 12;
	private const int ACTION_CUSTOM_STATUS = 13;
	private const int ACTION_BLOCK_BUDDY_PRE_GATE = 14;
	private const int ACTION_ADD_BUDDY = 15;
	private const int ACTION_SEE_SAFETY_TIPS = 16;
	private const int ACTION_CLEAR_HISTORY = 17;
	private const int ACTION_BLOCK_BUDDY = 18;
	private const int ACTION_VIEW_SETTINGS_AUTO_SIGN_IN = 19;
	private const int ACTION_VIEW_SETTINGS_ALERT = 20;
	private const int ACTION_VIEW_SETTINGS_VIBRATE = 21;
	private const int ACTION_VIEW_BLOCK_LIST = 22;
	private const int ACTION_SETTINGS_AUTO_SIGN_IN_ON = 23;
	private const int ACTION_SETTINGS_AUTO_SIGN_IN_OFF = 24;
	private const int ACTION_SETTINGS_ALERT_SOUND_ON = 25;
	private const int ACTION_SETTINGS_ALERT_SOUND_OFF = 26;
	private const int ACTION_SETTINGS_ALERT_VIBRATE_ON = 27;
	private const int ACTION_SETTINGS_ALERT_VIBRATE_OFF = 28;
	private const int ACTION_SETTINGS_DO_NOT_ASK_AUTOLOGIN = 29;
	private const int ACTION_OPEN_PICTURE = 30;
	
	
	// --------- 
	public const int SD_UPLOADIMAGE_IDX_RECIPIENT = 0;
	/// <summary>
	/// Slots of the upload state-data array: 0 recipient UID, 1 image array, 2 request status, 3
	/// status text, 4 progress array.
	/// </summary>
	public const int SD_UPLOADIMAGE_IDX_IMGARR = 1;
	public const int SD_UPLOADIMAGE_IDX_REQ = 2;
	public const int SD_UPLOADIMAGE_IDX_TEXT = 3;
	public const int SD_UPLOADIMAGE_IDX_STATUSARRAY = 4;
	public const int SD_UPLOADIMAGE_SIZE = 5;
	public const int SD_FULLSCREEN_PICTURE_IDX_URL = 0;
	public const int SD_FULLSCREEN_PICTURE_IDX_SIG = 1;
	public const int SD_FULLSCREEN_PICTURE_IDX_NAME = 2;
	public const int SD_FULLSCREEN_PICTURE_SIZE = 3;

	
	// --------
	private const int LABEL_NOT_SET = -1;
	/// <summary>
	/// Heading groups for the conversation list, numbered from newest to oldest.
	/// </summary>
	private const int WIHTIN_THE_HOUR = 1;
	private const int EARLIER_TODAY = 2;
	private const int YESTERDAY = 3;
	private const int DAY_BEFORE_YESTERDAY = 4;

	/// <summary>
	/// Chat row backgrounds: light for own messages, dark for others.
	/// </summary>
	public const int DARK_BG_COLOR = 11525375;
	public const int LIGHT_BG_COLOR = 13692159;
}
}
