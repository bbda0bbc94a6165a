/*
 * Builds the panel's getting-around, route-traffic and traffic-alert detail screens as Layouts of
 * FTIControl rows, whose action ids and link commands come back to this panel as command and
 * layout listener. Each screen reads its input from the current state's data, and the
 * route-traffic screen writes fetched alerts back into it so the detail screen can read the first
 * alert. Map searches go through a searching dialog and a push or replace of state 17. GPS work
 * runs on one-time UI timer tasks whose code in userdata[1] is dispatched by executeTimer. Traffic
 * alerts and location arrays can also be turned into 14-slot POI arrays.
 */
using com.yahoo.go;
using com.yahoo.go.app;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javax.microedition.lcdui;
using javaNet.lang;
using javaNet.util;
using FTIControl = com.yahoo.go.skinui.FTIControl;
namespace com.yahoo.go.app {
	public partial class LocalPanel2 : PanelController, com.yahoo.go.skinui.ILayoutListener, com.yahoo.go.app.ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener {
#region panel state handling methods
		/// <summary>
		/// State data caches the saved routes. Null means nothing is cached yet, so they are
		/// fetched with a user ticket and stored for later rebuilds. If the fetch itself returns
		/// null, the cache stays null and the next build fetches again.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreen_GettingAround() {
			object[] savedRoutes = (object[])smGetStateData();
			// Paired with endIcons just before the single return, so every icon request made while
			// building this screen falls inside the bracket.
			this.m_Manager.beginIcons();
			if (savedRoutes == null) { // first time, we should ask manager to search saved routes
				Ticket t0 = Ticket.getUserTicket(4);
				savedRoutes = m_Manager.getSavedRoutes(t0);
				smSetStateData(savedRoutes);
			}
			com.yahoo.go.skinui.Layout cont = new com.yahoo.go.skinui.Layout();
			// Title: Widget - Local
			cont.addHeadingText(Str.t[209]);
			// My Current Location
			object[] loc = null;
			// The current-location row shows the last GPS fix in automatic GPS mode and the search
			// location otherwise.
			if (LocalManager.IsAutomaticGPSState()) {
				loc = LocalManager.getLastKnownGPSPosition();
			} else {
				loc = LocalManager.getSearchLocation();
			}
			com.yahoo.go.skinui.ImageHolder img = IconManager.getImageHolder("yicon://driving/incident_construction"
				, null, null, com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ, false, true);
			// A null address is rendered as an empty string, so the row still gets its second line
			// from Str.t[1047]. The address lookup is simply called twice rather than cached.
			com.yahoo.go.skinui.FTIControl todayP1 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + (Util.getAddressFromLoc(loc, 23) != null ? Util.getAddressFromLoc(loc, 23) : "") + "\n" + getEscaped("F:0") + Str.t[1047], new object[] { img }, 2, -1, 1025);
			todayP1.setActionId(1);
			todayP1.setLinkCommand(id2cmd(65558));
			cont.addChild(todayP1);

