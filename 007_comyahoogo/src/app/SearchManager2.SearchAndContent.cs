/*
 * Holds the current search and its caches for a weakly held search manager singleton, and turns
 * requests for results, content, the front page and preferences into background jobs. Each getter
 * first looks in memory, or in persistent storage for pages and the front page; it returns a hit
 * at once, or returns null and queues a numbered job on the ticket for this manager. The current
 * search is an 8-slot parameter array: term, context, reference, location, explicit flag, and
 * title in slot 6. Content pages are 10-slot entries kept in a list of at most five, newest first.
 * Several methods take m_currentSearchSyncObject around the shared cache fields.
 */
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;

namespace com.yahoo.go.app
{
	public sealed partial class SearchManager2 : AbstractManager
	{
		/// <summary>
		/// Lock taken around the shared search and cache fields below; Monitor is re-entrant, so a
		/// locked method may call another locking method such as reinitializeSearch.
		/// </summary>
		private object m_currentSearchSyncObject = new object();

		/// <summary>
		/// Lazy singleton held through a weak reference: if the instance has been collected, or
		/// freeInstance dropped the reference, a fresh manager is built only when createIfNecessary
		/// is true; otherwise null is returned.
		/// </summary>
		public static SearchManager2 getInstance(bool createIfNecessary)
		{
			SearchManager2 searchManager2 = null;
			if (sm_instance != null)
			{
				searchManager2 = (SearchManager2)sm_instance.get();
			}
			if (createIfNecessary && searchManager2 == null)
			{
				searchManager2 = new SearchManager2();
				sm_instance = new RallaLinWeakReference(searchManager2);
			}
			return searchManager2;
		}

		public static void freeInstance()
		{
			sm_instance = null;
		}

		/// <summary>
		/// Reads the loaded config only when it has exactly 14 slots; any other shape leaves the
		/// category fields at their defaults.
		/// </summary>
		private SearchManager2() : base("search2", "1.3.0")
		{
			initStaticSettings();
			loadConfig();
			if (m_configData != null && m_configData.Length == 14)
			{
				m_fallbackClusterType = ((string)m_configData[0]);
				m_categoryDidYouMean = ((string)m_configData[2]);
				m_categoryTryAlso = ((string)m_configData[3]);
				m_categoryLocation = ((string)m_configData[4]);
				m_categoryAdvertisement = ((string)m_configData[6]);
				m_categorySpecial = ((string)m_configData[7]);
				m_categoryReadOnly = ((string)m_configData[8]);
				m_categoryLink = ((string)m_configData[9]);
				m_categoryWatchlist = ((string)m_configData[10]);
				m_categoryNavigation = "navigation";
				m_categoriesExternal = new Vector();
				// Slot 13 holds category records; only 20-slot records whose type in slot 13 is 3
				// are kept, as [slot 0, slot 14] pairs.
				Vector vector = (Vector)m_configData[13];
				if (vector != null && vector.size() > 0)
				{
					int num = vector.size();
					// Walks from the last record down, so m_categoriesExternal ends up in reverse
					// config order.
					while (num-- > 0)
					{
						object[] array = (object[])vector.elementAt(num);
						if (array != null && array.Length == 20)
						{
							int categoryType = ((Integer)array[13]).intValue();
							if (categoryType == 3)
							{
								m_categoriesExternal.addElement((object)(new string[]
								{
									(string)array[0],
									(string)array[14]
								}));
							}
						}
					}
				}
				m_categoriesExternal.trimToSize();
			}
			// Inline browsing stays on unless panel 4 gives exactly one one-slot record with a
			// non-null Boolean, whose value is inverted.
			m_useInlineBrowser = true;
			Vector browserPanelData = new Vector();
			RallaLin.s_rallalin.appCfgMgr.getPanelData(4, browserPanelData);
			if (browserPanelData.size() == 1)
			{
				object[] browserPanelRecord = (object[])browserPanelData.elementAt(0);
				if (browserPanelRecord != null && browserPanelRecord.Length == 1)
				{
					Boolean @boolean = (Boolean)browserPanelRecord[0];
					if (@boolean != null)
					{
						m_useInlineBrowser = !@boolean.booleanValue();
					}
				}
			}
			Vector profilePanelData = new Vector();
			RallaLin.s_rallalin.appCfgMgr.getPanelData(2, profilePanelData);
			// The profile strings are read from slots 7 and 8 of the single panel-2 record only
			// when exactly one record exists.
			if (profilePanelData.size() == 1)
			{
				object[] profilePanelRecord = (object[])profilePanelData.elementAt(0);
				m_searchProfileNeighborhoodGuide = ((string)profilePanelRecord[7]);
				m_searchProfileTodayInTheCity = ((string)profilePanelRecord[8]);
			}
		}

