/*
 * Keeps the contact data used for address lookup in one shared instance: a recent-contacts list
 * stored under a key that depends on the phone or mail mode, the last server search result, and a
 * set of items the user has selected. getMergedList combines these for display. Server searches
 * are queued by startContactsFetchFromServer, and processJob hands them to _searchContacts. That
 * method writes a WBXML query, sends it and parses the reply into ContactItem1 entries. It also
 * sets the cache flags that getContacts and fetchContacts read to choose between filtering locally
 * and sending a new request. Phone-number mode changes the target, the requested fields, the
 * storage key and the equality rule, so switching it saves the recent list and drops the caches.
 */
using System;
using javaNet.lang;
using javaNet.util;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.j2me.wbxml;
using System.IO;

namespace com.yahoo.go.app
{
	public class ContactsManager : AbstractManager
	{
		/// <summary>
		/// The timestamp starts as the current time in milliseconds and is sent as an attribute of
		/// every query that startQuery opens.
		/// </summary>
		private ContactsManager() : base("contacts", "1.0.0")
        {
			timestamp = javaNet.lang.String.valueOf(javaNet.lang.System.currentTimeMillis());
		}

        public static ContactsManager getSingleton()
        {
			// Locking on the type object makes the null check and the creation one step, so
			// concurrent callers all receive the same instance.
			lock(typeof(ContactsManager))
			{
                if( cm_instance == null )
				{
					cm_instance = new ContactsManager();
				}
				return cm_instance;
			}
		}

		/// <summary>
		/// After this call, the next getSingleton builds a new instance with empty caches and a
		/// fresh timestamp.
		/// </summary>
		public static void removeSingleton()
		{
			lock(typeof(ContactsManager))
			{
				cm_instance = null;
			}
		}

		/// <summary>
		/// Moves a contact that matches an entry already in the list (by Util.isEqual) to the
		/// front, or inserts a new contact at the front. Trimming depends on the count taken before
		/// the insert: it happens only when that count is above LRU_SIZE.
		/// </summary>
		public virtual void addToLRU(ContactItem1 c)
		{
			if (m_cached_lru == null)
			{
				m_cached_lru = new Vector();
			}
			int size = m_cached_lru.size();
			for (int i = 0; i < size; i++)
			{
				ContactItem1 element = (ContactItem1)m_cached_lru.elementAt(i);
				if (Util.isEqual(element, c))
				{
					m_cached_lru.removeElementAt(i);
					m_cached_lru.insertElementAt(c, 0);
					return;
				}
			}
			m_cached_lru.insertElementAt(c, 0);
            if (size > LRU_SIZE)
                m_cached_lru.removeElementAt(size - 1);
		}

		/// <summary>
		/// Builds the list in display order: recent entries matching the filter, then (with an
		/// empty filter only) the selected items pushed to the front, then server results not
		/// already present. lruEndPosition[0] returns how many leading entries belong to the recent
		/// or selected part. Example: 3 recent entries, selected A already among them and B not. A
		/// is removed and reinserted, so the count stays 3. B is new, so the count becomes 4.
		/// </summary>
		public virtual Vector getMergedList(string filter, bool isNative, int[] lruEndPosition)
		{
            Vector searchResult = new Vector();
			Vector mergedList = getLRU(filter);
			if (mergedList != null)
			{
				lruEndPosition[0] = mergedList.size();
			}
			else
			{
				lruEndPosition[0] = -1;
			}
			if (string.ReferenceEquals(filter, null) || filter.Length == 0)
			{
				if (m_selectedItems != null)
				{
					ContactItem1 contactItem = null;
					bool flag = false;
					for (Enumeration enumeration = m_selectedItems.elements(); enumeration.hasMoreElements(); )
					{
                        contactItem = (ContactItem1)enumeration.nextElement();
                        flag = false;
						for (int i = 0; i < mergedList.size() && !flag; i++)
						{
							if (Util.isEqual(contactItem, mergedList.elementAt(i)))
							{
                                mergedList.removeElementAt(i);
								flag = true;
							}
						}
						if (flag == false)
						{
							if (lruEndPosition[0] == -1)
							{
								lruEndPosition[0] = 1;
							}
							else
							{
								lruEndPosition[0]++;
							}
						}
						mergedList.insertElementAt(contactItem, 0);
					}
				}
			}
			// Duplicates are found through the hashtable, so they follow ContactItem1.Equals and
			// GetHashCode, where items with equal email hash alike.
			searchResult = getContacts(filter);
			if (!searchResult.isEmpty())
			{
				Hashtable hashtable = new Hashtable();
				ContactItem1 contactItem2 = null;
				
				Enumeration mergedElements = mergedList.elements();
				while (mergedElements.hasMoreElements())
				{
					contactItem2 = (ContactItem1)mergedElements.nextElement();
					hashtable.put(contactItem2, contactItem2);
				}
				
				Enumeration searchElements = searchResult.elements();
				while (searchElements.hasMoreElements())
				{
					contactItem2 = (ContactItem1)searchElements.nextElement();
					if (!hashtable.containsKey(contactItem2))
					{
						mergedList.addElement(contactItem2);
					}
				}
			}
			return mergedList;
		}