			// Saved Routes
			img = IconManager.getImageHolder("yicon://driving/routes_favourites", null, null, com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ, false, true);
			string _title = "";
			com.yahoo.go.skinui.FTIControl todayP2 = null;
			// The saved-routes row takes one of three forms: while fetching it has no action id;
			// with a null or empty list it gets action 2; otherwise it gets action 3 and a title
			// built with the route count. For example, 3 saved routes pass "3" into the format
			// string.
			if (m_Manager.isFetchingSavedRoutes) {
				_title = Str.t[85];
				todayP2 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[1062], new object[] { img }, 2, -1, STATEFLAG_HIDE_ONESEARCH);
				todayP2.setVerticalAlignment(3);
			} else if (savedRoutes == null || savedRoutes.Length <= 0) {
				_title = Str.t[1014];
				todayP2 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[1062] + "\n" + getEscaped("F:0") + _title, new object[] { img }, 2, -1, 1025);
				todayP2.setActionId(2);
			} else {
				_title = Util.buildString(Str.t[STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT], new object[] { String.valueOf(savedRoutes.Length) });
				todayP2 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[210] + "\n" + getEscaped("F:0") + _title, new object[] { img }, 2, -1, 1025);
				todayP2.setActionId(3);
			}
			todayP2.setLinkCommand(id2cmd(65558));
			cont.addChild(todayP2);
			// Only while the fetch is running is an updating indicator added under the row.
			if (m_Manager.isFetchingSavedRoutes) {
				cont.addChild(FTIControl.getUpdateControl(Str.t[85]));
			}

			// Round trip or mid points
			cont.addHeadingText(Str.t[1046]);

			// The three trip rows use server icons and carry action ids 4, 5 and 9 for the command
			// handler.
			img = m_Manager.getIconFromServer("yicon://action/car", true);
			com.yahoo.go.skinui.FTIControl todayP3 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[774], new object[] { img }, 2, -1, 1);
			todayP3.setActionId(4);
			todayP3.setVerticalAlignment(3);
			cont.addChild(todayP3);

			img = m_Manager.getIconFromServer("yicon://action/location", true);
			com.yahoo.go.skinui.FTIControl todayP4 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[1061], new object[] { img }, 2, -1, 1025);
			todayP4.setActionId(5);
			todayP4.setVerticalAlignment(3);
			cont.addChild(todayP4);

			img = m_Manager.getIconFromServer("yicon://action/rate", true);
			com.yahoo.go.skinui.FTIControl todayP5 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[1045], new object[] { img }, 2, -1, 1025);
			todayP5.setActionId(9);
			todayP5.setVerticalAlignment(3);
			cont.addChild(todayP5);

			cont.setLayoutListener(this);
			cont.setCommandListener(this);
			// The centre soft key id is OR'd with COK so a single command carries both the label
			// and the OK meaning.
			cont.setCommands(id2cmd(new int[] { com.yahoo.go.util.Util.getCSKStringID() | COK, CID_BACK }));
			m_Manager.endIcons();
			return cont;
		} // createScreen_GettingAround
		
		/// <summary>
		/// State data slots used here: [1] is the alert Vector, [3] the first alert, and [5] the
		/// selected route, whose [1] and [2] are its origin and destination locations. When
		/// m_refreshFlag is set, the current page is refetched with ticket 11 and this panel as
		/// listener. Slot 3 is updated only when the new Vector is non-empty, so an empty result
		/// leaves the previous first alert in place.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreen_MyRoutes_Traffic() {
			string route_icon_url = "";
			com.yahoo.go.skinui.ImageHolder route_icon = null;
			object[] curMyRoute = (object[])smGetStateData();
			this.m_Manager.beginIcons();
			if (m_refreshFlag) {
				Ticket t3 = Ticket.getUserTicket(11);
				javaNet.util.Vector v = null;
				// The second argument is true in every state except 8.
				curMyRoute[1] = (v = m_Manager.getTrafficAlerts(t3, (m_currentState != 8), m_traffic_current_page, false, this));
				if (v != null && v.size() > 0) {
					curMyRoute[3] = v.firstElement();
				}
			}
			com.yahoo.go.skinui.Layout cont = new com.yahoo.go.skinui.Layout();
			cont.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
			object[] selectedRoute = (object[])curMyRoute[5];
			// In state 8 the heading is the current location name and the route rows are skipped.
			// Otherwise a non-empty selected route gives an "origin -> destination" heading, saved
			// in m_RouteName, and a map button with action 7.
			if (m_currentState == 8) {
				cont.addHeadingText(getLocationName(LocalManager.IsAutomaticGPSState() ? LocalManager.getLastKnownGPSPosition() : LocalManager.getSearchLocation()));
			} else if ( selectedRoute != null &&  selectedRoute.Length > 0) {
				javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer((javaNet.lang.String)Util.getAddressFromLoc((object[])selectedRoute[1], 17));
				sb.append(" -> ");
				sb.append(Util.getAddressFromLoc((object[])selectedRoute[2], 17));
				m_RouteName = sb.ToString();
				cont.addHeadingText(m_RouteName);
				FTIControl directMapBtn = new FTIControl(Str.t[1022], null, 0, -1, 1);
				directMapBtn.setActionId(7);
				cont.addChild(directMapBtn);
			}
			if (m_currentState != 8) {
				cont.addHeadingText(Str.t[1059]);
			}
			// Alerts count as available only when slot 1 holds a Vector with at least one element.
			// Everything else, including null, falls through to the info-text branch.
			bool trafficAlertsAvailable = curMyRoute[1] != null && ((javaNet.util.Vector)curMyRoute[1]).size() > 0;
			bool errMsgVisible = false;
			if (trafficAlertsAvailable) {
				FTIControl locTitle = new FTIControl(Str.t[207] + getEscaped("I:0"), new com.yahoo.go.skinui.ImageHolder[] { m_arrowImg }, 0, -1, 1);
				locTitle.setHorizontalAlignment(2);
				locTitle.setActionId(5);
				cont.addChild(locTitle);
				// Each alert array supplies [0] as the first line, [3] as the second, [2] as the
				// severity code and [5] as the end time in a decimal string. Long.parseLong throws
				// if [5] is not numeric.
				Enumeration alertsEnum = ((javaNet.util.Vector)curMyRoute[1]).elements();
				while (alertsEnum.hasMoreElements()) {
					object[] o = (object[])alertsEnum.nextElement();
					long estEndTime = Long.parseLong((string)o[5]);
					// The two values of the server-time-to-end-time difference fill the two
					// placeholders of Str.t[1049] below.
					int[] diff = m_Manager.getDiffTime(m_Manager.getTrafficServerTime(), estEndTime);
					string severity = (string)o[2];
					object[] eachSeverityResult = m_Manager.getSeverityMapping(severity);
					com.yahoo.go.skinui.ImageHolder imgH = null;
					// An unknown severity leaves imgH null, so the row is built with a null image
					// entry.
					if (eachSeverityResult != null) {
						imgH = IconManager.getImageHolder(
							((com.yahoo.go.app.protocol.AbstractManager.ImageItem1)eachSeverityResult[1]).getIconURL(), null, null,
							com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ,
							com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ, false, true);
					}
					javaNet.lang.StringBuffer sb2 = new javaNet.lang.StringBuffer((javaNet.lang.String)"{i:0}");
					sb2.append("{S:1}");
					sb2.append(o[0]);
					sb2.append("{S0}");
					sb2.append("\n");
					sb2.append("{F:0}");
					sb2.append("{S:1}");
					sb2.append(o[3]);
					sb2.append("{S0}");
					sb2.append("\n");
					sb2.append("{S:1}");
					// The third line is coloured with skin colour 3, written in hex inside an
					// {FC:...} token.
					sb2.append("{FC:" + javaNet.lang.Integer.toHexString(com.yahoo.go.skinui.Fonts.getSkinColor(3)) + "}");
					sb2.append(Util.buildString(Str.t[1049] , new object[] {String.valueOf(diff[0]), String.valueOf(diff[1])}));
					sb2.append("{S0}");
					com.yahoo.go.skinui.FTIControl todayP3 = new com.yahoo.go.skinui.FTIControl(sb2.ToString(), new com.yahoo.go.skinui.ImageHolder[] { imgH},
						0, -1, 1281);
					todayP3.setVerticalAlignment(3);
					todayP3.setImageMargins(0,  com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R, -1, -1);
					todayP3.setMargins(0, -1, -1, -1);
					// The whole alert array is attached to the row so the action 21 handler can
					// recover which alert was chosen.
					todayP3.setAttribute(o);
					todayP3.setActionId(21);
					todayP3.setLinkCommand(id2cmd(65558));
					cont.addChild(getSpacer(1, true));
					cont.addChild(todayP3);
				} // while
				// A "more" row appears while alerts remain beyond the pages shown. For example,
				// with 12 alerts and 5 per page, page 1 gives 12 > 5 and shows it, while page 3
				// gives 12 > 15 and hides it.
				if (m_Manager.getTotalTrafficAlertsCount() > m_traffic_current_page * m_Manager.TRAFFIC_MAX_PER_PAGE) {
					FTIControl todayP4 = new com.yahoo.go.skinui.FTIControl(Str.t[195] + "\u001BI:0\u001B", new com.yahoo.go.skinui.ImageHolder[] { m_arrowImg }, 0, -1, 1);
					todayP4.setHorizontalAlignment(2);
					todayP4.setActionId(8);
					cont.addChild(todayP4);
				}
			} else {
				// With no alerts, m_trafficAlertInfoText is shown instead. When it equals the
				// updating string Str.t[85], an animated update control is used in place of plain
				// text.
				errMsgVisible = true;
				FTIControl todayP5 = null;
				if (m_trafficAlertInfoText.Equals(Str.t[85])) {
					if (m_currentState != 8) {
						m_trafficAlertInfoText = Str.t[85]; // Updating
					}
					todayP5 = FTIControl.getUpdateControl(m_trafficAlertInfoText);
				} else {
					todayP5 = new com.yahoo.go.skinui.FTIControl(m_trafficAlertInfoText, null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
				}
				cont.addChild(todayP5);
			}

			// Outside state 8 the route management rows are added (create 2, drive 4, delete 6),
			// and errMsgVisible is reset so the OK command comes back.
			if (m_currentState != 8) {
				errMsgVisible = false;
				cont.addHeadingText(Str.t[1044]);

				route_icon_url = "yicon://action/add";
				route_icon = m_Manager.getIconFromServer(route_icon_url, true);
				
				FTIControl trafficCreate = new FTIControl(getEscaped("i:0") + Str.t[1026], new com.yahoo.go.skinui.ImageHolder[] { route_icon }, 2, -1, 1);
				trafficCreate.setActionId(2);
				trafficCreate.setVerticalAlignment(3);
				cont.addChild(trafficCreate);
				cont.addChild(getSpacer(1, true));

				route_icon_url = "yicon://action/car";
				route_icon = m_Manager.getIconFromServer(route_icon_url, true);
				FTIControl trafficDrive = new FTIControl(getEscaped("i:0") + Str.t[774], new com.yahoo.go.skinui.ImageHolder[] { route_icon }, 2, -1, 1);
				trafficDrive.setActionId(4);
				trafficDrive.setVerticalAlignment(3);
				cont.addChild(trafficDrive);
				cont.addChild(getSpacer(1, true));

				route_icon_url = "yicon://action/delete";
				route_icon = m_Manager.getIconFromServer(route_icon_url, true);
				FTIControl trafficDelete = new FTIControl(getEscaped("i:0") + Str.t[1028], new com.yahoo.go.skinui.ImageHolder[] { route_icon }, 2, -1, 1);
				trafficDelete.setActionId(6);
				trafficDelete.setVerticalAlignment(3);
				cont.addChild(trafficDelete);
			}

			cont.setLayoutListener(this);
			cont.setCommandListener(this);
			// Command 734 and back are always present. OK is added only when no info message was
			// left as the screen's sole content.
			cont.setCommands(id2cmd(errMsgVisible ? new int[] { 734, CID_BACK } : new int[] { 734, Util.getCSKStringID() | COK, CID_BACK }));
			m_Manager.endIcons();
			return cont;
		}