		public bool inlineBrowserEnabled()
		{
			return m_useInlineBrowser;
		}

		/// <summary>
		/// Compares array identity, not contents, so an equal but separately built parameter array
		/// counts as a different search.
		/// </summary>
		public bool isCurrentSearch(object[] searchParams)
		{
			return searchParams == m_currentSearchParams;
		}

		/// <summary>
		/// Starts a new search: it clears all per-search results and makes a fresh LRU of 10
		/// category pages. It also copies the caller's parameters into a private 8-slot array, so
		/// later changes to the caller's array don't affect the search.
		/// </summary>
		public void initializeSearch(object[] searchParams)
		{
			object currentSearchSyncObject = m_currentSearchSyncObject;
			lock (currentSearchSyncObject)
			{
				m_clusteredSearchResults = null;
				m_didYouMean = null;
				m_alsoTry = null;
				m_locations = null;
				m_categorizedSearchResults = new LRUCache(10);
				m_cachedContentParts = new Vector(2, 2);
				m_currentSearchDate = null;
				m_currentSearchTrackingID = null;
				m_currentTitle = null;
				m_currentSearchParams = new object[8];
				if (searchParams != null)
				{
					// The copy always takes 8 slots, so a non-null searchParams must have at least
					// 8 elements.
					javaNet.lang.System.arraycopy(searchParams, 0, m_currentSearchParams, 0, 8);
				}
				// A null context becomes the empty string; when a context is given and one of the
				// special-search checks holds, the term in slot 0 is blanked.
				if (m_currentSearchParams[1] == null)
				{
					m_currentSearchParams[1] = "";
				}
				else if (isSpecialSearchNeighborhoodGuide() || isSpecialSearchTodayInTheCity() || isSpecialSearchToday())
				{
					m_currentSearchParams[0] = "";
				}
				// With no location supplied, the one-search location from LocalManager is used
				// when local search is enabled.
				if (m_currentSearchParams[3] == null && LocalManager.isEnabled())
				{
					m_currentSearchParams[3] = LocalManager.getOneSearchLocation();
				}
				m_currentAdvertisementIdx = 0L;
			}
		}

		/// <summary>
		/// Same reset as initializeSearch but keeps the caller's array itself, so isCurrentSearch
		/// is true for exactly that array afterwards. No defaults are filled in, and m_currentTitle
		/// is left as it was.
		/// </summary>
		public void reinitializeSearch(object[] searchParams)
		{
			object currentSearchSyncObject = m_currentSearchSyncObject;
			lock (currentSearchSyncObject)
			{
				m_clusteredSearchResults = null;
				m_didYouMean = null;
				m_alsoTry = null;
				m_locations = null;
				m_categorizedSearchResults = new LRUCache(10);
				m_cachedContentParts = new Vector(2, 2);
				m_currentSearchParams = searchParams;
				m_currentSearchDate = null;
				m_currentSearchTrackingID = null;
				m_currentAdvertisementIdx = 0L;
			}
		}

		/// <summary>
		/// Snapshot in the 6-slot layout that restoreCachedData reads back: did-you-mean, also-try,
		/// locations, date, tracking ID, then the given results.
		/// </summary>
		public object[] createCachedDataStructure(Vector results)
		{
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			object[] result;
			try
			{
				result = new object[]
				{
					m_didYouMean,
					m_alsoTry,
					m_locations,
					m_currentSearchDate,
					m_currentSearchTrackingID,
					results
				};
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
			return result;
		}