		/// <summary>
		/// Reads rows from protected storage slot 26 and keeps only rows whose field 5 is the
		/// string "1". Each kept row becomes an item with field 1 as nick and field 0 as email.
		/// </summary>
		public virtual Vector getFlickrContactList(string filter)
		{
			object[] array = (object[])StorageManager.getProtectedObject_NE(26);
			Vector vector = null;
			if (array == null)
			{
				vector = new Vector();
			}
			else
			{
				vector = new Vector(array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					if (((object[])array[i])[5] != null && ((string)((object[])array[i])[5]).Equals("1"))
					{
                        vector.addElement(new ContactItem1(null, null, (string)((object[])array[i])[1], null, (string)((object[])array[i])[0], null, -1));
					}
				}
			}
			if (string.ReferenceEquals(filter, null) || filter.Length == 0)
			{
				return vector;
			}
			return applyFilterLocally(vector, filter);
		}

		/// <summary>
		/// The stored list is loaded only once, until cleanCache or setPhoneNumberMode clears
		/// m_lruInitialized. Entries are stored as the string arrays written by saveLRU. Each call
		/// also records in m_lruListHasEntries whether the filtered result is non-empty.
		/// </summary>
		public virtual Vector getLRU(string filter)
		{
			if (!m_lruInitialized)
			{
				m_lruInitialized = true;
                string name = ContactsManager.RMS_NAME_LRU;
				if (ContactsManager.s_PhoneNumberMode)
				{
                    name = ContactsManager.RMS_NAME_PHONE_LRU;
				}
				Vector vector = (Vector)StorageManager.getCacheObject_NE(name);
				if (vector != null && !vector.isEmpty())
				{
					int num = vector.size();
					m_cached_lru = new Vector(num);
					for (int i = 0; i < num; i++)
					{
						ContactItem1 c = new ContactItem1((string[])vector.elementAt(i));
						m_cached_lru.addElement(c);
					}
				}
			}
			if (m_cached_lru != null)
			{
				Vector result = applyFilterLocally(m_cached_lru, filter);
				m_lruListHasEntries = false;
				if (result != null && result.size() > 0)
				{
                    m_lruListHasEntries = true;
				}
				return result;
			}
			return new Vector();
		}

		/// <summary>
		/// Answers only from memory and never contacts the server; fetchContacts decides whether a
		/// request is needed. If the full unfiltered list is cached (m_haveAll), any filter is
		/// applied to it locally. Otherwise the cache is returned as is when the filter equals the
		/// last server filter, and filtered locally in the remaining cases.
		/// </summary>
		public virtual Vector getContacts(string filter)
		{
			if (m_haveAll && m_cached_conacts != null)
			{
				if (string.ReferenceEquals(filter, null) || filter.Length == 0)
				{
					return m_cached_conacts;
				}
				return applyFilterLocally(m_cached_conacts, filter);
			}
			else
			{
				if (m_allMatching && m_lastFilter != null && filter != null)
				{
					if (filter.StartsWith(m_lastFilter))
					{
						return applyFilterLocally(m_cached_conacts, filter);
					}
					if (filter.Equals(m_lastFilter))
					{
						return m_cached_conacts;
					}
				}
				else
				{
					if (m_cached_conacts != null && Util.isEqual(filter, m_lastFilter))
					{
						return m_cached_conacts;
					}
				}
				if (m_cached_conacts != null)
				{
					return applyFilterLocally(m_cached_conacts, filter);
				}
				return new Vector();
			}
		}