#endregion
		
#region helper methods
		public static string getEscaped(string text) {
			return "\u001b" + text + "\u001b";
		}

		private com.yahoo.go.skinui.SpacerControl getSpacer(int height, bool isVisible) {
			com.yahoo.go.skinui.SpacerControl spacer = new com.yahoo.go.skinui.SpacerControl();
			spacer.setLineHeight(height);
			spacer.setVisibility(isVisible);
			return spacer;
		}
		/// <summary>
		/// Returns "-" for a null or empty location. Otherwise it returns slot 5, falling back to
		/// slot 1 when slot 5 is null or empty.
		/// </summary>
		private string getLocationName(object[] loc) {
			if (loc == null || loc.Length == 0) {
				return "-";
			}
			string name = (string)loc[5];
			if (name == null || name.Length == 0) {
				name = (string)loc[1];
			}
			return name;
		}

		/// <summary>
		/// Looks up local's TrafficAlert cache and create POI obj array
		/// </summary>
		/// <returns> POI object array </returns>
		private object[] createPOIObjFromTrafficAlertObj() {
			// An offline ticket is used, so the alerts come from the manager's cache for the
			// current page.
			Ticket t = Ticket.createOfflineTicket();
			return createPOIObjFromTrafficAlertObj(m_Manager.getTrafficAlerts(t, m_currentState == 9, m_traffic_current_page, false, this));
		}
		/// <summary> POI obj array </summary>
		private object[] createPOIObjFromTrafficAlertObj(javaNet.util.Vector trafficAlerts) {
			// The result has exactly one POI per alert. Slot 0 becomes "traffic-alert_" plus the
			// severity, and 1, 2 and 4 take the alert's [0], [3] and [1]. Every other slot stays
			// null.
			object[] res = new object[trafficAlerts.size()];
			Enumeration enu = trafficAlerts.elements();
			int idx = 0;
			while (enu.hasMoreElements()) {
				object[] poiObj = new object[14];
				object[] o = (object[])enu.nextElement();
				poiObj[1] = o[0];
				poiObj[2] = o[3];
				poiObj[4] = o[1];
				poiObj[0] = "traffic-alert_" + o[2];
				res[idx++] = poiObj;
			}
			return res;
		}
		/// <summary>
		/// copy LOCATION_OBJ[17] to POI_OBJ[14] 
		/// </summary>
		/// <returns> POI object array </returns>
		private object[] createPOIObjFromLocationObj(object[] locations) {
			// Null input returns null. Two passes are made: the first counts entries with a
			// non-null, valid lat/lon in slot 0 so the array is sized exactly, and the second
			// copies them. For example, 5 locations with 2 invalid give a 3-element array. Each
			// entry must itself be an object[] or the casts throw.
			if (locations == null) {
				return null;
			}
			int count = 0;
			int i;
			for (i = 0; i < locations.Length; i++) {
				if (((object[])locations[i])[0] != null && validLatLon((string[])((object[])locations[i])[0])) {
					count++;
				}
			}
			object[] poiObjArray = new object[count];
			int j = 0;
			for (int k = 0; k < locations.Length; k++) {
				if (((object[])locations[k])[0] != null && validLatLon((string[])((object[])locations[k])[0])) {
					object[] poiObj = new object[14];
					poiObj[1] = ((object[])locations[k])[5];
					poiObj[2] = ((object[])locations[k])[3];
					poiObj[4] = ((object[])locations[k])[0];
					poiObj[3] = ((object[])locations[k])[1];
					poiObj[13] = ((object[])locations[k])[16];
					poiObj[0] = "local";
					poiObjArray[j++] = poiObj;
				}
			} // for
			return poiObjArray;
		} // createPOIObjFromLocationObj

		/// <summary>
		/// Only the first two strings are read. Validity is whatever GeoPoint.isValid reports for
		/// them.
		/// </summary>
		private bool validLatLon(string[] latlon) {
			com.yahoo.maps.GeoPoint geo = new com.yahoo.maps.GeoPoint(latlon[0], latlon[1], -1);
			return geo.isValid();
		}
