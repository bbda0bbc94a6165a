using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.io;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
	/// <summary>
	/// Handles search results for local, web, images, and news requests.
	/// This panel builds search requests and passes them to the
	/// SearchManager.  The SearchManager returns results, which are
	/// displayed in a cluster view and result view.
	/// </summary>
	public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
	{
		/// <param name="lec">The line edit control holding the search text.</param>
		/// <param name="parameters">An array holding the search settings (an object[])
		/// and the component that started the search.
		/// </param>
		private void  actionSearch(LineEditControl lec, object[] parameters)
		{
			//------------------------------------------//
			// Figure out what to search.
			//------------------------------------------//
			string rawSearch = lec.getText();
			// Empty search text does nothing, and no state is pushed.
			if (Util.isEmpty(rawSearch))
			{
				return ;
			}
			
			object[] p = (object[]) parameters[ 0];
			Component component = (Component) parameters[ 1];
			
			//  A ONE search has a different history format and a different next view (list, not grid).
			string searchType = (string) p[ 3];
			string styleName = (string) p[ 6];
			string encoding = (string) p[ 7];
			Boolean localByDefault = (Boolean) p[ 8];
			Boolean localOverride = (Boolean) p[ 9];
			string phoneNum = (string) p[ 10];
			string groupID = (string) p[ 11];
			string localMode = (string) p[ 14];
			// Note: Can be null.  Used for local & ONE searches.
			object[] localToSearch = (object[]) p[ 15];
			object[] trackingInfo = (object[]) p[ 16];
			
			// Determine whether to search locally or not.
			if (!Util.isEqual(localOverride, Boolean.TRUE))
			{
				// Allow people to uncheck local search.
				if (component is ButtonControl)
				{
					// An unchecked button gives null, not FALSE. The later checks compare only
					// against TRUE, so both values mean "not local".
					localByDefault = ((ButtonControl) component).getCheck()?Boolean.TRUE:null;
				}
			}
			
			// SEARCH BOX OVERRIDES LOCATION SETTING ON SKIN
			if (Util.isEqual(localMode, "user"))
			{
				if (LocalManager.isEnabled())
				{
					// If LocalManager is disabled, localToSearch keeps the value from the skin
					// settings and a different state is pushed instead.
					localToSearch = LocalManager.getOneSearchLocation();
				}
				else
				{
					smPushState(smCreateUSI("rallalin-yahoo", 30, 0), (int) AFD.NO_ANIM);
				}
			}
			
			
			//------------------------------------------//
			// Complete the search.
			//------------------------------------------//
			if (Util.isEqual(searchType, "onesearch"))
			{
				// The background search with the phonebook list runs only when local search is on
				// and a phone number is present. Otherwise the search is pushed to the UI.
				if (Util.isEqual(localByDefault, Boolean.TRUE) && !Util.isEmpty(phoneNum))
				{
					// Search ONE from background.
					object[] newParams = new object[ 8];
					newParams[ 0] = rawSearch;
					newParams[ 1] = encoding;
					newParams[ 3] = localToSearch;
					newParams[ 4] = Boolean.TRUE;
					
					m_manager.initializeSearch(newParams);
					
					// Show ONE phonebook list.
					object[] oneParams = new object[ 6];
					oneParams[ 0] = phoneNum;
					oneParams[ 1] = groupID;
					oneParams[ 4] = new Long(1L);
					oneParams[ 5] = null;
					smPushState(smCreateUSI(m_widgetID, 2, 4), (int) AFD.NO_ANIM, oneParams);
				}
				else
				{
					// Search ONE.  (search from the UI)
					object[] newParams = new object[ 8];
					newParams[ 1] = encoding;
					newParams[ 3] = localToSearch;
					newParams[ 0] = rawSearch;
					smPushState(smCreateUSI(WIDGET_ID, 1, 4), (int) AFD.NO_ANIM, newParams);
				}
			}
			else
			{
				// Search TSN indirectly.     *** THIS IS UGLY ***
				if (trackingInfo != null)
				{
					// Element 6 holds string[] pairs of {name, value}. A null or empty list is
					// replaced by a fresh one.
					Vector values = (Vector) trackingInfo[ 6];
					StringBuffer buf = new StringBuffer();
					// Remove the query from the tracking info.  We need to put it in the right place.
					if (Util.isEmpty(values))
					{
						values = new Vector();
					}
					else
					{
						Vector newValues = new Vector(values.size() + 5);
						Enumeration e = values.elements();
						while (e.hasMoreElements())
						{
							string[] values2 = (string[]) e.nextElement();
							if (Util.isEqual(values2[ 0], "query"))
							{
								buf.append(values2[ 1]);
							}
							else
							{
								newValues.addElement(values2);
							}
						}
						
						// Get ready to add the new query
						values = newValues;
					}
					
					// Add the query
					if (buf.Length != 0)
					{
						buf.append('&');
					}
					if (styleName == null)
					{
						buf.append("query=");
					}
					else
					{
						buf.append(styleName).append("=");
					}
					// Every appended field ends with '&', so the finished string ends with '&'.
					// For example "query=old&query=pizza+hut&city=Austin&lat=30.2&".
					buf.append(urlEncode(rawSearch)).append('&');
					
					// Add location stuff
					if (localToSearch != null)
					{
						string[] latLon = (string[]) localToSearch[ 0];
						string lat = urlEncode(latLon[ 0]);
						string lon = urlEncode(latLon[ 1]);
						string street = urlEncode((string) localToSearch[ 3]);
						string city = urlEncode((string) localToSearch[ 1]);
						string state = urlEncode((string) localToSearch[ 2]);
						string zip = urlEncode((string) localToSearch[ 6]);
						string country = urlEncode((string) localToSearch[ 4]);
						string csz = urlEncode((string) localToSearch[ 15]);
						
						if (!Util.isEmpty(street))
						{
							buf.append("street=").append(street).append('&');
						}
						if (!Util.isEmpty(city))
						{
							buf.append("city=").append(city).append('&');
						}
						if (!Util.isEmpty(state))
						{
							buf.append("state=").append(state).append('&');
						}
						if (!Util.isEmpty(zip))
						{
							buf.append("zip=").append(zip).append('&');
						}
						if (!Util.isEmpty(country))
						{
							buf.append("country=").append(country).append('&');
						}
						if (!Util.isEmpty(csz))
						{
							buf.append("csz=").append(csz).append('&');
						}
						if (!Util.isEmpty(lat))
						{
							buf.append("lat=").append(lat).append('&');
						}
						if (!Util.isEmpty(lon))
						{
							buf.append("lon=").append(lon).append('&');
						}
					}
					
					Vector valsToPass = values;
					// After the rebuild the list holds exactly one "query" pair, which carries all
					// of buf.
					valsToPass.addElement(new string[]{"query", buf.ToString()});
					
					Integer widgetType = (Integer) trackingInfo[ 3];
					// noUI is true only when element 12 is Boolean.TRUE; a null value or any other
					// value counts as false.
					bool noUI = Util.isEqual(Boolean.TRUE, trackingInfo[ 12]);
					
					// Check against supported widget types.  Basically don't do anything to GO pages.
					if (widgetType != null)
					{
						// Only these two widget types open anything; any other type, or a null
						// one, ends the search with no action.
						if (widgetType.intValue() == 2148)
						{
							actionOpenLinkWidget(trackingInfo, values, null, noUI);
						}
						else if (widgetType.intValue() == 2149)
						{
							actionOpenLinkSnippet(trackingInfo, values, null, noUI);
						}
					}
				}
			}
		}

		/// <summary> Callback from LEC actions on this panel
		/// LEC = LineEditCotrol
		/// </summary>
		public  virtual bool  LEC_commandAction(Command cmd, Displayable disp)
		{
			return false;
		}
		
		/// <summary> Callback from LEC actions on this panel
		/// LEC = LineEditCotrol
		/// </summary>
		public  virtual Command[] LEC_getCommands()
		{
			return null;
		}

		/// <summary> Callback from LEC actions on this panel
		/// LEC = LineEditCotrol
		/// </summary>
		public  virtual bool  LEC_handleKey(int key, int gameAction)
		{
			// Don't do anything
			return false;
		}

		public  virtual void  LEC_stringChanged(string str)
		{
			if (m_currentState == 12)
			{
				Layout l = (Layout) RallaLin.s_navContent.getContent();
				if (l != null)
				{
					int count = l.size();
					// Walking from the end means removeChild never shifts an index that has not
					// been visited yet. The heading also carries ACTION_OPEN_RECENT_ITEM, so it is
					// removed here and re-added by renderRecentList when something matches.
					while (count-- > 0)
					{
						Component c = l.elementAt(count);
						if (c.getActionId() == ACTION_OPEN_RECENT_ITEM)
						{
							l.removeChild(count);
						}
					}
					
					renderRecentList(l, 0, str);
				}
				
				SkinManager.inst().redrawScreen();
			}
		}

        /// <summary>
        /// Saves history for most pages (large list, small list, ONE search pages.)
        /// </summary>
        /// <param name="autoAdd">Whether to add this to your &quot;Recent&quot;
        /// or to save it only if you tag it as a &quot;favourite&quot;.</param>
        /// <param name="phoneNumber">The phone number to save if this is a ONE search result.</param>
        private void addPageToRecentList(bool autoAdd, string phoneNumber)
        {
            Vector results = null;

            object[] reentryData = (object[])PanelController.smGetStateData();

            if (m_currentState == 3)
            {
                object[] data = (object[])PanelController.smGetStateData();
                int selectedCategory = ((Integer)data[9]).intValue();

                if (m_currentPage == null)
                {
                    // Coming back from the cluster view reuses the clustered results. Otherwise
                    // the categorized results are fetched again from the values saved in the state
                    // data.
                    if (PanelController.smGetBackStateUSI() == PanelController.smCreateUSI(WIDGET_ID, 1, 0))
                    {
                        m_currentPage = m_manager.getClusteredSearchResults(null);
                    }
                    else
                    {
                        string searchString = (string)data[5];
                        Vector location = (Vector)data[6];
                        long searchTime = ((Long)data[8]).longValue();
                        m_currentPage = m_manager.getCategorizedSearchResults(null,
                            smCurrentCategory(), smCurrentSubCategory(),
                            location, searchString, searchTime, true);
                    }
                }

                // Regular page, search results
                if (m_currentPage != null)
                {
                    // Take the cluster and get the category... This only works for single category search results
                    object[] clusterLevel = findCluster();
                    object[] resultArray = clusterLevel == null ? null : (object[])clusterLevel[5];

                    // A selectedCategory of -1 means the first cluster. Larger values are clamped
                    // to the last index.
                    int pos = (selectedCategory == -1 || resultArray == null ? 0 : System.Math.Max(0, System.Math.Min(selectedCategory, resultArray.Length - 1)));

                    if (resultArray != null && resultArray.Length > pos)
                    {
                        object[] cluster = (object[])resultArray[pos];
                        results = (Vector)cluster[5];
                    }
                }
            }
            else if (m_currentState == 5)
            {
                results = (Vector)reentryData[5];
            }
            else if (m_currentState == 4)
            {
                results = m_manager.getContent(null,
                    smCurrentCategory(),
                    smCurrentSubCategory(),
                    (Vector)reentryData[5],
                    (Vector)reentryData[9],
                    true,
                    true);
            }

            // This history is mostly the same as favourites for local/Weather.
            m_manager.addToRecentList(((Integer)m_pageId[0]).intValue(), autoAdd,
                (string)m_pageId[2], (string)m_pageId[3],
                phoneNumber == null ? (string)m_pageId[4] : phoneNumber,
                (string)m_pageId[5], results);
        }

		private Layout createLayoutAddressBook()
		{
			Layout layout = new Layout();
			DropDownControl2 d2 = new DropDownControl2("", 0, 2, (FTIControl) null, LineEditControl.INPUT_STANDARD | LineEditControl.INPUT_NUMBERS | LineEditControl.FLAG_SEARCHBUTTON);
			
			Command[] commandList;
			
			// If in empty mode savekey is visible
			if (SkinMenuBar.isCSKLabelHidden())
			{
				// When the CSK label is hidden, the command keeps a reference to the layout that
				// owns it.
				CommandEx cmdEx = (CommandEx) id2cmdEx(65565, 0);
				cmdEx.m_owner_layout = layout;
				commandList = new Command[]{cmdEx};
			}
			else
			{
				commandList = id2cmd(new int[]{65565});
			}
			
			commandList = addCmdToArr(commandList, id2cmd(CID_BACK));
			if (!PhoneConstants.BBMenuStyle)
			{
				if (!Fonts.useNativeInput())
				{
					commandList = addCmdToArr(commandList, new CommandEx(Str.t[ 13], 4, 2, 0));
				}
				else
				{
					commandList = addCmdToArr(commandList, new CommandEx(Str.t[ 13], 1, 2, - 1));
				}
			}
			
			d2.setCommandHandling(commandList, this);
			d2.setObserver(this, true);
			layout.addChild(d2);
			renderRecentList(layout, 0, null);

			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(new Command[]{id2cmd(CID_BACK)});
			// Index 1 is the first item after the drop-down at index 0, which is the recent-list
			// heading when recent items exist.
			layout.selectItem(1);
			
			return layout;
		}

		private void renderRecentList(Layout l, int listId, string filter)
		{
			object[] recentItems = m_manager.getRecentList(listId);
			if (recentItems == null)
			{
				return ;
			}
			
			Vector recentList = new Vector(recentItems.Length);
			if (filter == null || filter.Length == 0)
			{
				for (int i = 0; i < recentItems.Length; i++)
				{
					recentList.addElement(recentItems[ i]);
				}
			}
			else
			{
				for (int i = 0; i < recentItems.Length; i++)
				{
					object[] recentItem = (object[]) recentItems[ i];
					string searchString = (string) recentItem[ 1];
					if (searchString == null)
					{
						continue;
					}
					
					string[] toks = Util.split(searchString, ' ');
					int j = toks.Length;
					// The filter matches the start of any space-separated word, ignoring case. For
					// example "pi" matches "cheap pizza". The break stops an item from being added
					// twice when several words match.
					while (j-- > 0)
					{
						if (toks[ j].ToLower().StartsWith(filter.ToLower()))
						{
							recentList.addElement(recentItem);
							break;
						}
					}
				}
			}
			
			// When nothing matches, no heading is added, so the list section disappears
			// completely.
			if (recentList.size() == 0)
			{
				return ;
			}
			
			// Add heading
			l.addHeadingText(Str.t[ 504]).setActionId(ACTION_OPEN_RECENT_ITEM);
			
			// Add recent items
			Enumeration e = recentList.elements();
			while (e.hasMoreElements())
			{
				object[] item = (object[]) e.nextElement();
				
				string metaData = (string) item[ 0];
				string search = (string) item[ 1];
				string dateStr = (string) item[ 2];
				
				object[] lines = SearchManager2.buildItemMarkup(0, search, dateStr, null, null, null, null, false);
				
				string searchString = (string) lines[ 0];
				ImageHolder[] moreInfoLine = (ImageHolder[]) lines[ 1];
				if (searchString.Length > 0)
				{
					if (metaData == null)
					{
						metaData = "yicon://misc/favourite";
					}
					ImageHolder icon = buildImageHolder(metaData, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, null, true, false, false);
					
					// Create the "FTI"
					FTIControl cc = createListStyleFTI(searchString, 2, icon, moreInfoLine, null, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, true, - 1, - 1);
					cc.setActionId(ACTION_OPEN_RECENT_ITEM);
					cc.setAttribute(item);
					cc.setLinkCommand(id2cmd(65560));
					l.addChild(cc);
				}
			}
			
			l.update();
		}

		public  override string getWidgetId()
		{
			return (WIDGET_ID);
		}

		/// <summary>
		/// Converts a search phrase or URI into the appropriate format for
		/// typing it into a search engine.  Characters beyond ASCII are encoded as UTF-8.
		/// </summary>
		/// <param name="s">s The phrase to search for.</param>
		/// <returns>Some value for a URL of what to search.</returns>
		private static string urlEncode(string s)
		{
			// A null or empty input is returned unchanged. Callers then drop that field through
			// their own isEmpty checks.
			if (Util.isEmpty(s))
			{
				return s;
			}
			int length = s.Length;
			StringBuffer buffer = new StringBuffer(length + 10);
			for (int i = 0; i < length; i++)
			{
				// Each UTF-16 unit is sent as its UTF-8 bytes in %XX form. For example 'é' (0xE9)
				// gives 0xC0|3 and 0x80|0x29, so "%C3%A9". '€' (0x20AC) gives "%E2%82%AC".
				int ch = (int)s[ i];
				if ('A' <= ch && ch <= 'Z' || 'a' <= ch && ch <= 'z' || '0' <= ch && ch <= '9')
				{
					buffer.append((char) ch);
				}
				else if (ch == ' ')
				{
					// A space becomes '+' rather than "%20", so the output follows form encoding.
					buffer.append('+');
				}
				else if (ch == '-' || ch == '_' || ch == '.' || ch == '!' || ch == '~' || ch == '*' || ch == '\'' || ch == '(' || ch == ')')
				{
					buffer.append((char) ch);
				}
				else if (ch <= 0x7F)
				{
					// Fake a byte out of a standard char.  This may break on certain characters,
					// which would need to be removed properly.
					encodeHex(buffer, ch);
				}
				else if (ch <= 0x07FF)
				{
					// Two bytes
					encodeHex(buffer, (0xC0 | ch >> 6));
					encodeHex(buffer, (0x80 | ch & 0x3F));
				}
				else
				{
					// Three bytes
					encodeHex(buffer, (0xE0 | ch >> 12));
					encodeHex(buffer, (0x80 | (ch >> 6 & 0x3F)));
					encodeHex(buffer, (0x80 | ch & 0x3F));
				}
			}
			
			return buffer.ToString();
		}

		/// <summary> Encodes a character by putting it into hexadecimal.</summary>
		/// <param name="buffer">The buffer to use.</param>
		/// <param name="ch">The character's ordinal value.</param>
		private static void encodeHex(StringBuffer buffer, int ch)
		{
			buffer.append('%');
			// The high nibble is written first, then the low one. For example '/' (0x2F) becomes
			// "%2F". Util.HEX_CHARS must hold at least 16 entries.
			buffer.append(Util.HEX_CHARS[ch >> 4 & 0xF]);
			buffer.append(Util.HEX_CHARS[ch & 0xF]);
		}

		/// <summary>
		/// Create appropriate tracking data for the back-end systems.
		/// </summary>
		/// <param name="gooscid">Content ID to track to the back-end systems.</param>
		/// <param name="goosciid">Configuration ID to track to the back-end systems.</param>
		/// <param name="goosclid">Cluster ID to track to the back-end systems.</param>
		/// <param name="goosc">Source Content to track to the back-end systems.</param>
		/// <param name="spaceid">the Ad SpaceID to track to the back-end systems.</param>
		/// <returns>The data, as an array of &quot;key=value&quot; strings, or null if there is none.</returns>
		private static string[] createTrackingData(string gooscid, string goosciid, string goosclid, string goosc, string spaceid)
		{
			// No track
			int count = 0;
			// The first pass counts the fields so the array is sized exactly. The second pass
			// fills it in the same fixed order: gooscid, goosciid, goosclid, goosc, spaceid.
			if (!Util.isEmpty(gooscid))
			{
				count++;
			}
			if (!Util.isEmpty(goosciid))
			{
				count++;
			}
			if (!Util.isEmpty(goosclid))
			{
				count++;
			}
			if (!Util.isEmpty(goosc))
			{
				count++;
			}
			if (!Util.isEmpty(spaceid))
			{
				count++;
			}
			
			if (count == 0)
			{
				// When every field is empty, the result is null rather than an empty array.
				return null;
			}
			
			string[] values = new string[count];
			count = 0;
			if (!Util.isEmpty(gooscid))
			{
				values[ count++] = "gooscid=" + gooscid;
			}
			if (!Util.isEmpty(goosciid))
			{
				values[ count++] = "goosciid=" + goosciid;
			}
			if (!Util.isEmpty(goosclid))
			{
				values[ count++] = "goosclid=" + goosclid;
			}
			if (!Util.isEmpty(goosc))
			{
				values[ count++] = "goosc=" + goosc;
			}
			if (!Util.isEmpty(spaceid))
			{
				values[ count++] = "spaceid=" + spaceid;
			}
			
			return values;
		}

		/// <summary> Sets one or more tracking data based on the location.
		/// Handles a null or empty baseID
		/// 
		/// </summary>
		/// <param name="location">The location that might be null.
		/// </param>
		/// <param name="values">List of tuples to add to.
		/// </param>
		/// <param name="baseID">Base name of the value to set, e.g., &quot;homeZip.&quot;  Typically goes before "latitude," etc.
		/// </param>
		private static void  serializeLocation(object[] location, Vector values, string baseID)
		{
			// All seven fields are always added, with nulls turned into "", so the list shape does
			// not depend on which fields are present.
			if (location == null)
			{
				location = new object[7];
			}
			string[] latLon = (string[]) location[ 0];
			serializeLocationField(values, "latitude", latLon == null?null:latLon[ 0], baseID);
			serializeLocationField(values, "longitude", latLon == null?null:latLon[ 1], baseID);
			serializeLocationField(values, "street", (string) location[ 3], baseID);
			serializeLocationField(values, "city", (string) location[ 1], baseID);
			serializeLocationField(values, "state", (string) location[ 2], baseID);
			serializeLocationField(values, "zip", (string) location[ 6], baseID);
			serializeLocationField(values, "country", (string) location[ 4], baseID);
		}


		/// <summary> Serializes a single field in a location for tracking.
		/// Handles nulls and empty base strings.
		/// 
		/// </summary>
		/// <param name="values">List of tuples to add to.
		/// </param>
		/// <param name="name">The name of the value to set
		/// </param>
		/// <param name="value_Renamed">Potentially null.
		/// </param>
		/// <param name="baseID">Base name of the value to set, e.g., &quot;homeZip.&quot;
		/// </param>
		private static void  serializeLocationField(Vector values, string name, string value_Renamed, string baseID)
		{
			if (value_Renamed == null)
			{
				value_Renamed = "";
			}
			
			if (Util.isEmpty(baseID))
			{
				values.addElement(new string[]{name, value_Renamed});
			}
			else
			{
				// A baseID is joined with '-'. For example "homeZip" with "latitude" gives
				// "homeZip-latitude".
				values.addElement(new string[]{baseID + "-" + name, value_Renamed});
			}
		}
	}
}
