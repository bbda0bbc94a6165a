using System;
using javaNet.lang;
using javaNet.util;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The contacts of the synced address book (AddressbookStorage) as the messenger and the
	/// contact lists show them: their fields, display names, avatars and the number of messenger
	/// contacts online. A contact is found by its address-book id, or by its YID in field 21.
	/// </summary>
	public class ContactManager : AbstractManager
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		private const int FIELD_YAHOO_ID = 21;
		private const int FIELD_ONLINE_STATUS = 48;

		private const string RMS_VITALITY_TIMESTAMP = "contacts.vitality.ts";

		private static ContactManager s_instance = null;

		private ContactManager() : base("contacts", "1.0.0")
		{
		}

		public static ContactManager getInstance()
		{
			lock (typeof(ContactManager))
			{
				if (s_instance == null)
				{
					s_instance = new ContactManager();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The address-book handle of the contact, or null when the book does not hold it.
		/// </summary>
		private static object findEntry(UID uid)
		{
			if (uid == null)
			{
				return null;
			}
			object entry = uid.findEntry();
			if (entry == null)
			{
				if (uid.isYID())
				{
					entry = AddressbookStorage.getInstance().findEntry(FIELD_YAHOO_ID, uid.getIdString());
				}
				else
				{
					entry = AddressbookStorage.getInstance().findEntry(uid.getBytes());
				}
			}
			return entry;
		}

		/// <summary>
		/// The values of the given fields of the contact, in order, or null when the address book
		/// does not hold the contact. The contacts come with the address-book sync, so there is
		/// nothing to fetch for one contact: the ticket is returned at once either way.
		/// </summary>
		public virtual object[] getContact(UID uid, int[] fields, Ticket ticket, bool offline)
		{
			object entry = findEntry(uid);
			object[] result = (entry == null) ? null : AddressbookStorage.getInstance().getEntryFields(entry, fields);
			if (ticket != null && !offline)
			{
				returnTicket(ticket, result != null ? TICKET_RC_SUCCESS : TICKET_RC_DATA_NO_LONGER_AVAILABLE, null);
			}
			return result;
		}

		/// <summary>
		/// The name of the contact as the address-book list shows it. A contact the book does
		/// not hold is named by its id when withId is set.
		/// </summary>
		public virtual string getContactDisplayName(UID uid, bool withId)
		{
			object entry = findEntry(uid);
			return (entry == null && withId && uid != null) ? uid.getIdString() : VirtualListRendererComponent.getDisplayNameFromUID(entry);
		}

		/// <summary>
		/// Number of contacts whose messenger online status (field 48) is not offline.
		/// </summary>
		public static int getNumberOfRtcOnlineContacts()
		{
			return AddressbookStorage.getInstance().findMatchingEntries(null, AddressbookStorage.FILTER_STATUS, false).Length;
		}

		/// <summary>
		/// Forgets the cached avatar of the contact (the one IconManager.getAvatar keys by its
		/// avatar URL), so the next getAvatar loads it again, and returns the ticket.
		/// </summary>
		public virtual void refreshAvatar(Ticket ticket, UID uid)
		{
			if (uid != null)
			{
				string url = null;
				if (uid.isYID())
				{
					url = IconManager.AVATAR_YID_URL;
				}
				else if (uid.isNSID())
				{
					url = IconManager.AVATAR_NSID_URL;
				}
				else
				{
					url = IconManager.AVATAR_ABID_URL;
				}
				string iconKey = IconManager.getIconKey(Util.buildString(url, new object[] {uid.getIdString()}), ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, true, null);
				IconManager.refreshDefaultAvatar(iconKey);
				IconManager.removeCachedImageHolder(iconKey);
			}
			returnTicket(ticket, TICKET_RC_SUCCESS, null);
		}

		/// <summary>
		/// Records the time of the first complete address-book sync; vitality updates older than
		/// it are not new to the user.
		/// </summary>
		public virtual void storeVitalityTimestamp()
		{
			StorageManager.storeDataObject_NE(RMS_VITALITY_TIMESTAMP, new Long(javaNet.lang.System.currentTimeMillis()), 0);
		}

		// The contacts come with the address-book sync: this manager sends no request of its own.
		public override void startQuery(int type, WbxmlSerializer serializer)
		{
		}

		public override void startCommand(int type, WbxmlSerializer serializer)
		{
		}

		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
		}

		public override byte[] addServiceRequest(Ticket job)
		{
			return null;
		}

		public override void processServiceResponse(Ticket job, string version, InputStream response)
		{
		}

		public override void stateChanged(Ticket ticket, int status)
		{
			returnTicket(ticket, 0, null);
		}
	}
}