#endregion
		
#region traffic alert detail view of widget mode
		/// <summary>
		/// State data slot 3 holds the alert shown here: [0] title, [2] severity, [3] description,
		/// [4] direction, [5] end time, [6] start time. The severity mapping supplies an icon at
		/// [1] and a label at [3]; the direction mapping supplies a label at [1].
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreen_TrafficDetail() {
			object[] alertType = null;
			object[] direction = null;
			object[] curAlert = (object[])smGetStateData();
			if (((object[])curAlert[3])[2] != null) {
				alertType = m_Manager.getSeverityMapping((string)((object[])curAlert[3])[2]);
			}
			if (((object[])curAlert[3])[4] != null) {
				direction = m_Manager.getDirectionMapping((string)((object[])curAlert[3])[4]);
			}
			com.yahoo.go.skinui.Layout cont = new com.yahoo.go.skinui.Layout();
			com.yahoo.go.skinui.ImageHolder img = null;
			if (alertType != null) {
				img = IconManager.getImageHolder(((com.yahoo.go.app.protocol.AbstractManager.ImageItem1)alertType[1]).getIconURL(), com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ);
			}
			

			com.yahoo.go.skinui.FTIControl trafficP1 = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + ((object[])curAlert[3])[0] + "\n", new object[] { img }, 2, -1, STATEFLAG_HIDE_ONESEARCH);
			cont.addChild(trafficP1);
			com.yahoo.go.skinui.FTIControl trafficP2 = new com.yahoo.go.skinui.FTIControl(Str.t[184] + "\n", new object[] { img }, 2, com.yahoo.go.skinui.ResolutionSkinData.panel_all_header_background_color, STATEFLAG_HIDE_ONESEARCH);
			cont.addChild(trafficP2);
			com.yahoo.go.skinui.FTIControl trafficP3 = new com.yahoo.go.skinui.FTIControl(((object[])curAlert[3])[3] + "\n", null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
			cont.addChild(trafficP3);
			// Alert type 
			if (alertType != null) {
				com.yahoo.go.skinui.FTIControl trafficP4 = new com.yahoo.go.skinui.FTIControl(Str.t[206] + getEscaped("F:0") + (string)alertType[3] + "\n", null, 2, -1, STATEFLAG_HIDE_ONESEARCH);
				cont.addChild(trafficP4);
			}
			// Direction
			if (direction != null) {
				com.yahoo.go.skinui.FTIControl trafficP5 = new com.yahoo.go.skinui.FTIControl(Str.t[185] + getEscaped("F:0") + (string)direction[1] + "\n", null, 2, -1, STATEFLAG_HIDE_ONESEARCH);
				cont.addChild(trafficP5);
			}
			// Both times are decimal strings parsed with Long.parseLong, so a non-numeric value
			// throws while the screen is built.
			long estEndTime = Long.parseLong((string)((object[])curAlert[3])[5]);
			int[] estEndTimeDiff = m_Manager.getDiffTime(m_Manager.getTrafficServerTime(), estEndTime);
			com.yahoo.go.skinui.FTIControl trafficP6 = new com.yahoo.go.skinui.FTIControl(Util.buildString(Str.t[1048], new object[] { String.valueOf(estEndTimeDiff[0]), String.valueOf(estEndTimeDiff[1]) }), null, 0, -1, 768);
			cont.addChild(trafficP6);
			long startTime = Long.parseLong((string)((object[])curAlert[3])[6]);
			// The arguments are in the opposite order from the end-time call, measuring from the
			// start time to server time. The second value is padded to two digits, so 5 becomes
			// "05" and 12 stays "12".
			int[] startTimeDiff = m_Manager.getDiffTime(startTime, m_Manager.getTrafficServerTime());
			com.yahoo.go.skinui.FTIControl trafficP7 = new com.yahoo.go.skinui.FTIControl(Util.buildString(Str.t[189], new string[] { (string)String.valueOf(startTimeDiff[0]), (startTimeDiff[1] < 10) ? (string)new String("0" + startTimeDiff[1]) : (string)String.valueOf(startTimeDiff[1]) }), null, 0, -1, 768);
			cont.addChild(trafficP7);
			com.yahoo.go.skinui.ImageHolder directMeImg = IconManager.getImageHolder("yicon://action/location", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height);
			// The direct-me row (action 19) is left out when the previous stacked state id is 25.
			if (PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI()) != 25) {
				com.yahoo.go.skinui.FTIControl directMeLoc = new com.yahoo.go.skinui.FTIControl(getEscaped("i:0") + Str.t[1210], new object[] { directMeImg }, 2, -1, 1);
				directMeLoc.setVerticalAlignment(3);
				directMeLoc.setActionId(19);
				cont.addChild(directMeLoc);
			}
			cont.setCommandListener(this);
			cont.setLayoutListener(this);
			// With a single incident only back is offered. Otherwise commands 636 and 637 are
			// added beside it.
			cont.setCommands(id2cmd(m_onlyOneTrafficIcident ? new int[] { CID_BACK } : new int[] { CID_BACK, 636, 637 }));
			return cont;
		}
