using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.j2me.wbxml;

using javaNet.io;
using javaNet.lang;
using String = System.String;
using javaNet.util;

#if MIDP20
using javaNetx.microedition.location;
#endif // MIDP20
#if MIDP11 || MIDP10
using javaNet.microedition.location;
#endif // MIDP11 || MIDP10

namespace com.yahoo.go.app
{
	public sealed partial class SearchManager2 : AbstractManager
	{
		public static readonly Integer INLINE_APPEND_TO_BLOCK = new Integer( 1 );
		public static readonly Integer INLINE_NEW_BLOCK = new Integer( 2 );

		private static bool sm_performSafeSearch = true;

		public void removeCurrentPage()
		{
			lock (this.m_currentSearchSyncObject)
			{
				m_currentPageData = null;
			}
		}

		public static void removeCachedPage(String categoryId, String subCategoryId, Vector reference, Vector formvalues)
		{
			SearchManager2.removeCachedPage(categoryId, subCategoryId, SearchManager2.referenceToString(reference), formvalues);

			// If we have cached landing pages, change the cached time to 0, so that it will be forced to reload next time.
			Vector cachedLandingPages = (Vector)StorageManager.getCacheObject_NE(RMS_KEY_LANDING_PAGES);
			if (cachedLandingPages != null)
			{
				bool modified = false;
				String reference_value = SearchManager2.getValueForKey(KEY_CONTENT_REFERENCE, reference);

				int n = cachedLandingPages.size();
				while (n-- > 0)
				{
					Object[] cachedLandingPage = (Object[])cachedLandingPages.elementAt(n);
					if (Util.isEqual(cachedLandingPage[0], reference_value))
					{
						cachedLandingPage[1] = new Long(0);
						modified = true;
					}
				}

				if (modified)
				{
					StorageManager.storeCacheObject_NE(RMS_KEY_LANDING_PAGES, cachedLandingPages, 1);
				}
			}
		}

		public static void removeCachedPage(String categoryId, String subCategoryId, String reference, Vector formvalues)
		{
			StorageManager.deleteCacheObject_NE(SearchManager2.createRMSKeyForContent(categoryId, subCategoryId, reference, SearchManager2.referenceToString(formvalues)));

			SearchManager2 cm = SearchManager2.getInstance(false);
			if (cm != null)
			{
				cm.removeCachedPageFromHeap(reference);
			}
		}

		private void removeCachedPageFromHeap(String reference)
		{
			lock (this.m_currentSearchSyncObject)
			{
				if (m_cachedContentParts != null)
				{
					int contentDataIndex = m_cachedContentParts.size();
					while (contentDataIndex-- > 0)
					{
						Object[] pageData = (Object[])m_cachedContentParts.elementAt(contentDataIndex);
						if (reference.Equals(SearchManager2.referenceToString((Vector)pageData[6])))
						{
							m_cachedContentParts.removeElementAt(contentDataIndex);
						}
					}
				}
			}
		}

		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(10240);