        /// <summary>
        /// Keeps contacts for which any of first, last, nick, email, company or phone starts with
        /// the filter, ignoring case. For example, filter "jo" keeps first name "John" or an email
        /// starting with "Jo". An empty or null filter returns a copy of the list, so callers can
        /// change the result without touching the cache.
        /// </summary>
        public virtual Vector applyFilterLocally(Vector contacts, string filter)
		{
			if (contacts == null)
			{
				return new Vector();
			}
			int num = contacts.size();
            Vector vector = new Vector();
            if (string.ReferenceEquals(filter, null) || filter.Length == 0)
			{
				for (int i = 0; i < num; i++)
				{
					vector.addElement((ContactItem1)contacts.elementAt(i));
				}
				return vector;
			}
			for (int j = 0; j < num; j++)
			{
				ContactItem1 contactItem = (ContactItem1)contacts.elementAt(j);
				if ((contactItem.first != null && contactItem.first.ToLower().StartsWith(filter.ToLower())) || (contactItem.last != null && contactItem.last.ToLower().StartsWith(filter.ToLower())) || (contactItem.nick != null && contactItem.nick.ToLower().StartsWith(filter.ToLower())) || (contactItem.email != null && contactItem.email.ToLower().StartsWith(filter.ToLower())) || (contactItem.company != null && contactItem.company.ToLower().StartsWith(filter.ToLower())) || (contactItem.phone != null && contactItem.phone.ToLower().StartsWith(filter.ToLower())))
				{
					vector.addElement(contactItem);
				}
			}
			return vector;
		}

        /// <summary>
        /// Runs on the job queue. Ticket state 3745 marks a user search started by
        /// startContactsFetchFromServer; for it, the completeness flags are cleared first and the
        /// running flag is released in finally. The ticket is returned in finally, with result 0
        /// only if the request and the parse both finished, and 1 otherwise.
        /// </summary>
        private void _searchContacts(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, string target, string searchString, bool fetchPhoneNumber, bool fetchEmail, int count)
		{
			int returnTicketResult = 1;
			int ticketStateID = Ticket.getTicketStateID(ticket);
			if (ticketStateID == 3745)
			{
				m_allMatching = false;
				m_haveAll = false;
			}
            // This new value is written into the query by startQuery just below.
            timestamp = "" + javaNet.lang.System.currentTimeMillis();
			Vector vector = new Vector();
			InputStream inputStream = null;
            http.apiType = this.api;
            http.apiReqType = "T:" + 2310;
			try
			{
				ByteArrayOutputStream requestBytes = base.startRequest(serializer);
                startQuery(2310, serializer);
                serializer.stringTag(11531, target);
				// The search text is sent only when non-empty. With no search text, a reply that
				// includes every match lets m_haveAll be set.
				if (searchString != null && searchString.Length > 0)
				{
					serializer.startTag(11526);
					serializer.attribute(2313, Util.getLanguage_string());
					serializer.text(searchString);
					serializer.endTag();
				}
                // Which child tags go inside the field-selection element depends on the mode.
                // Phone mode asks for numbers; mail mode asks for e-mails.
                if (fetchPhoneNumber || fetchEmail)
				{
					serializer.startTag(11540);
					if (fetchPhoneNumber)
					{
                        serializer.emptyTag(11539);
					}
					if (fetchEmail)
					{
                        serializer.emptyTag(11538);
					}
					serializer.endTag();
				}
                serializer.stringTag(11525, "" + count);
				// The first endTag closes the query element opened by startQuery.
				serializer.endTag();
				serializer.endTag();
				serializer.endDocument();
				inputStream = base.sendRequest(http, requestBytes);
                parser.setInput(inputStream, "UTF-8");
                vector = parseContactstList(parser, false);
				m_lastFilter = searchString;
				
				if (ticketStateID == TICKET_SEARCH_CONTACTS)
				{
					this.m_cached_conacts = vector;
					// m_searchCount and m_searchTotal come from the reply's count element during
					// parsing. Equal values with an empty filter mean the cache now holds the
					// whole list.
					if (m_searchCount == m_searchTotal)
					{
						if (string.ReferenceEquals(m_lastFilter, null) || m_lastFilter.Length == 0)
						{
							m_haveAll = true;
						}
					}
				}
				returnTicketResult = 0;
			}
			finally
			{
				if (ticketStateID == 3745)
				{
					this.m_contactSearchRunning = false;
				}
				if (inputStream != null)
				{
					try
					{
						inputStream.close();
					}
					catch (System.IO.IOException)
					{
					}
				}
				returnTicket(ticket, returnTicketResult, null);
			}
		}