#endregion 
#region misc. states handling methods
		/// <summary>
		/// Does nothing when already in the requested state, so repeated calls do not stack
		/// duplicate states.
		/// </summary>
		private void pushLocalState(int state) {
			if (state != m_currentState) {
				smPushState(smCreateUSI(WIDGET_ID, state, 0), -1);
			}
		}

		/// <summary>
		/// When already in the requested state, the data is swapped in with a replace instead of
		/// pushing a second copy of the same state.
		/// </summary>
		private void pushLocalState(int state, object data) {
			if (state != m_currentState) {
				smPushState(smCreateUSI(WIDGET_ID, state, 0), -1, data);
			} else {
				smReplaceState(smCreateUSI(WIDGET_ID, state, 0), -1, data);
			}
		}
#endregion

		public virtual void showSearchDialogPopup() {
			// The popup mode is set before the popup is pushed, and the returned handle is stored
			// so the popup can be removed later.
			m_popupMode = POPUP_FIND_BUSINESS;
			com.yahoo.go.skinui.Layout popup = new com.yahoo.go.skinui.Layout();
			popup.enableScrolling(false);
			javax.microedition.lcdui.Image icon = SkinManager.skinImage("icn_popular.png");
			FTIControl popupP1 = new FTIControl(getEscaped("i:0") + Str.t[204], new object[]{icon}, 2, -1, STATEFLAG_HIDE_ONESEARCH);
			popupP1.setVerticalAlignment(3);
			searchInput = new com.yahoo.go.skinui.DropDownControl2("", 1, 1, null, 0);
			// The dropdown owns three commands, with this panel as their handler: 65565, a
			// CommandEx labelled Str.t[13], and back.
			javax.microedition.lcdui.Command[] popupCmds = {id2cmd(65565), new CommandEx(Str.t[13], 4, 2, 0), id2cmd(CID_BACK)};
			searchInput.setCommandHandling(popupCmds, this);
			popup.addChild(popupP1);
			popup.addChild(searchInput);
			m_popupHandle = RallaLin.s_rallalin.pushComponent(popup);
		}

		public virtual int getCurrentMode() {
			return m_currentState;
		}

		public override string getOneSearchContext() {
			int mode = m_currentState;
			// State 19 offers no search context. Every other state uses the default profile.
			if (mode == 19) {
				return null;
			} else {
				return sm_searchProfileDefault;
			}
		}

		public override string getCarouselImageName() {
			return "yicon://misc/local_coloured";
		}
		public override bool showMessage(int type, string message, int[] sequenceLayouts){
			// Messages are dropped, returning false, while this panel is not active.
			if(!isActivePanel()) return false;
			return base.showMessage(type, message, sequenceLayouts);
		}