			serializer.attribute(2049, "" + (id++));
			serializer.attribute(2053, timestamp);
			serializer.attribute(2048, type);
		}

		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(10243);
			serializer.attribute(2048, type);
		}

		private void storeSearchResults(Vector lists, Vector reference)
		{
			// Split over-view from existing result vectors.
			splitOverview(lists, reference);

			m_clusteredSearchResults = lists;
			m_currentSearchParams[7] = reference;

			String searchTerm = (String)m_currentSearchParams[0];
			if (searchTerm == null || searchTerm.Length == 0)
			{
				searchTerm = SearchManager2.getValueForKey(KEY_SEARCH_TERM, reference);
				if (searchTerm != null) m_currentSearchParams[0] = searchTerm;
			}

			object[] loc = Util.parseLOC(reference);
			if (Util.isLocationValid(loc, true))
			{
				m_currentSearchParams[3] = loc;
				m_currentSearchParams[4] = null;
			}

			String date = SearchManager2.getValueForKey(KEY_DATE, reference);
			if (date != null)
			{
				m_currentSearchDate = date;
			}

			m_currentSearchTrackingID = SearchManager2.getValueForKey(KEY_TRACKING_ID, reference);
		}

		// This is used for any generic jobs that don't require any result processing.
		public override void stateChanged(Ticket ticket, int status) 
		{
			returnTicket(ticket, 0, null);
		}

		//
		// View Support Methods
		//
		private bool isExternalViewSupported(String viewId) 
		{
			return true;
		}

		public String findFirstText(Object[] data, String butNotThisOne)
		{
			return findFirstText((Vector)data[7], butNotThisOne);
		}

		public String findFirstText(Vector data, String butNotThisOne)
		{
			if (Util.isEmpty(data))
			{
				return null;
			}

			Enumeration result2Enum = data.elements();
			while (result2Enum.hasMoreElements())
			{
				Object result2Entry = result2Enum.nextElement();
				if (result2Entry is Vector)
				{
					String r = findFirstText((Vector)result2Entry, butNotThisOne);
					if (r != null) return r;
				}
				else if (result2Entry is object[])
				{
					object[] dataAtom = (object[])result2Entry;
					int dataType = ((Integer)dataAtom[0]).intValue();
					String text = null;
					if (dataType == 1)
					{
						text = (String)dataAtom[6];
						if (text != null) text = text.Trim();
						if (!Util.isEmpty(text)
								&& (Util.isEmpty(butNotThisOne) || !text.Equals(butNotThisOne)))
						{
							return text;
						}
					}
					else if (dataType == 3)
					{
						String r;
						r = findFirstText((Vector)dataAtom[7], butNotThisOne);
						if (r != null) return r;
						r = findFirstText((Vector)dataAtom[8], butNotThisOne);
						if (r != null) return r;
						r = findFirstText((Vector)dataAtom[6], butNotThisOne);
						if (r != null) return r;
					}
				}
			}
			return null;
		}

		public byte[] findFirstIcon(Object[] data)
		{
			return findFirstIcon((Vector)data[7]);
		}

		public byte[] findFirstIcon(Vector data)
		{
			if (Util.isEmpty(data))
			{
				return null;
			}

			Enumeration result2Enum = data.elements();
			while (result2Enum.hasMoreElements())
			{
				Object result2Entry = result2Enum.nextElement();
				if (result2Entry is Vector)
				{
					byte[] r = findFirstIcon((Vector)result2Entry);
					if (r != null) return r;
				}
				else if (result2Entry is object[])
				{
					object[] dataAtom = (object[])result2Entry;
					int dataType = ((Integer)dataAtom[0]).intValue();
					object[] iconAtom = null;
					if (dataType == 0)
					{
						iconAtom = dataAtom;
					}
					else if (dataType == 3)
					{
						byte[] icon = findFirstIcon((Vector)dataAtom[7]);
						if (icon != null) return icon;
						icon = findFirstIcon((Vector)dataAtom[8]);
						if (icon != null) return icon;
						icon = findFirstIcon((Vector)dataAtom[6]);
						if (icon != null) return icon;
					}

					// Only take non-inline icon images
					if (iconAtom != null && iconAtom[9] == null)
					{
						Object iconSource = iconAtom[4];
						String size = (String)iconAtom[13];
						if (iconSource is byte[])
						{
							return (byte[])iconSource;
						}
						else if (iconSource is String)
						{
							int[] iconWH = getImageSizeFromString((String)iconAtom[8], ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ);
							int width = iconWH[0];
							int height = iconWH[1];

							if ((width <= ResolutionSkinData.Width_LISQ && height <= ResolutionSkinData.Height_LISQ))
							{
								byte[] imageData = IconManager.checkForCachedImageData((String)iconSource, size, true, null, width, height, false);
								return imageData;
							}
						}
					}
				}
			}
			return null;
		}

		public object[] getRecentList(int type)
		{
			return (object[])StorageManager.getCacheObject_NE(Util.buildString(RMS_KEY_RECENT, new object[] { System.Convert.ToString(type) }));
		}

		public void addToRecentList(int type, bool autoAdd, String icon, String label, String subline, String reference, Vector landingPage)
		{
			// Create new recent item to be added
			object[] newItem = { icon, label, subline, reference };
			// Get old recent item list
			object[] oldList = getRecentList(type);

			object[] newList;

			// There are no old items in the list so create a new recent item list
			if (oldList == null || oldList.Length == 0)
			{
				newList = new object[] { newItem };
			}
			else
			{
				// Check if the new item already exists
				int foundIndex = -1;
				String oldIcon = null;
				int i = oldList.Length;
				while (foundIndex == -1 && i-- > 0)
				{
					object[] oi = (object[])oldList[i];
					// kind of a hack for refinement panel for now, until list supports refs
					if (Util.isEqual(newItem[1], oi[1]) && Util.isEqual(newItem[3], oi[3]))
					{
						oldIcon = (String)oi[0];
						foundIndex = i;
					}
				}

				// If the item already exists and autoAdd is set then we do not need to add it to the recent list
				if (autoAdd && foundIndex != -1)
				{
					if (reference != null && landingPage != null)
					{
						this.addLandingPageToCache(reference, landingPage);
					}
					return;
				}

				// Copy the old icon if the new one is empty
				if (newItem[0] == null && oldIcon != null)
				{
					newItem[0] = oldIcon;
				}

				// Update the list
				if (foundIndex == -1)
				{
					// If the item doesn't exist then create a new list and copy the items into it.
					// Note: The new list will be bigger than the old one
					// In FB works view, colocated entries, on movies
					// History was not being updated because behavior changed for updating ol history from start search
					// (can be fixed later) so history was already chopped to MAX_HISTORY length, so we crashed here.
					int length = System.Math.Min(50, oldList.Length + 1);
					newList = new object[length];
					System.Array.Copy(oldList, 0, newList, 1, length - 1);
				}
				else
				{
					// If the item exists then create a new list and copy the items into it.
					// Note: The new list will be the same size as the old one
					newList = new object[oldList.Length];
					System.Array.Copy(oldList, 0, newList, 1, foundIndex);
					System.Array.Copy(oldList, foundIndex + 1, newList, foundIndex + 1, oldList.Length - foundIndex - 1);
				}
				newList[0] = newItem;
			}

			// Store the new list
			StorageManager.storeCacheObject_NE(Util.buildString(RMS_KEY_RECENT, new object[] { System.Convert.ToString(type) }), newList, 2);
			// If we have a landing page, lets see if we need to add or update our landing pages cache
			if (reference != null && landingPage != null)
			{
				this.addLandingPageToCache(reference, landingPage);
			}
		}

		private void addLandingPageToCache(String reference, Vector landingPage)
		{
			Vector currentLandingPage = new Vector(10, 10);
			for (int i = 0; i < landingPage.size(); i++)
			{
				object[] node = (object[])landingPage.elementAt(i);
				if (((Integer)node[0]).intValue() != 14)
				{
					currentLandingPage.addElement(node);
				}
				else
				{
					object[] newNode = new object[8];
					System.Array.Copy(node, 0, newNode, 0, 8);
					newNode[4] = new Integer(2094);
					currentLandingPage.addElement(newNode);
				}
			}

			Vector cachedLandingPages = (Vector)StorageManager.getCacheObject_NE(RMS_KEY_LANDING_PAGES);

			if (currentLandingPage.size() == 0)
			{
				// Update the date for the entries that are already cached because this means that we cannot get it from the server.
				if (cachedLandingPages != null)
				{
					int n = cachedLandingPages.size();
					while (n-- > 0)
					{
						object[] cachedLandingPage = (object[])cachedLandingPages.elementAt(n);
						if (Util.isEqual(cachedLandingPage[0], reference))
						{
							cachedLandingPage[1] = new Long(javaNet.lang.System.currentTimeMillis());
							break;
						}
					}
				}
			}
			else
			{
				// Create a node to be cached
				object[] node = new object[] { reference, new Long(javaNet.lang.System.currentTimeMillis()), currentLandingPage };
				if (cachedLandingPages == null)
				{
					// No cache, so create one and add the node to it
					cachedLandingPages = new Vector();
					cachedLandingPages.addElement(node);
				}
				else
				{
					// We already have cache, so add the new node
					cachedLandingPages.addElement(node);

					// Remove any entries that are there already with the same reference
					int i = cachedLandingPages.size() - 1;
					while (i-- > 0)
					{
						object[] cachedLandingPage = (object[])cachedLandingPages.elementAt(i);
						if (Util.isEqual(cachedLandingPage[0], reference))
						{
							cachedLandingPages.removeElementAt(i);
						}
					}
				}

				// Maintain a MAX cache of entries
				while (cachedLandingPages.size() > 50)
				{
					cachedLandingPages.removeElementAt(0);
				}

				cachedLandingPages.trimToSize();
			}

			StorageManager.storeCacheObject_NE(RMS_KEY_LANDING_PAGES, cachedLandingPages, 1);
		}

		//
		// Image Support Methods
		//
		public static int[] getImageSizeFromString(String size, int defaultWidth, int defaultHeight)
		{
			if (size != null)
			{
				size = size.ToLower();
			}

			int width = defaultWidth;
			int height = defaultHeight;

			if (!Util.isEmpty(size))
			{
				if (Util.isEqual(IMAGE_SIZE_SISQ, size))
				{
					width = ResolutionSkinData.Width_SISQ;
					height = ResolutionSkinData.Height_SISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_RISQ, size))
				{
					width = ResolutionSkinData.Width_RISQ;
					height = ResolutionSkinData.Height_RISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_LISQ, size))
				{
					width = ResolutionSkinData.Width_LISQ;
					height = ResolutionSkinData.Height_LISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_XISQ, size))
				{
					width = ResolutionSkinData.Width_XISQ;
					height = ResolutionSkinData.Height_XISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_SIWI, size))
				{
					width = ResolutionSkinData.Width_SIWI;
					height = ResolutionSkinData.Height_SIWI;
				}
				else if (Util.isEqual(IMAGE_SIZE_RIWI, size))
				{
					width = ResolutionSkinData.Width_RIWI;
					height = ResolutionSkinData.Height_RIWI;
				}
				else if (Util.isEqual(IMAGE_SIZE_LIWI, size))
				{
					width = ResolutionSkinData.Width_LIWI;
					height = ResolutionSkinData.Height_LIWI;
				}
				else if (Util.isEqual(IMAGE_SIZE_XIWI, size))
				{
					width = ResolutionSkinData.Width_XIWI;
					height = ResolutionSkinData.Height_XIWI;
				}
				else if (Util.isEqual("s", size))
				{
					width = ResolutionSkinData.Width_SISQ;
					height = ResolutionSkinData.Height_SISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_DEPRECATED_SW, size))
				{
					width = ResolutionSkinData.Width_SIWI;
					height = ResolutionSkinData.Height_SIWI;
				}
				else if (Util.isEqual("d", size))
				{
					width = ResolutionSkinData.Width_SIWI;
					height = ResolutionSkinData.Height_SIWI;
				}
				else if (Util.isEqual(IMAGE_SIZE_DEPRECATED_DW, size))
				{
					width = ResolutionSkinData.Width_SIWI;
					height = ResolutionSkinData.Height_SIWI;
				}
				else if (Util.isEqual("m", size))
				{
					width = ResolutionSkinData.Icon_Width_MiniThumb;
					height = ResolutionSkinData.Icon_Height_MiniThumb;
				}
				else if (Util.isEqual(IMAGE_SIZE_DEPRECATED_MW, size))
				{
					width = ResolutionSkinData.Icon_Width_MiniThumb;
					height = ResolutionSkinData.Icon_Height_MiniThumb;
				}
				else if (Util.isEqual("t", size))
				{
					width = ResolutionSkinData.Width_LISQ;
					height = ResolutionSkinData.Height_LISQ;
				}
				else if (Util.isEqual(IMAGE_SIZE_DEPRECATED_TL, size))
				{
					width = ResolutionSkinData.Width_LIWI;
					height = ResolutionSkinData.Height_LIWI;
				}
				else if (Util.isEqual("b", size))
				{
					width = getAdvertisementImageWidth();
					height = getAdvertisementImageHeight();
				}
			}
			return new int[] {width, height};
		}

		//
		// Content View Color Helper Methods
		//
		public static int getColorFromString(String id)
		{
			if (id != null)
			{
				id = id.ToLower();
			}

			if (Util.isEqual(COLOR_ID_GARGOYLE_GREY, id))
			{
				return 0x191919;
			}
			else if (Util.isEqual(COLOR_ID_ASPHALT_GREY, id) || Util.isEqual(COLOR_ID_GREY, id))
			{
				return 0x4D4D4D;
			}
			else if (Util.isEqual(COLOR_ID_ACTION_RED, id) || Util.isEqual(COLOR_ID_RED, id))
			{
				return 0xCC0000;
			}
			else if (Util.isEqual(COLOR_ID_INK_BLUE, id) || Util.isEqual(COLOR_ID_BLUE, id))
			{
				return 0x0B3A87;
			}
			else if (Util.isEqual(COLOR_ID_SKY_BLUE, id))
			{
				return 0x2A61AE;
			}
			else if (Util.isEqual(COLOR_ID_SNOW_WHITE, id) || Util.isEqual(COLOR_ID_WHITE, id))
			{
				return 0xFFFFFF;
			}
			else if (Util.isEqual(COLOR_ID_DARK, id))
			{
				return ResolutionSkinData.panel_landing_pages_dark_background_color;
			}
			else if (Util.isEqual(COLOR_ID_LIGHT, id))
			{
				return ResolutionSkinData.panel_landing_pages_light_background_color;
			}
			else if (Util.isEqual(COLOR_ID_SUBDUED, id))
			{
				return 0x4D4D4D;
			}
			else if (Util.isEqual(COLOR_ID_POSITIVE, id))
			{
				return Util.hex2int(Str.t[1446]);
			}
			else if (Util.isEqual(COLOR_ID_NEGATIVE, id))
			{
				return Util.hex2int(Str.t[1447]);
			}
			else if (Util.isEqual(COLOR_ID_IMPORTANT, id))
			{
				return 0xCC0000;
			}
			return -1;
		}

		public static int[] getColorGradientFromString(String id)
		{
			if (id != null)
			{
				id = id.ToLower();
			}

			if (Util.isEqual(COLOR_GRADIENT_ID_SKY_BLUE, id))
			{
				return new int[] {0x7BAFE5, 0x2D5EB9};
			}
			else if (Util.isEqual(COLOR_GRADIENT_ID_PALE_BLUE, id))
			{
				return new int[] {0xC8DCF0, 0x80B3EA};
			}
			else if (Util.isEqual(COLOR_GRADIENT_ID_FADE_OUT, id))
			{
				return new int[] {0xE1ECF7, 0xFFFFFF};
			}
			else if (Util.isEqual(COLOR_GRADIENT_ID_FADE_IN, id))
			{
				return new int[] {0xFFFFFF, 0xE1ECF7};
			}
			return null;
		}

		public static int getContentTypeFromString(String id, bool bold)
		{
			if (id != null)
			{
				id = id.ToLower();
			}

			if (Util.isEqual(COLOR_ID_GREY, id) || Util.isEqual(COLOR_ID_ASPHALT_GREY, id) ||
				Util.isEqual(COLOR_ID_GARGOYLE_GREY, id))
			{
				return bold ? 19 : 3;
			}
			else if (Util.isEqual(COLOR_ID_RED, id) || Util.isEqual(COLOR_ID_ACTION_RED, id))
			{
				return bold ? 20 : 13;
			}
			else if (Util.isEqual(COLOR_ID_SUBDUED, id))
			{
				return bold ? 19 : 3;
			}
			else if (Util.isEqual(COLOR_ID_POSITIVE, id))
			{
				return bold ? 22 : 18;
			}
			else if (Util.isEqual(COLOR_ID_NEGATIVE, id))
			{
				return bold ? 21 : 17;
			}
			else if (Util.isEqual(COLOR_ID_IMPORTANT, id))
			{
				return bold ? 20 : 13;
			}
			else
			{
				return 0;
			}
		}

		//
		// Util methods.
		//

		public static bool isGetContentTicket(Ticket t)
		{
			return (t.jobID == 2 || t.jobID == 3);
		}

		public static String getWidgetIdFromGetContentTicket(Ticket t)
		{
			return getValueForKey("id", (Vector)t.jobParams[2]);
		}
	}
}