		/// <summary>
		/// Walks XmlPull events, where 2 is a start tag, 3 an end tag, 4 text and 1 the end of the
		/// document. A start of tag 11533 begins a new contact. Text goes to the field chosen by
		/// the most recent tag id. The end of tag 11533 emits the contact, plus one copy for each
		/// extra e-mail or phone.
		/// </summary>
		private Vector parseContactstList(WbxmlParser parser, bool refreshTimestamp)
		{
			string newTimestamp = null;
            Vector vector = new Vector();
            ContactItem1 contactItem = null;
			int tagId = -1;
			string[] moreEmails = null;
			Vector morePhones = null;
			object[] pendingPhone = null;
			bool hasPhone = false;
			int emailCount = 0;
			int eventType;
			do
			{
				eventType = parser.next();
				if (eventType != 2)
				{
					if (eventType != 4)
					{
						if (eventType == 3)
						{
							tagId = parser.getName();
							if (tagId == 11533)
							{
								// emailCount counts the e-mails seen; the first went into the item, the
								// rest into moreEmails. With 3 e-mails, emailCount is 3 and two copies are
								// made from moreEmails[0] and moreEmails[1].
								if (emailCount > 1)
								{
									for (int i = 0; i < emailCount - 1; i++)
									{
										ContactItem1 contactItem2 = new ContactItem1(contactItem.toArray());
										contactItem2.email = moreEmails[i];
										vector.addElement(contactItem2);
									}
								}
								if (hasPhone)
								{
									Enumeration enumeration = morePhones.elements();
									while (enumeration.hasMoreElements())
									{
										pendingPhone = (object[])enumeration.nextElement();
										if (pendingPhone != null)
										{
											ContactItem1 contactItem3 = new ContactItem1(contactItem.toArray());
											contactItem3.phone = (string)pendingPhone[0];
											contactItem3.phoneType = ((Integer)pendingPhone[1]).intValue();
											vector.addElement(contactItem3);
										}
									}
									morePhones.removeAllElements();
									morePhones = null;
								}
								vector.addElement(contactItem);
							}
						}
					}
					else
					{
						string elementText = parser.getText();
						// tagId also changes on end tags, so text that arrives after a closing tag
						// is matched against that closing tag's id.
						switch (tagId)
						{
						case 11534:
							contactItem.first = elementText;
							break;
						case 11535:
							contactItem.last = elementText;
							break;
						case 11536:
							contactItem.nick = elementText;
							break;
						case 11537:
							contactItem.company = elementText;
							break;
						case 11538:
							if (emailCount == 0)
							{
								contactItem.email = elementText;
							}
							else
							{
								// moreEmails starts with 4 slots and grows when a contact has more
								// e-mails than it can hold.
								if (emailCount - 1 >= moreEmails.Length)
								{
									string[] bigger = new string[moreEmails.Length * 2];
									javaNet.lang.System.arraycopy(moreEmails, 0, bigger, 0, moreEmails.Length);
									moreEmails = bigger;
								}
								moreEmails[emailCount - 1] = elementText;
							}
							emailCount++;
							break;
						case 11539:
							// The first phone goes into the item itself; later phones fill the
							// pending pair from the start tag and queue it in morePhones for a copy.
							if (!hasPhone)
							{
								contactItem.phone = elementText;
								if (pendingPhone != null)
								{
									contactItem.phoneType = ((Integer)pendingPhone[1]).intValue();
								}
								hasPhone = true;
							}
							else if (pendingPhone != null)
							{
								pendingPhone[0] = elementText;
								morePhones.addElement(pendingPhone);
								pendingPhone = null;
							}
							break;
						}
					}
				}
				else
				{
					tagId = parser.getName();
					if (tagId != 1)
					{
						if (tagId != 11521)
						{
							if (tagId != 11532)
							{
								if (tagId != 11533)
								{
									if (tagId == 11539)
									{
										// The phone type attribute is read on the start tag and
										// the number arrives later as text, so the pair is held in
										// pendingPhone until then.
										pendingPhone = new object[2];
										pendingPhone[1] = new Integer(parser.findAttributeValue(2304));
									}
								}
								else
								{
									emailCount = 0;
									moreEmails = new string[4];
									morePhones = new Vector();
									hasPhone = false;
									contactItem = new ContactItem1();
								}
							}
							else
							{
								// Attribute 0 is read as the total and attribute 1 as the returned
								// count; _searchContacts compares these two values.
								m_searchTotal = Integer.parseInt(parser.getAttributeValueString(0));
								m_searchCount = Integer.parseInt(parser.getAttributeValueString(1));
							}
						}
						else if (refreshTimestamp)
						{
                            newTimestamp = parser.getAttributeValueString(2);
						}
					}
					else
					{
						// A start tag with id 1 carries notification data in attribute 7, which is
						// handed to the base class.
						com.yahoo.go.app.protocol.AbstractManager.processNotificationData(parser.findAttributeValueString(7));
					}
				}
			}
			while (eventType != 1);
			timestamp = newTimestamp;
			return vector;
		}