#region methods for skin resolution switching
		public override void switchResolution() {
			bool updateContent = true;
			// In states 3, 25, 17, 5 and 6 the open popup and any remaining non-dialog top
			// component are removed, the map is cleared and the content is refreshed before
			// returning. The rest of the method runs only for other states.
			if (m_currentState == 3 || m_currentState == 25 || m_currentState == 17 || m_currentState == 5 || m_currentState == 6) {

				com.yahoo.go.skinui.Component comp = RallaLin.s_rallalin.peekComponent();
				if (comp != null && !(comp is DialogBox)) { //In some cases this popup is already removed by removePopup method.
					if (m_popupMode != -1)
						removePopup(); // new search or new GPS
				}
				// The stack is peeked again because removePopup may already have popped the
				// component seen before.
				comp = RallaLin.s_rallalin.peekComponent();
				if (comp != null && !(comp is DialogBox)) {
					RallaLin.s_rallalin.popComponent();
				}

				clearMap(true, false);
				// Sleep(0) yields the current thread's time slice before the content refresh.
				System.Threading.Thread.Sleep(0);
				RallaLin.s_rallalin.updateContent();
				updateContent = false;
				return;
			}
			if (isActivePanel() && m_locationInputField != null)
				m_locationInputField.collapseDropDown();

			// The widget centre is rebuilt and resized in panel mode, or whenever the skin says a
			// resolution switch needs the panel recreated.
			if (isPanelMode() || (ResolutionSkinData.ResolutionSwitchNeedToRecreatePanel))
			{
				createScreen_WidgetCenter();
				RallaLin.s_navContent.resizeContent(getStateContent(null, null));
				if (ResolutionSkinData.ResolutionSwitchNeedToRecreatePanel && isActivePanel())
				{
					if (updateContent)
						RallaLin.s_rallalin.updateContent();
				}
			}
		} // switchResolution