		/// <summary>
		/// Puts a snapshot from createCachedDataStructure back in place, switching to searchParams
		/// first if it isn't the current search.
		/// </summary>
		public void restoreCachedData(object[] searchParams, object[] data, string category, string subCategory, string clusterTerm, Vector clusterReference, long baseOffset)
		{
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				if (!isCurrentSearch(searchParams))
				{
					reinitializeSearch(searchParams);
				}
				m_didYouMean = (object[])data[0];
				m_alsoTry = (object[])data[1];
				m_locations = (object[])data[2];
				m_currentSearchDate = ((string)data[3]);
				m_currentSearchTrackingID = ((string)data[4]);
				m_currentAdvertisementIdx = 0L;
				Vector vector = (Vector)data[5];
				if (!Util.isEmpty(vector))
				{
					// Results with no category, or with anything but exactly one record, are taken
					// as the clustered overview; a single record with a category goes into the
					// per-category page cache.
					if (category == null || vector.size() != 1)
					{
						splitOverview(vector, (Vector)searchParams[2]);
						m_clusteredSearchResults = vector;
					}
					else
					{
						addListToCache(category, subCategory, clusterTerm, clusterReference, baseOffset, vector);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
		}

		/// <summary>
		/// Returns the matching 10-slot content entry from memory only (storage is not checked), or
		/// null. The lookup may also make that entry the current page and move it to the front of
		/// the list.
		/// </summary>
		public object[] createCachedDataStructureLP(string categoryId, string subCategoryId, Vector reference)
		{
			object[] array = null;
			if (m_currentSearchParams != null)
			{
				array = (object[])m_currentSearchParams[3];
			}
			else if (LocalManager.isEnabled())
			{
				array = LocalManager.getSearchLocation();
			}
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			object[] result;
			try
			{
				result = (object[])getCachedContent(categoryId, subCategoryId, array, reference, null, false)[0];
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
			return result;
		}

		/// <summary>
		/// With null parameters, resources are freed through freeResources(16) instead of switching
		/// searches; the entry is then pushed to the front of the page list, which is cut back to
		/// five entries.
		/// </summary>
		public void restoreCachedDataLP(object[] searchParams, object[] data)
		{
			if (searchParams == null)
			{
				freeResources(16);
			}
			else if (!isCurrentSearch(searchParams))
			{
				reinitializeSearch(searchParams);
			}
			if (m_cachedContentParts == null)
			{
				m_cachedContentParts = new Vector(2, 2);
			}
			m_cachedContentParts.insertElementAt(data, 0);
			if (m_cachedContentParts.size() > 5)
			{
				m_cachedContentParts.setSize(5);
			}
		}

		public string getCurrentSearchTrackingID()
		{
			return m_currentSearchTrackingID;
		}

		/// <summary>
		/// Returns the term in slot 0, or the empty string when there is no search or no term.
		/// </summary>
		public string getCurrentSearchTerm()
		{
			if (m_currentSearchParams == null)
			{
				return "";
			}
			string text = (string)m_currentSearchParams[0];
			if (text != null)
			{
				return text;
			}
			return "";
		}

		/// <summary>
		/// Calendar contexts map to fixed strings. "today" and "local/neighborhood" show an address
		/// formatted from the location in slot 3. Every other context uses the title in slot 6, and
		/// a null result becomes "".
		/// </summary>
		public string getLoadingTitle()
		{
			if (m_currentSearchParams == null)
			{
				return "";
			}
			object[] array = null;
			string text = null;
			if (Util.isEqual(getCurrentSearchContext(), "calendar"))
			{
				text = Str.t[506];
			}
			else if (Util.isEqual(getCurrentSearchContext(), "calendar/agenda"))
			{
				text = Str.t[1188];
			}
			else if (Util.isEqual(getCurrentSearchContext(), "calendar/day"))
			{
				text = Str.t[1189];
			}
			else if (Util.isEqual(getCurrentSearchContext(), "calendar/week"))
			{
				text = Str.t[1190];
			}
			else if (Util.isEqual(getCurrentSearchContext(), "today") || Util.isEqual(getCurrentSearchContext(), "local/neighborhood"))
			{
				array = (object[])m_currentSearchParams[3];
				text = Util.getAddressFromLoc(array, 17);
			}
			else
			{
				text = (string)m_currentSearchParams[6];
			}
			if (text != null)
			{
				return text;
			}
			return "";
		}

		public string getCurrentSearchContext()
		{
			if (m_currentSearchParams == null)
			{
				return null;
			}
			return (string)m_currentSearchParams[1];
		}

		/// <summary>
		/// A clone copies the 8 slots into a new array, but the objects in the slots are shared;
		/// without clone, the live array is returned and any change to it changes the current
		/// search.
		/// </summary>
		public object[] getCurrentSearchParameters(bool clone)
		{
			if (clone && m_currentSearchParams != null)
			{
				object[] array = new object[8];
				javaNet.lang.System.arraycopy(m_currentSearchParams, 0, array, 0, 8);
				return array;
			}
			return m_currentSearchParams;
		}

		/// <summary>
		/// Returns the cached overview and marks the ticket as cached; otherwise it clears the 1024
		/// flag bit, queues job 0 and returns null.
		/// </summary>
		public Vector getClusteredSearchResults(Ticket ticket)
		{
			Vector result = null;
			if (m_currentSearchParams == null)
			{
				return result;
			}
			if (m_clusteredSearchResults != null)
			{
				result = m_clusteredSearchResults;
				if (ticket != null)
				{
					// Ticket.CACHED tells the caller that the result came from the cache.
					ticket.flags |= Ticket.CACHED;
				}
			}
			else
			{
				ticket.flags &= -1025;
				addJobToQueue(ticket, this, 0, null);
			}
			return result;
		}

		/// <summary>
		/// Pages of one category are cached in the LRU under a key built from category,
		/// subcategory, offset, cluster term and reference, joined by '#'. With no ticket, nothing
		/// is looked up and null is returned.
		/// </summary>
		public Vector getCategorizedSearchResults(Ticket ticket, string categoryId, string subCategoryId, Vector clusterReference, string clusterTerm, long offset, bool requireResults)
		{
			Vector vector = null;
			if (m_currentSearchParams == null)
			{
				return vector;
			}
			if (ticket != null)
			{
				string cacheKey = Util.buildString("%1#%2#%3#%4#%5", new object[]
				{
					categoryId,
					subCategoryId,
					Long.ToString(offset),
					clusterTerm,
					referenceToString(clusterReference)
				});
				Vector cached = (Vector)m_categorizedSearchResults.get(cacheKey);
				object[] pageRecord = null;
				object[] pageRows = null;
				// A cache value is used only when it holds exactly one page record; slot 5 of that
				// record holds the rows.
				if (cached != null && cached.size() == 1)
				{
					pageRecord = (object[])cached.elementAt(0);
					pageRows = (object[])pageRecord[5];
				}
				// An empty or missing page is dropped and fetched again when results are required;
				// otherwise whatever was cached, possibly null, is returned as is.
				if (pageRows == null || pageRows.Length == 0)
				{
					if (requireResults)
					{
						m_categorizedSearchResults.remove(cacheKey);
					}
					else
					{
						vector = cached;
					}
				}
				else
				{
					// Slot 2 is compared with the last position this page covers. For example,
					// with slot 2 at 30, offset 1, 6 rows and a page size of 9: 30 >= 7 and 6 < 9,
					// so job 1 fetches more from offset 7 while the partial page is still
					// returned.
					if (((Long)pageRecord[2]).longValue() >= offset + (long)pageRows.Length)
					{
						string pageCategoryId = (string)pageRecord[0];
						int pageSize = (getCategoryViewType(pageCategoryId) == 1) ? 9 : SearchPanel2.GRID_RESULTS_PER_PAGE;
						if (pageRows.Length < pageSize)
						{
							ticket.flags &= -1025;
							addJobToQueue(ticket, this, 1, new object[]
							{
								categoryId,
								subCategoryId,
								clusterReference,
								clusterTerm,
								new Long(offset + (long)pageRows.Length),
								requireResults ? Boolean.TRUE : Boolean.FALSE
							});
						}
					}
					vector = cached;
				}
				// On a miss, job 1 is queued for the page; for the first page without cluster term
				// or reference, a matching record from the clustered overview is returned for now
				// if it has rows, and the last match wins.
				if (vector == null)
				{
					object currentSearchSyncObject;
					System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
					try
					{
						ticket.flags &= -1025;
						addJobToQueue(ticket, this, 1, new object[]
						{
							categoryId,
							subCategoryId,
							clusterReference,
							clusterTerm,
							new Long(offset),
							requireResults ? Boolean.TRUE : Boolean.FALSE
						});
						if (offset == 1L && clusterTerm == null && clusterReference == null)
						{
							Vector clusters = m_clusteredSearchResults;
							if (clusters != null)
							{
								Enumeration enumeration = clusters.elements();
								while (enumeration.hasMoreElements())
								{
									pageRecord = (object[])enumeration.nextElement();
									string resultCategoryId = (string)pageRecord[0];
									string resultSubCategoryId = (string)pageRecord[1];
									if (Util.isEqual(categoryId, resultCategoryId) && Util.isEqual(subCategoryId, resultSubCategoryId))
									{
										pageRows = (object[])pageRecord[5];
										if (pageRows != null && pageRows.Length != 0)
										{
											vector = new Vector(1, 1);
											vector.addElement(pageRecord);
										}
									}
								}
							}
						}
					}
					finally
					{
						System.Threading.Monitor.Exit(currentSearchSyncObject);
					}
				}
				else
				{
					// A hit is marked as recently used in the LRU and flagged as cached; the
					// overview fallback above is not flagged this way.
					m_categorizedSearchResults.refresh(cacheKey);
					ticket.flags |= Ticket.CACHED;
				}
			}
			return vector;
		}

		public Vector getFrontpage(Ticket ticket)
		{
			Vector result = null;
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				// Loads the 3-slot stored record (page, timestamp, signed-in flag) only when
				// nothing is in memory.
				if (m_cachedFrontpage == null)
				{
					object[] array = (object[])StorageManager.getDataObject_NE(RMS_KEY_CACHED_FRONTPAGE);
					if (array != null && array.Length == 3)
					{
						m_cachedFrontpage = (Vector)array[0];
						m_cachedFrontpageSignedIn = Util.isEqual(Boolean.TRUE, array[2]);
						m_cachedFrontpageTimeStamp = ((Long)array[1]).longValue();
					}
				}
				// The front page is reused for 300000 ms (five minutes) and only if it was fetched
				// in the same signed-in state as now. For example, a page stored at T while signed
				// out is served until T+300000 while the user stays signed out.
				if (m_cachedFrontpageTimeStamp + 300000L > javaNet.lang.System.currentTimeMillis() && m_cachedFrontpageSignedIn == RallaLin.loggedIn())
				{
					result = m_cachedFrontpage;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
			// The job is queued after the lock is released; a stale or missing page gives null and
			// job 5.
			if (result == null)
			{
				ticket.flags &= -1025;
				addJobToQueue(ticket, this, 5, null);
			}
			return result;
		}

		public void removeCachedFrontpage()
		{
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				m_cachedFrontpage = null;
				// A timestamp of -1 makes the five-minute check fail even before a new page is
				// stored.
				m_cachedFrontpageTimeStamp = -1L;
				StorageManager.deleteDataObject_NE(RMS_KEY_CACHED_FRONTPAGE);
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
		}

		/// <summary>
		/// Preferences are cached for one reference only, keyed by its string form; any other
		/// reference gives null and queues job 6 with the reference.
		/// </summary>
		public Vector getPreferences(Ticket ticket, Vector reference)
		{
			Vector result = null;
			string type = referenceToString(reference);
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				if (Util.isEqual(m_cachedPreferencesType, type))
				{
					result = m_cachedPreferences;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
			if (result == null)
			{
				ticket.flags &= -1025;
				addJobToQueue(ticket, this, 6, new object[]
				{
					reference
				});
			}
			return result;
		}

		public void removeCachedPreferences()
		{
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				m_cachedPreferences = null;
				m_cachedPreferencesType = null;
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
		}

		/// <summary>
		/// Queues job 7 directly on the worker thread with the type and values; a null ticket does
		/// nothing.
		/// </summary>
		public void setPreferences(Ticket ticket, string type, Vector values)
		{
			if (ticket != null)
			{
				ticket.flags &= -1025;
				ticket.jobID = 7;
				ticket.jobParams = new object[]
				{
					type,
					values
				};
				ticket.manager = this;
				WorkerThread.queueBackgroundJob(ticket);
			}
		}

		/// <summary>
		/// A null reference returns null without queueing anything. The location comes from the
		/// current search, or from LocalManager when there is no search and local search is
		/// enabled.
		/// </summary>
		public Vector getContent(Ticket ticket, string categoryId, string subCategoryId, Vector reference, Vector formvalues, bool checkRMS, bool viaFrontpage)
		{
			if (reference == null)
			{
				return null;
			}
			object[] location = null;
			if (m_currentSearchParams != null)
			{
				location = (object[])m_currentSearchParams[3];
			}
			else if (LocalManager.isEnabled())
			{
				location = LocalManager.getSearchLocation();
			}
			object[] cachedEntry = null;
			object[] jobParams = null;
			object currentSearchSyncObject;
			System.Threading.Monitor.Enter(currentSearchSyncObject = m_currentSearchSyncObject);
			try
			{
				object[] cachedContent = getCachedContent(categoryId, subCategoryId, location, reference, formvalues, checkRMS);
				cachedEntry = (object[])cachedContent[0];
				jobParams = (object[])cachedContent[1];
			}
			finally
			{
				System.Threading.Monitor.Exit(currentSearchSyncObject);
			}
			// When getCachedContent gave no revalidation parameters, the job gets default ones
			// with null in the two trailing slots; revalidation parameters instead carry the
			// expired entry in slot 4.
			if (jobParams == null)
			{
				jobParams = new object[]
				{
					categoryId,
					subCategoryId,
					reference,
					formvalues,
					null,
					null
				};
			}
			// On a miss, job 3 is queued for front-page navigation and job 2 otherwise; a hit
			// returns the content in slot 7 of the entry.
			if (cachedEntry == null)
			{
				ticket.flags &= -1025;
				if (viaFrontpage)
				{
					addJobToQueue(ticket, this, 3, jobParams);
				}
				else
				{
					addJobToQueue(ticket, this, 2, jobParams);
				}
				return null;
			}
			return (Vector)cachedEntry[7];
		}

		public void setContent(Ticket ticket, string categoryId, string subCategoryId, Vector reference, Vector currentPageId)
		{
			// Each reference item is a string pair; items whose key equals KEY_INVALIDATE drop the
			// named cached page, and the flag notes whether the page now shown was one of them.
			bool flag = false;
			if (reference != null)
			{
				string b = referenceToString(currentPageId);
				int num = reference.size();
				while (num-- > 0)
				{
					string[] array = (string[])reference.elementAt(num);
					if (SearchManager2.KEY_INVALIDATE.Equals(array[0]))
					{
						removeCachedPage(categoryId, subCategoryId, array[1], (Vector)null);
						if (array[1].Equals(b))
						{
							flag = true;
						}
					}
				}
			}
			// When the page now shown was dropped, the ticket becomes a group sequence: first job
			// 4 sends the content, then job 2 reloads the current page. Both children report to
			// the original listener.
			if (flag)
			{
				Ticket contentTicket = Ticket.getUserTicket(0);
				contentTicket.listener = ticket.listener;
				contentTicket.flags &= -1025;
				contentTicket.manager = this;
				contentTicket.jobID = 4;
				contentTicket.jobParams = new object[]
				{
					categoryId,
					subCategoryId,
					reference
				};
				Ticket pageTicket = Ticket.getUserTicket(0);
				pageTicket.listener = ticket.listener;
				pageTicket.flags &= -1025;
				pageTicket.manager = this;
				pageTicket.jobID = 2;
				pageTicket.jobParams = new object[]
				{
					"",
					"",
					currentPageId,
					null,
					null
				};
				ticket.flags |= Ticket.JOB_TYPE_GROUP_SEQUENCE;
				ticket.flags &= -1025;
				ticket.childs = new Ticket[]
				{
					contentTicket,
					pageTicket
				};
				WorkerThread.queueBackgroundJob(ticket);
				return;
			}
			ticket.flags &= -1025;
			ticket.manager = this;
			ticket.jobID = 4;
			ticket.jobParams = new object[]
			{
				categoryId,
				subCategoryId,
				reference
			};
			WorkerThread.queueBackgroundJob(ticket);
		}

		/// <summary>
		/// The cache argument is [flags, lifetime in seconds, ETag]. The new entry becomes the
		/// current page and goes to the front of the list of five.
		/// </summary>
		private void storeParsedContent(string categoryID, string subCategoryID, Vector reference, Vector formvalues, object[] location, Vector content, object[] cache)
		{
			object[] entry = new object[10];
			entry[1] = cache[0];
			entry[0] = new Long(javaNet.lang.System.currentTimeMillis());
			entry[2] = cache[1];
			entry[3] = cache[2];
			entry[4] = categoryID;
			entry[5] = subCategoryID;
			entry[6] = reference;
			entry[7] = content;
			entry[8] = location;
			entry[9] = formvalues;
			m_currentPageData = entry;
			if (m_cachedContentParts == null)
			{
				m_cachedContentParts = new Vector(2, 2);
			}
			m_cachedContentParts.insertElementAt(entry, 0);
			if (m_cachedContentParts.size() > 5)
			{
				m_cachedContentParts.setSize(5);
			}
			int cacheFlags = ((Integer)cache[0]).intValue();
			// The entry is written to storage only when flag bits 1 and 2 are both clear and the
			// content is non-empty; the storage copy is keyed by createRMSKeyForContent.
			if ((cacheFlags & 3) == 0 && content.size() != 0)
			{
				string rmsKey = createRMSKeyForContent(categoryID, subCategoryID, reference, formvalues);
				StorageManager.storeCacheObject_NE(rmsKey, entry, 1, (byte)5);
			}
		}

		/// <summary>
		/// Returns [entry, revalidateParams]. It looks first at the current page, then at the
		/// in-memory list, newest first, then in storage when checkRMS is set. Each match requires
		/// the same category, subcategory, location, reference and form values.
		/// </summary>
		private object[] getCachedContent(string categoryId, string subCategoryId, object[] location, Vector reference, Vector formvalues, bool checkRMS)
		{
			string rmsKey = createRMSKeyForContent(categoryId, subCategoryId, reference, formvalues);
			bool fromStorage = false;
			object[] entry = null;
			object[] revalidateParams = null;
			if (m_currentPageData != null && Util.isEqual(categoryId, m_currentPageData[4]) && Util.isEqual(subCategoryId, m_currentPageData[5]) && Util.checkLocaleIdentical(location, (object[])m_currentPageData[8], true, false) && Util.isEqual(referenceToString(reference), referenceToString((Vector)m_currentPageData[6])) && Util.isEqual(referenceToString(formvalues), referenceToString((Vector)m_currentPageData[9])))
			{
				// A current-page match is returned without the expiry check below.
				return new object[]
				{
					m_currentPageData,
					null
				};
			}
			if (m_cachedContentParts == null)
			{
				m_cachedContentParts = new Vector(5, 5);
			}
			else
			{
				Enumeration enumeration = m_cachedContentParts.elements();
				while (entry == null && enumeration.hasMoreElements())
				{
					object[] candidate = (object[])enumeration.nextElement();
					if (Util.isEqual(categoryId, candidate[4]) && Util.isEqual(subCategoryId, candidate[5]) && Util.checkLocaleIdentical(location, (object[])candidate[8], true, false) && Util.isEqual(referenceToString(reference), referenceToString((Vector)candidate[6])) && Util.isEqual(referenceToString(formvalues), referenceToString((Vector)candidate[9])))
					{
						entry = candidate;
					}
				}
			}
			if (checkRMS && entry == null)
			{
				entry = (object[])StorageManager.getCacheObject_NE(rmsKey);
				if (entry != null)
				{
					// A stored entry for another location is deleted from storage rather than
					// used.
					if (Util.checkLocaleIdentical(location, (object[])entry[8], true, false))
					{
						fromStorage = true;
					}
					else
					{
						StorageManager.deleteCacheObject_NE(rmsKey);
						entry = null;
					}
				}
			}
			if (entry != null)
			{
				long storedAt = ((Long)entry[0]).longValue();
				int entryFlags = ((Integer)entry[1]).intValue();
				int lifetimeSeconds = ((Integer)entry[2]).intValue();
				string etag = (string)entry[3];
				// A stored entry with flag bit 1 or 2 set is deleted, matching the rule that
				// storeParsedContent never stores such entries.
				if (fromStorage && (entryFlags & 3) != 0)
				{
					StorageManager.deleteCacheObject_NE(rmsKey);
					entry = null;
				}
				else if (storedAt + (long)(1000 * lifetimeSeconds) < javaNet.lang.System.currentTimeMillis())
				{
					// A stale entry without an ETag is dropped from memory and storage. With an
					// ETag, it is handed back in revalidateParams so the job can revalidate it,
					// and no entry is returned.
					if (Util.isEmpty(etag))
					{
						m_cachedContentParts.removeElement(entry);
						if (fromStorage)
						{
							StorageManager.deleteCacheObject_NE(rmsKey);
						}
					}
					else
					{
						revalidateParams = new object[]
						{
							categoryId,
							subCategoryId,
							reference,
							formvalues,
							entry
						};
					}
					entry = null;
				}
			}
			// A hit becomes the current page and moves to the front of the list; the list is then
			// cut back to five entries.
			if (entry != null)
			{
				m_currentPageData = entry;
				m_cachedContentParts.removeElement(entry);
				m_cachedContentParts.insertElementAt(entry, 0);
				if (m_cachedContentParts.size() > 5)
				{
					m_cachedContentParts.setSize(5);
				}
			}
			return new object[]
			{
				entry,
				revalidateParams
			};
		}

		private static string createRMSKeyForContent(string categoryID, string subCategoryID, Vector reference, Vector formvalues)
		{
			return createRMSKeyForContent(categoryID, subCategoryID, referenceToString(reference), referenceToString(formvalues));
		}

		/// <summary>
		/// Builds the key from "slp", sm_resetCounter and the four fields, each followed by a NUL.
		/// A null category or subcategory becomes "", so it gives the same key as an empty one.
		/// Because the counter is part of the key, changing it makes keys built earlier no longer
		/// match.
		/// </summary>
		private static string createRMSKeyForContent(string categoryID, string subCategoryID, string reference, string formvalues)
		{
			if (categoryID == null)
			{
				categoryID = "";
			}
			if (subCategoryID == null)
			{
				subCategoryID = "";
			}
			StringBuffer buffer = new StringBuffer("slp");
			buffer.append(sm_resetCounter).append('\0');
			buffer.append(categoryID).append('\0');
			buffer.append(subCategoryID).append('\0');
			buffer.append(reference).append('\0');
			buffer.append(formvalues).append('\0');
			return buffer.ToString();
		}

		/// <summary>
		/// Overview query: the search term, location and explicit flag from the current search. It
		/// is followed by the fixed value "25", the "server" attribute, the context, and the
		/// reference from slots 2 and 7.
		/// </summary>
		private void buildQueryForOverview(WbxmlSerializer serializer)
		{
			buildBaseQuery(serializer, 2065, (string)m_currentSearchParams[0], (object[])m_currentSearchParams[3], Boolean.TRUE.Equals(m_currentSearchParams[4]));
			serializer.stringTag(10266, "25");
			serializer.startTag(10241);
			serializer.attribute(2048, "server");
			serializer.endTag();
			buildTagContext(serializer);
			buildTagReference(serializer, (Vector)m_currentSearchParams[2], null, (Vector)m_currentSearchParams[7], true);
			serializer.endTag();
		}

		/// <summary>
		/// Category page query: a cluster term replaces the search term. It carries offset, count
		/// and the "client" attribute, with the category and optional subcategory grouped in one
		/// element.
		/// </summary>
		private void buildQueryForCategory(WbxmlSerializer serializer, string categoryId, string subCategoryID, Vector clusterReference, string clusterTerm, long offset, int count)
		{
			string text = clusterTerm;
			if (text == null)
			{
				text = getCurrentSearchTerm();
			}
			buildBaseQuery(serializer, 2065, text, (object[])m_currentSearchParams[3], Boolean.TRUE.Equals(m_currentSearchParams[4]));
			serializer.stringTag(10254, Long.ToString(offset));
			serializer.stringTag(10245, Integer.ToString(count));
			serializer.startTag(10241);
			serializer.attribute(2048, "client");
			serializer.endTag();
			serializer.startTag(10246);
			serializer.stringTag(10259, categoryId);
			if (subCategoryID != null)
			{
				serializer.startTag(10259);
				serializer.attribute(2075, 2059);
				serializer.text(subCategoryID);
				serializer.endTag();
			}
			serializer.endTag();
			// Context is left out only for an address-book special search on the local category.
			if (!isSpecialSearchAddressBook() || !Util.isEqual(AbstractManager.APPTYPE_LOCAL, categoryId))
			{
				buildTagContext(serializer);
			}
			buildTagReference(serializer, (Vector)m_currentSearchParams[2], clusterReference, (Vector)m_currentSearchParams[7], true);
			serializer.endTag();
		}

		/// <summary>
		/// Content query without a search term. It holds the optional category and subcategory and
		/// the reference with no cluster part. Form values are added when present, and the cached
		/// ETag as an "x_etag" value when present, so the stored copy can be revalidated.
		/// </summary>
		private void buildQueryForGetContent(WbxmlSerializer serializer, string categoryId, string subCategoryID, Vector reference, object[] location, bool explicit_Renamed, Vector formvalues, string cacheETag)
		{
			string text = null;
			buildBaseQuery(serializer, 2076, text, location, explicit_Renamed);
			if (categoryId != null)
			{
				serializer.stringTag(10259, categoryId);
			}
			if (subCategoryID != null)
			{
				serializer.startTag(10259);
				serializer.attribute(2075, 2059);
				serializer.text(subCategoryID);
				serializer.endTag();
			}
			buildTagReference(serializer, reference, null, null, false);
			if (!Util.isEmpty(formvalues))
			{
				serializer.startTag(10295);
				buildTagReferenceKey(serializer, formvalues);
				serializer.endTag();
			}
			if (!Util.isEmpty(cacheETag))
			{
				serializer.startTag(10525);
				serializer.startTag(10261);
				serializer.attribute(2063, "x_etag");
				serializer.text(cacheETag);
				serializer.endTag();
				serializer.endTag();
			}
			serializer.endTag();
		}
	}
}