		public override byte[] addServiceRequest(Ticket job)
		{
			return null;
		}

		public override void processServiceResponse(Ticket job, string version, InputStream response)
		{
		}

		/// <summary>
		/// Dispatches queued jobs by id. Job 4 expects [target, search text, fetch phones, fetch
		/// e-mails, count], which is the layout built by startContactsFetchFromServer. Job 5
		/// expects [filter, only with phones, only with e-mails, cache size]. Other ids are
		/// ignored.
		/// </summary>
		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
            int num = job;
            if (num != METHOD_SEARCH_CONTACTS)
            {
                if (num != METHOD_SEARCH_LOCAL_CONTACTS)
					return;
				_loadNativeContacts(ticket, ((javaNet.lang.Boolean)params_Renamed[1]).booleanValue(), ((javaNet.lang.Boolean)params_Renamed[2]).booleanValue(), (string)params_Renamed[0], ((Integer)params_Renamed[3]).intValue());
			}
			else
			{
				_searchContacts(ticket, http, serializer, parser, (string)params_Renamed[0], (string)params_Renamed[1], ((javaNet.lang.Boolean)params_Renamed[2]).booleanValue(), ((javaNet.lang.Boolean)params_Renamed[3]).booleanValue(), ((Integer)params_Renamed[4]).intValue());
			}
		}

		/// <summary>
		/// saveLRU must run while m_cached_lru is still set; otherwise the recent list would be
		/// dropped without being stored. Clearing m_lruInitialized makes the next getLRU reload it
		/// from storage.
		/// </summary>
		public virtual void cleanCache()
		{
			m_allMatching = false;
			m_cached_conacts = null;
			m_haveAll = false;
			m_lruInitialized = false;
			saveLRU();
			m_cached_lru = null;
			m_local_contacts = null;
		}

		/// <summary>
		/// Stores the recent list as the string arrays that getLRU turns back into items. The
		/// storage key follows the current mode, and storage failures are ignored so the in-memory
		/// state is kept.
		/// </summary>
		private void saveLRU()
		{
			if (m_cached_lru != null)
			{
				int num = m_cached_lru.size();
                Vector vector = new Vector(num);
                for (int i = 0; i < num; i++) {
					ContactItem1 contactItem = (ContactItem1)m_cached_lru.elementAt(i);
					vector.addElement(contactItem.toArray());
				}
				try
				{
					string object_Name = ContactsManager.RMS_NAME_LRU;
                    if (ContactsManager.s_PhoneNumberMode)
					{
                        object_Name = ContactsManager.RMS_NAME_PHONE_LRU;
					}
					StorageManager.storeCacheObject(object_Name, vector, 2);
				}
				catch (Exception)
				{
				}
			}
		}

        private Vector getNativeContacts(bool onlyWithEmails, string filter)
		{
			if (m_local_contacts != null)
			{
				return applyFilterLocally(m_local_contacts, filter);
			}
			return new Vector();
		}