#endregion

#region search triggers and search state handling
		/// <summary>
		/// called on: 1. search location updated by truckers/truck poi panel
		///            2. user input entered
		///            3. traffic alert widget
		/// </summary>
		/// <param name="searchParameter"> Object[] {String userQuery, String direction, allowLocSwitch, traffic_alert_radius, allows_cross_country_queries} </param>
		public virtual void doMapSearch(object[] searchParameter) {
			// A search location without a name in slot 5 gets one from its address before it is
			// used.
			checkForMapStateAndUpdateLocation();
			object[] searchLoc = LocalManager.getSearchLocation();
			if (searchLoc[5] == null) {
				searchLoc[5] = Util.getAddressFromLoc(LocalManager.getSearchLocation(), 65);
			}
			// A non-null query is added to dropdown dictionary 1, and loadDics at the end reloads
			// the input's dictionaries.
			if ((string)searchParameter[0] != null) {
				com.yahoo.go.skinui.DropDownControl2.addStringToDicts((string)searchParameter[0], 1);
			}
			// searchData holds [0] query, [1] direction, [2] cross-country flag and [3] location.
			object[] searchData = new object[8];
			searchData[3] = searchLoc;
			searchData[0] = searchParameter[0];
			searchData[1] = searchParameter[1];
			searchData[2] = searchParameter[4];
			m_searchLocation = searchLoc;
			if (m_map != null) { // state: 3 (results list), 4(results popup on map)
				m_map.setSearchLocation(searchLoc);
			}
			// Any open popup is removed first so the searching dialog is the only one. The popup
			// mode is switched to searching after the dialog is pushed.
			removePopup();
			m_searchDlg = new DialogBox(this, Str.t[647], new javax.microedition.lcdui.Command[] { id2cmd(13) }, 0);
			m_searchDlgId = RallaLin.s_rallalin.pushComponent(m_searchDlg, 1);
			m_popupMode = POPUP_SEARCHING;
			// Userdata holds [0] searchData, [1] location-switch flag, [2] alert radius, [3]
			// cross-country flag and [5] a Long of 1.
			object[] searchUserdata = new object[8];
			searchUserdata[0] = searchData;
			searchUserdata[1] = searchParameter[2];
			searchUserdata[2] = searchParameter[3];
			searchUserdata[3] = searchParameter[4];
			searchUserdata[5] = new javaNet.lang.Long(1);
			object[] searchUSI = smCreateUSI(WIDGET_ID, 17, 0);
			// The current state id decides how state 17 is entered: 22 is replaced using the extra
			// 0 argument, 0 gets a push, and any other id is replaced.
			int id = smGetUSIStateId(smGetUSI());
			if (id == 22) {
				smReplaceState(searchUSI, -1, searchUserdata, 0);
			} else if (id == 0) {
				smPushState(searchUSI, -1, searchUserdata);
			} else {
				smReplaceState(searchUSI, -1, searchUserdata);
			}
			if (searchInput != null) {
				searchInput.loadDics();
			}
		}
#endregion // search trigger
		
