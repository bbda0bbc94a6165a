using com.yahoo.go.app.protocol;
using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using Command = javax.microedition.lcdui.Command;
using String = System.String;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The address book, widget "rallalin-oneconnect" (WidgetManager.WID_ADDRESSBOOK), as its
	/// callers use it:
	/// - STATE_WIDGET_CENTER, opened by the call key and the portal's address-book links
	///   (PanelController.actionOpenAddressBook): the phone's copy of the address book
	///   (AddressbookStorage) in a VirtualListComponent, all contacts or those online;
	/// - STATE_MESSENGER_CONTACTS, the same list for the messenger's "new conversation", the
	///   contacts online first;
	/// - STATE_SYNC_PROGRESS, pushed by MessengerPanel while the address book was never synced for
	///   the messenger: it runs that sync (YahooABSync) and returns to the messenger when done.
	/// </summary>
	public class AddressBookPanel : PanelController, PimSyncListener, IThreadRunnable
	{
		public const int STATE_MESSENGER_CONTACTS = 2;
		public const int STATE_SYNC_PROGRESS = 19;

		private static readonly int[][] MODES = new int[][] { VirtualListComponent.MODE_ALL, VirtualListComponent.MODE_STATUS };
		// online as MODE_STATUS, drawn as the messenger's rows (presence icon and status text)
		private static readonly int[][] MESSENGER_MODES = new int[][] { new int[] { 884, AddressbookStorage.FILTER_STATUS, VirtualListRendererComponent.MODE_LIST_MESSENGER_STATUS }, VirtualListComponent.MODE_ALL };
		private int m_detailHandle = -1;
		private VirtualListComponent m_list;

		public override Component getStateContent(System.Object[] currentUsi, System.Object data)
		{
			if (m_currentState == STATE_SYNC_PROGRESS)
			{
				return currentLoadingScreen = createAnimLoadingScreen(TYPE_SEARCH_GENERAL, new String[] { Str.t[Str.PIM_FETCH_RECENT_UPDATES] }, false, this, this);
			}
			bool messenger = m_currentState == STATE_MESSENGER_CONTACTS;
			VirtualListComponent list = new VirtualListComponent(messenger ? MESSENGER_MODES : MODES, null, null, Str.t[Str.SEARCH_AB_LABEL],
				messenger ? VirtualListComponent.COMMANDS_MESSENGER : VirtualListComponent.COMMANDS_ADDRESSBOOK);
			list.setLayoutListener(this);
			list.setCommandListener(this);
			return m_list = list;
		}

		public override void enteringState(System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags, bool visible)
		{
			if (m_currentState == STATE_SYNC_PROGRESS && stateAction == 0)
			{
				YahooABSync sync = YahooABSync.getInstance();
				if (sync.acquireForSync(this))
				{
					sync.doOnlyMessengerSync = true;
					new SupportClass.ThreadClass(sync).Start();
				}
			}
		}

		public override void commandAction(Command cmd, Displayable disp)
		{
			// the detail, over the list, keeps the list's soft keys: any of them closes it
			if (m_detailHandle != -1)
			{
				RallaLin.s_rallalin.popComponent(m_detailHandle);
				m_detailHandle = -1;
				return;
			}
			base.commandAction(cmd, disp);
			if (isCmd(cmd, CID_BACK) || isCmd(cmd, 13))
			{
				smPopState();
				return;
			}
			// the lists' other commands (VirtualListComponent.getCommands), to the code that has them;
			// adding, deleting and combining contacts and the address book's settings have none
			Component row = m_list == null ? null : m_list.getSelectedItem();
			UID uid = row == null ? null : (UID)row.getAttribute();
			if (isCmd(cmd, Str.MESSENGER_CMD_MESSAGE_A_YID))
			{
				// over the messenger, as its own menu opens it (an edit over this list's search
				// field takes the one native edit box from it at each paint)
				smPopState();
				MessengerPanel.getInstance().actionOpenMessageAYahooID();
			}
			else if (isCmd(cmd, Str.MESSENGER_CMD_FULL_STATUS) && uid != null)
			{
				m_detailHandle = MessengerPanel.actionShowFullStatus(uid, this);
			}
			else if (isCmd(cmd, Str.AB_REFRESH_AVATAR) && uid != null)
			{
				// as the messenger's conversation refreshes it; the list draws it anew
				ContactManager.getInstance().refreshAvatar(null, uid);
				RallaLin.s_rallalin.redrawModifiedContent();
			}
			else if (isCmd(cmd, Str.AB_CMD_START_SYNC))
			{
				smPushState(smCreateUSI(getWidgetId(), STATE_SYNC_PROGRESS, 0), -1, null);
			}
			else if (isCmd(cmd, Str.YAHOO_ABOUT_1))
			{
				smPushState(smCreateUSI("rallalin-yahoo", YahooPanel.STATE_ABOUT, 0), -1);
			}
		}

		/// <summary>
		/// A contact opened (the list's selection command; the item is the list's renderer, its
		/// attribute the contact's UID): the messenger's list starts a conversation, the address
		/// book shows the contact's detail (MessengerPanel.actionShowFullStatus).
		/// </summary>
		public override bool componentAction(Layout layout, Component item)
		{
			if (base.componentAction(layout, item))
			{
				return true;
			}
			if (!(item.getAttribute() is UID))
			{
				return false;
			}
			UID uid = (UID)item.getAttribute();
			object yid = AddressbookStorage.getInstance().getEntryField(uid.findEntry(), AddressbookStorage.FIELD_YAHOO_ID);
			if (m_currentState == STATE_MESSENGER_CONTACTS && yid is String)
			{
				MessengerPanel.pushInsideConversationState(0, UID.fromYID((String)yid));
			}
			else
			{
				m_detailHandle = MessengerPanel.actionShowFullStatus(uid, this);
			}
			return true;
		}

		/// <summary>Back to the messenger once the sync ended, on the UI thread.</summary>
		public virtual void run()
		{
			if (m_currentState == STATE_SYNC_PROGRESS && Util.isEqual(smGetActiveWidgetId(), getWidgetId()))
			{
				stopLoadingScreenAnim(currentLoadingScreen, this);
				smPopState();
			}
		}

		// PimSyncListener: the messenger's sync

		public virtual void onSyncFinished(bool isInitial, int state, Vector changed)
		{
			RallaLin.callSeriallyWorkaround(this);
		}

		public virtual void onStatus(int status, object[] values)
		{
		}

		public virtual void onStatus(String status)
		{
		}

		public virtual void onSyncCompleted(int sa, int su, int sd, int da, int du, int dd)
		{
		}

		public virtual void onIdMapped(String oldID, String newId)
		{
		}

		public virtual void onProgress(int percent)
		{
		}

		public virtual void onPermanentError(String id, int errorCode, bool addCommand)
		{
		}

		public virtual bool isCanceled()
		{
			return false;
		}

		public virtual void onLog(String s)
		{
		}

		public virtual void pimThreadDone(bool wasCanceled)
		{
		}

		// PanelController

		public override String getWidgetId()
		{
			return WidgetManager.WID_ADDRESSBOOK;
		}

		public override String getDataTrackingWidgetId()
		{
			return DataTracking.getInternalWidgetId(8);
		}

		public override String getDataTrackingProperty()
		{
			return null;
		}

		public override void leavingState(System.Object[] currentUsi, System.Object data, int stateAction, int flags)
		{
		}

		public override short getPlacementID()
		{
			return 0;
		}

		public override String getOneSearchContext()
		{
			return null;
		}

		public override String getCarouselImageName()
		{
			return null;
		}

		public override String getTitle()
		{
			return Str.t[m_currentState == STATE_MESSENGER_CONTACTS ? Str.AB_TITLE_CONTACTS_ONLINE : Str.AB_TITLE_ALL_GROUPS];
		}

		public override void freePanelResources()
		{
		}

		public override bool isManagerInstanceUsed(AbstractManager manager)
		{
			return false;
		}

		public override bool restoreState(System.Object[] usi, System.Object data, bool noUpdate)
		{
			return false;
		}

		public override bool handleCallKey()
		{
			return false;
		}
	}
}