		public virtual bool searchResultContaintsNativeContacts()
		{
			if (m_local_contacts != null && m_local_contacts.size() > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads nothing and returns the ticket with result 0, so m_local_contacts is only ever
		/// read here, never filled.
		/// </summary>
		private void _loadNativeContacts(Ticket ticket, bool onlyWithPhoneNumbers, bool onlyWithEmails, string filter, int cachSize)
		{
			returnTicket(ticket, 0, null);
		}

		/// <summary>
		/// Items act as their own keys, so selection checks use ContactItem1.Equals. Adding an
		/// equal item again replaces the earlier entry.
		/// </summary>
		internal virtual void addToSelectedItems(object item)
		{
			if (item != null)
			{
				if (m_selectedItems == null)
				{
					m_selectedItems = new Hashtable();
				}
				m_selectedItems.put(item, item);
			}
		}

		internal virtual void removeFromSelectedItems(object item)
		{
			if (m_selectedItems != null && item != null)
			{
				m_selectedItems.remove(item);
			}
		}

		public virtual bool isItemSelected(object item)
		{
			bool result = false;
			if (m_selectedItems != null && item != null)
			{
				result = m_selectedItems.containsKey(item);
			}
			return result;
		}

		/// <summary>
		/// An empty table is returned when nothing is selected, so callers never receive null.
		/// </summary>
		public virtual Hashtable getSelectedItems()
		{
			if (m_selectedItems == null)
			{
				return new Hashtable();
			}
			return m_selectedItems;
		}

		/// <summary>
		/// Replaces the selection completely. Null entries are skipped, and a null list leaves no
		/// selection.
		/// </summary>
		public virtual void setSelectedItemList(Vector data)
		{
			m_selectedItems = null;
			if (data != null)
			{
				m_selectedItems = new Hashtable();
				ContactItem1 contactItem = null;
				
				Enumeration elements = data.elements();
				while (elements.hasMoreElements())
				{
					contactItem = (ContactItem1)elements.nextElement();
					if (contactItem != null)
					{
						m_selectedItems.put(contactItem, contactItem);
					}
				}
			}
		}

		public static string getMailAddress(object contact)
		{
			if (contact == null)
			{
				return "";
			}
			return ((ContactItem1)contact).email;
		}

		public static string getFormmattedName(object contact)
		{
			if (contact == null)
			{
				return "";
			}
			return ((ContactItem1)contact).getDisplayName();
		}

		/// <summary>
		/// Builds "Name &lt;email&gt;" without falling back to the email for the name. For example,
		/// first "Ann" and last "Lee" give "Ann Lee &lt;" plus the email and "&gt;". With no name
		/// and no company, the result starts with " &lt;".
		/// </summary>
		public static string getBeautifiedMailAddress(object contact)
		{
			string result = "";
			if (contact == null)
			{
				return result;
			}
			ContactItem1 c = (ContactItem1)contact;
			result = c.getDisplayName(false);
			result = result + " <" + c.email + ">";
			return result;
		}

		public static ContactItem1 createContactItem(string first, string last, string nick, string company, string email)
		{
			return new ContactItem1(first, last, nick, company, email, null, -1);
		}

		/// <summary>
		/// Returns {selected items not in the recent list, selected items in the recent list};
		/// membership uses Vector.contains, which relies on Equals. Example: 5 selected, 2 of them
		/// recent, gives {3, 2}. With no recent list, all selected items are counted in slot 0.
		/// </summary>
		public virtual int[] getCountsOfSelectedItems()
		{
			int[] array = new int[2];
			if (m_selectedItems != null)
			{
				array[0] = m_selectedItems.size();
				array[1] = 0;
				if (m_cached_lru != null)
				{
					Enumeration enumeration = m_selectedItems.elements();
					ContactItem1 contactItem = null;
					while (enumeration.hasMoreElements())
					{
						contactItem = (ContactItem1)enumeration.nextElement();
						if (contactItem != null && m_cached_lru.contains(contactItem))
						{
							array[0]--;
							array[1]++;
						}
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Returns without a request when the cache can already answer: the full list is held and
		/// the filter is empty, all matches are held for a previous filter, or the filter equals
		/// the last one sent.
		/// </summary>
		public virtual void fetchContacts(string filter, ITicketListener listener)
		{
			if (m_haveAll && m_cached_conacts != null)
			{
				if (string.ReferenceEquals(filter, null) || filter.Length == 0)
				{
					return;
				}
			}
			if (m_allMatching && m_lastFilter != null && filter != null)
			{
				return;
			}
			if (m_cached_conacts != null && Util.isEqual(filter, m_lastFilter))
			{
				return;
			}
			startContactsFetchFromServer(filter, listener);
			m_forceOnlineSearch = false;
		}

        /// <summary>
        /// m_contactSearchRunning lets only one search be queued at a time; _searchContacts clears
        /// the flag when the job ends. In phone mode, only the address book is searched and numbers
        /// are requested. Otherwise mail is searched too and e-mails are requested. Each request
        /// asks for up to 100 results.
        /// </summary>
        private void startContactsFetchFromServer(string filter, ITicketListener listener)
		{
			if (!m_contactSearchRunning)
			{
				m_lastSearchWasOnline = false;
				AbstractManager.startPage(this);
				m_contactSearchRunning = true;
				Ticket userTicket = Ticket.getUserTicket(3745, listener);
				AbstractManager.addJobToQueue(userTicket, this, 4, new object[]
				{
					ContactsManager.s_PhoneNumberMode ? "addr" : "addr,mail",
					filter,
					new javaNet.lang.Boolean(ContactsManager.s_PhoneNumberMode),
					new javaNet.lang.Boolean(ContactsManager.s_PhoneNumberMode == false),
					new Integer(100)
				});
				AbstractManager.endPage();
			}
		}

		/// <summary>
		/// saveLRU runs before s_PhoneNumberMode changes because it picks the storage key from that
		/// flag; the old list must be stored under the old mode's key. The caches are then cleared
		/// because ContactItem1.Equals also depends on the mode.
		/// </summary>
		public virtual void setPhoneNumberMode(bool mode)
		{
            if (ContactsManager.s_PhoneNumberMode != mode)
			{
				saveLRU();
				m_cached_lru = null;
				m_lruInitialized = false;
				ContactsManager.s_PhoneNumberMode = mode;
				m_cached_conacts = null;
				m_haveAll = false;
				m_allMatching = false;
				m_lastFilter = null;
			}
		}

		/// <summary>
		/// Opens the query element and leaves it open. The caller adds children and closes it. The
		/// id attribute increases with every query sent.
		/// </summary>
		public override void startQuery(int type, WbxmlSerializer serializer)
		{
            serializer.startTag(11520);
            serializer.attribute(2305, "" + id++);
            serializer.attribute(2309, timestamp);
            serializer.attribute(2304, type);
		}

        public override void startCommand(int type, WbxmlSerializer serializer)
		{
            serializer.startTag(11523);
            serializer.attribute(2304, type);
		}

		public override void stateChanged(Ticket ticket, int status)
		{
			returnTicket(ticket, 0, null);
		}

		internal const int MBOOSTER_MAX_INSTANCES = 1;

		private const int METHOD_SEARCH_CONTACTS = 4;

		private const int METHOD_SEARCH_LOCAL_CONTACTS = 5;

		public const int TICKET_SEARCH_CONTACTS = 3745;

		public const int TICKET_GET_LOCAL_CONTACTS = 3746;

		public const int RESULT_INDEX_TOTALCOUNT = 0;

		public const int RESULT_INDEX_COUNT = 1;

		public const int RESULT_INDEX_ALLMATCHING = 2;

		public const int RESULT_INDEX_CONTACTS = 3;

		public const string TARGET_MAIL = "mail";

		public const string TARGET_ADDRESSBOOK = "addr";

		public const string TARGET_MAIL_AND_ADDRESSBOOK = "addr,mail";
        public const string TARGET_PHONE_NUMBER = "phone";

		public const string RMS_NAME_LRU = "ctlru";

		public const string RMS_NAME_PHONE_LRU = "ctphlru";

		public const int LRU_SIZE = 20;

		public const int CACHE_SIZE = 100;

		/// <summary>
		/// Static and shared by all instances. It is read by ContactItem1.Equals, so changing it
		/// changes how contacts compare.
		/// </summary>
		public static bool s_PhoneNumberMode = false;

		public bool m_contactSearchRunning = false;

		public bool m_lruListHasEntries = false;

		private bool m_lruInitialized = false;

		private int m_searchTotal;

		private int m_searchCount;

		/// <summary>
		/// Never set to true in the code shown, so the branches that depend on it are not taken.
		/// </summary>
		private bool m_allMatching;

		/// <summary>
		/// True only after an unfiltered search returned as many contacts as the server reported in
		/// total.
		/// </summary>
		private bool m_haveAll;

        private string m_lastFilter;

        private Vector m_cached_lru;

        private Vector m_cached_conacts;

        private Vector m_local_contacts;

		private Hashtable m_selectedItems;

		public bool m_forceOnlineSearch = false;

		public bool m_lastSearchWasOnline = false;

		private static ContactsManager cm_instance;

		/// <summary>
		/// Order of the toArray slots: first, last, nick, company, email, phone, phoneType as text.
		/// The array constructor reads the same order.
		/// </summary>
		public class ContactItem1
		{
			public string first;

			public string last;

			public string nick;

			public string company;

			public string email;

			public string phone;

			public int phoneType;

			public object uid;

			public virtual string getDisplayName()
			{
				return getDisplayName(true);
			}

            public ContactItem1()
            {
            }

			/// <summary>
			/// Needs at least five entries. Phone and phoneType are read only when present, so
			/// shorter arrays leave them null and 0.
			/// </summary>
			public ContactItem1(string[] array)
			{
				first = array[0];
				last = array[1];
				nick = array[2];
				company = array[3];
				email = array[4];
				if (array.Length > 5)
				{
					phone = array[5];
				}
				if (array.Length > 6)
				{
					phoneType = Integer.parseInt(array[6]);
				}
			}

			public ContactItem1(string first, string last, string nick, string company, string email, string phone, int phoneType)
			{
				this.first = first;
				this.last = last;
				this.nick = nick;
				this.company = company;
				this.email = email;
				this.phone = phone;
				this.phoneType = phoneType;
			}

			public virtual string[] toArray()
			{
				string[] array = new string[7];
				array[0] = first;
				array[1] = last;
				array[2] = nick;
				array[3] = company;
				array[4] = email;
				array[5] = phone;
				array[6] = "" + phoneType;
				return array;
			}

			/// <summary>
			/// Joins first, nick and last with spaces, and uses company only when all three are
			/// null. Example: "Ann", "Al", " Lee " gives "Ann Al Lee". The trimmed last name is
			/// written back to the field. A null result falls back to email when asked, and "" is
			/// returned otherwise.
			/// </summary>
			public virtual string getDisplayName(bool useEmailIfNoName)
			{
				string text = null;
				if (first != null || last != null || nick != null)
				{
					if (first != null)
					{
						text = first;
					}
					if (nick != null)
					{
						if (text == null)
						{
							text = nick;
						}
						else
						{
							text = text + " " + nick;
						}
					}
					if (last != null)
					{
						last = last.Trim();
						if (text == null)
						{
							text = last;
						}
						else
						{
							text = text + " " + last;
						}
					}
				}
				else
				{
					text = company;
				}
				if (useEmailIfNoName && text == null)
				{
					text = email;
				}
				if (text != null)
				{
					return text;
				}
				return "";
			}

			/// <summary>
			/// Hashing only the email is consistent with Equals, because both of its matching cases
			/// require equal emails.
			/// </summary>
			public override int GetHashCode()
			{
				int num = 0;
				if (email != null)
				{
					num = email.GetHashCode();
				}
				return num;
			}

			/// <summary>
			/// Two items match when every field and phoneType match. In mail mode they also match
			/// when they share an email and one item's last name equals the other's email.
			/// </summary>
			public override bool Equals(object obj)
			{
				bool result = false;
				if (obj is ContactItem1)
				{
					ContactItem1 c = (ContactItem1)obj;
					if ((Util.isEqual(company, c.company) && Util.isEqual(first, c.first) && Util.isEqual(last, c.last) && Util.isEqual(email, c.email) && Util.isEqual(nick, c.nick) && Util.isEqual(phone, c.phone) && phoneType == c.phoneType) || (!ContactsManager.s_PhoneNumberMode && Util.isEqual(email, c.email) && (Util.isEqual(last, c.email) || Util.isEqual(email, c.last))))
					{
						result = true;
					}
				}
				return result;
			}

			/// <summary>
			/// phoneType picks the format template, and types other than the three listed,
			/// including -1, use the default one.
			/// </summary>
			public virtual string getPhonenumber()
			{
                if (phoneType == 2314) {
					return Util.buildString(Str.t[600], new object[]
					{
						phone
					});
				}

                if (phoneType == 2312) {
					return Util.buildString(Str.t[602], new object[]
					{
						phone
					});
				}

                if (phoneType == 2311) {
					return Util.buildString(Str.t[599], new object[]
					{
						phone
					});
				}

				return Util.buildString(Str.t[601], new object[]
				{
					phone
				});
			}
		}
	}
}