#region timer trigger (GPS related)
		/// <summary>
		/// Nothing happens unless GPS is supported and enabled and userdata is non-empty. The code
		/// in userdata[1] must be an Integer. Code 3 comes from startGPSAutomaticModeTimer, 4 from
		/// startGPSTimeoutTimer and 2 from startGPSNoSignalTimer.
		/// </summary>
		public override void executeTimer(object[] userdata) {
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS() && userdata != null && userdata.Length > 0) {
				if (((javaNet.lang.Integer)userdata[1]).intValue() == 1) {
					removePopup();
					// Passing false always flags the origin as lacking a GPS fix and opens the
					// acquire-error popup before state 1 is pushed.
					updateRouteOrigin(false);
					pushLocalState(1);
				} else if (((javaNet.lang.Integer)userdata[1]).intValue() == 5) {
					removePopup();
				} else if (((javaNet.lang.Integer)userdata[1]).intValue() == 2) {
					doRescheduleGPSNoSignalTimer();
				} else if (((javaNet.lang.Integer)userdata[1]).intValue() == 3) {
					onGPSAutomaticModeTimer();
				} else if (((javaNet.lang.Integer)userdata[1]).intValue() == 4) {
					m_Manager.executeGPSTimeoutTimer(this);
					updateWigdetPanel();
				}
			}
		}

		/// <summary>
		/// refactored from doMapSearchWithGPSLocation()
		/// </summary>
		private void onGPSAutomaticModeTimer() {
			// User ticket 21 is run asynchronously by the manager with this panel as its listener.
			Ticket t = Ticket.getUserTicket(21);
			m_Manager.scheduleAsync(this, t);
		}

		/// <summary>
		/// Requests a single GPS fix with the automatic timeout, then re-arms the automatic timer
		/// so the refresh repeats.
		/// </summary>
		private void onAutomaticGPSTicketObtainPosition() {
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
				m_Manager.startGPS(this, Ticket.getUserTicket(15), LocalManager.GPS_ONE_TIME, AUTOMATIC_GPS_TIMEOUT);
				startGPSAutomaticModeTimer();
			}
		}
		/// <summary>
		/// GPS automatic mode timer refreshes the GPS postion every hour
		/// </summary>
		public virtual void startGPSAutomaticModeTimer() {
			// Armed only in automatic GPS state. Slot 1 carries code 3 for executeTimer and slot 2
			// the panel; slot 0 is left null.
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS() && LocalManager.IsAutomaticGPSState()) {
				object[] userData = new object[3];
				userData[1] = new javaNet.lang.Integer(3);
				userData[2] = this;
				com.yahoo.go.skinui.UITimerThread.registerOneTimeTask(this, AUTOMTIC_GPS_REFRESH_INTERVAL, userData);
			}
		}
		/// <summary>
		/// 2008/09/24 the method becomes public and called by LocalManager
		/// </summary>
		public virtual void startGPSTimeoutTimer(long time) {
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
				object[] userData = new object[3];
				userData[1] = new javaNet.lang.Integer(4);
				userData[2] = this;
				// The delay is narrowed to int for registerOneTimeTask, so values above int range
				// do not keep their value.
				com.yahoo.go.skinui.UITimerThread.registerOneTimeTask(this, (int)time, userData);
			}
		} // startGPSTimeoutTimer

		/// <summary>
		/// The 2000 ms no-signal timer is re-armed only while a map exists and its GPSNoSignalTimer
		/// returns true, so the loop stops once either condition fails.
		/// </summary>
		private void doRescheduleGPSNoSignalTimer() {
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
				bool flag = false;
				if (m_map != null) { // popup won't be shown until map popup is available
					flag = m_map.GPSNoSignalTimer();
				}
				if (flag) {
					startGPSNoSignalTimer();
				}
			}
		}
		/// <summary>
		/// 2008/09/24 the method becomes public and called by LocalManager
		/// </summary>
		public virtual void startGPSNoSignalTimer() {
			if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
				object[] userData = new object[3];
				userData[1] = new javaNet.lang.Integer(2);
				userData[2] = this;
				com.yahoo.go.skinui.UITimerThread.registerOneTimeTask(this, 2000, userData);
			}
		}
#endregion // timer trigger (GPS related)

		/// <summary>
		/// Stops GPS observer 16 first. It then writes a fresh 17-slot origin into state data slot
		/// 0, using a new 5-slot array if the state data is null. A position longer than 17 slots
		/// makes arraycopy throw.
		/// </summary>
		private void updateRouteOrigin(bool gpsPositionAvailable) {
			m_Manager.deregisterGPSObserver(this, 16);
			object[] position = LocalManager.getLastKnownGPSPosition();
			object[] routeOriginData = (object[])smGetStateData();
			if (routeOriginData == null) { // the state stack is cleared
				routeOriginData = new object[5];
			}
			routeOriginData[0] = new object[17];
			if (position != null) {
				// Flag 2 is OR'd into slot 9 when a GPS position was copied. For example, an
				// existing 1 becomes 3, and null becomes 2.
				javaNet.lang.System.arraycopy((object)position, 0, (object[]) routeOriginData[0], 0, position.Length);
				((object[])routeOriginData[0])[9] = ((object[])routeOriginData[0])[9] != null ? 
					new javaNet.lang.Integer(((javaNet.lang.Integer)((object[])routeOriginData[0])[9]).intValue() | 2 ) : 
					new javaNet.lang.Integer(2);
			}
			else {
				// Without a GPS fix the search location is copied instead, and slot 9 keeps
				// whatever it held there.
				object[] searchLocation = LocalManager.getSearchLocation();
				javaNet.lang.System.arraycopy((object)searchLocation, 0, (object[])routeOriginData[0], 0, searchLocation.Length);
			}
			if (!gpsPositionAvailable) {
				// Flag 4 is OR'd in as well. For example, 3 becomes 7, and null becomes 4.
				if (((object[])routeOriginData[0])[9] != null) {
					((object[])routeOriginData[0])[9] = ((object[])routeOriginData[0])[9] != null ? new javaNet.lang.Integer(((javaNet.lang.Integer)((object[])routeOriginData[0])[9]).intValue() | 4 ) : new javaNet.lang.Integer(4);
				} else {
					((object[])routeOriginData[0])[9] = new javaNet.lang.Integer(4);
				}
				createPopup_GPS_acqire_error();
			}
			smSetStateData(routeOriginData);
		} // updateRouteOrigin
	} // LocalPanel2
} // Widget
