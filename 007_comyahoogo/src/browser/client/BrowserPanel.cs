namespace com.yahoo.go.browser.client {
		using com.yahoo.go.app;
		using com.yahoo.go.browser.j2me.protocol;
		using com.yahoo.go.skinui;
		using Command = javax.microedition.lcdui.Command;
		using Displayable = javax.microedition.lcdui.Displayable;
		using StringBuffer = javaNet.lang.StringBuffer;
		using Vector = javaNet.util.Vector;
		using Util = com.yahoo.go.util.Util;

		/// <summary>
		/// The inline browser screen of a panel. It shows the page components that
		/// BrowserComponentManager loads from the server, keeps the values the user enters in
		/// them, loads or submits what an action names, and hands the client calls of a page to
		/// its panel (PanelController.browserCall). While it is open the panel shows getPanel().
		///
		/// A component's action data (DataList) names what it does:
		///   "Call" (text) with "Params" (list of texts): a client call, handed to the panel;
		///   "Load" (text) and "Secure" (boolean): the page to show next;
		///   "Submit" (list of texts): the components whose values go to the server with it.
		/// Entered values are kept in the component's value data: "Value" for a text field,
		/// "Checked" for a check box, "Selected" for the chosen entry of a list.
		/// </summary>
		public class BrowserPanel : ILayoutListener, ICommandListener
		{
			private const int ACTION_COMPONENT = 1;
			private const int ACTION_LIST_ENTRY = 2;

			private static readonly char[] HEX = {'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};

			private PanelController m_panel;
			private BrowserComponentManager m_manager;

			// the page shown, and the pages before it (back goes there)
			private BrowserComponent m_page = null;
			private Vector m_history = new Vector(4);

			private string m_loadingText = null;
			private string m_error = null;
			private Layout m_layout = null;
			private bool m_closed = false;

			public BrowserPanel(PanelController panel)
			{
				m_panel = panel;
				m_manager = BrowserComponentManager.getInstance();
				m_manager.addListener(this);
			}

			//==================================================================
			// loading
			//==================================================================

			/// <summary>
			/// Shows the page at uri. With bReplace the page takes the place of the one shown
			/// (the server reply replaces it) instead of going on top of it; with bShowLoading
			/// the loading text (or a text made from the address) is shown until it arrives.
			/// </summary>
			public virtual void loadComponent(string uri, bool bSecure, bool bReplace, string loadingText, bool bShowLoading)
			{
				if (m_closed || uri == null) {
					return;
				}
				object[] lastURI = null;
				if (bReplace && m_page != null) {
					lastURI = new object[] { m_page.getURI() };
				}
				BrowserComponent page = m_manager.requestComponent(lastURI, uri, bSecure);
				showPage(page, bReplace);
				m_loadingText = bShowLoading ? (loadingText != null ? loadingText : getWebPageLoadingText(uri)) : null;
				m_manager.startRequest();
				refresh();
			}

			private void showPage(BrowserComponent page, bool bReplace)
			{
				if (m_page != null && m_page != page) {
					if (bReplace) {
						m_manager.releaseComponent(m_page);
					} else {
						m_history.addElement(m_page);
					}
				}
				m_page = page;
				m_error = null;
			}

			private void goBack()
			{
				if (m_history.size() > 0) {
					BrowserComponent previous = (BrowserComponent)m_history.lastElement();
					m_history.removeElementAt(m_history.size() - 1);
					cancelRequest();
					m_manager.releaseComponent(m_page);
					m_page = previous;
					m_error = null;
					m_loadingText = null;
					refresh();
				} else {
					// back from the first page leaves the browser; the panel closes it
					m_panel.browserCall(this, null, null);
				}
			}

			/// <summary>
			/// Stops the request of the page shown, if it is still loading.
			/// </summary>
			public virtual void cancelRequest()
			{
				if (m_page != null && m_page.m_Requesting) {
					m_manager.cancel(m_page);
				}
			}

			public virtual void close()
			{
				if (m_closed) {
					return;
				}
				cancelRequest();
				m_closed = true;
				for (int i = 0, n = m_history.size(); i < n; i++) {
					m_manager.releaseComponent((BrowserComponent)m_history.elementAt(i));
				}
				m_history.removeAllElements();
				m_manager.releaseComponent(m_page);
				m_page = null;
				m_layout = null;
				m_manager.removeListener(this);
				m_manager.flushRMS();
			}

			private void refresh()
			{
				// the entered values stay with their components when the screen is built again
				storeValues();
				m_layout = null;
				if (!m_closed && m_panel.isActivePanel()) {
					RallaLin.s_rallalin.updateContent();
				}
			}

			//==================================================================
			// callbacks of BrowserComponentManager
			//==================================================================

			public virtual void updateComponent(BrowserComponent component, BrowserComponent redirect)
			{
				if (m_closed || component == null) {
					return;
				}
				// After a redirect the manager names the page the reply replaced and the reply
				// itself; the page requested (m_page) already holds the reply's content, also when a
				// submitted form's reply names another address than the one asked.
				BrowserComponent shown = redirect != null ? redirect : component;
				if (component == m_page || (m_page != null && (m_page.match(shown.getURI()) || !m_page.m_Requesting))) {
					m_loadingText = null;
					m_error = null;
					refresh();
				}
			}

			public virtual void errorComponent(BrowserComponent component, string msg, string debugMsg, bool bSecureConnectionUsed, bool bGoBackWithoutMessage)
			{
				if (m_closed || component != m_page) {
					return;
				}
				m_loadingText = null;
				if (bGoBackWithoutMessage) {
					goBack();
					return;
				}
				if (bSecureConnectionUsed) {
					m_error = Str.t[Str.BROWSER_ERROR_SECURE_TEXT];
				} else if (msg != null) {
					m_error = msg;
				} else {
					m_error = Str.t[Str.BROWSER_ERROR_TEXT];
				}
				refresh();
			}

			public virtual void cancelComponent(BrowserComponent component)
			{
				if (!m_closed && component == m_page) {
					m_loadingText = null;
					goBack();
				}
			}

			public virtual void finalLoad()
			{
				if (!m_closed && m_loadingText != null && m_page != null && !m_page.m_Requesting) {
					m_loadingText = null;
					refresh();
				}
			}

			//==================================================================
			// the screen
			//==================================================================

			public virtual string getTitle()
			{
				if (m_page != null && m_page.getClassType() == DataItem.CLASS_PAGE) {
					return m_page.getText();
				}
				return null;
			}

			public virtual Component getPanel()
			{
				if (m_layout != null) {
					return m_layout;
				}
				Layout l = new Layout();
				if (m_error != null) {
					l.addText(m_error);
				} else if (m_page == null || (m_page.m_Requesting && m_page.getFirstChild() == null)) {
					l.addText(m_loadingText != null ? m_loadingText : Str.t[Str.BROWSER_CONNECT]);
				} else {
					renderChildren(l, m_page);
					if (l.size() == 0 && m_page.getEmptyText() != null) {
						l.addText(m_page.getEmptyText());
					}
				}
				l.setLayoutListener(this);
				l.setCommandListener(this);
				l.setCommands(PanelController.id2cmd(new int[] { PanelController.CID_OKSELECT, PanelController.CID_BACK }));
				m_layout = l;
				return l;
			}

			private void renderChildren(Layout l, BrowserComponent parent)
			{
				for (BrowserComponent c = parent.getFirstChild(); c != null; c = c.getNext()) {
					string text = c.getText();
					switch (c.getClassType()) {
					case DataItem.CLASS_PAGE:
						renderChildren(l, c);
						break;
					case DataItem.CLASS_TITLE:
						l.addHeadingText(text);
						break;
					case DataItem.CLASS_LINK:
					case DataItem.CLASS_BUTTON:
						FTIControl link = new FTIControl(text, null, 0, -1, FTIControl.ENABLE_SELECT);
						link.setActionId(ACTION_COMPONENT);
						link.setAttribute(c);
						l.addChild(link);
						break;
					case DataItem.CLASS_EDIT:
					case DataItem.CLASS_PASSWORD:
						int modes = LineEditControl.INPUT_STANDARD;
						if (c.getClassType() == DataItem.CLASS_PASSWORD) {
							modes |= LineEditControl.INPUT_SECTRET_ATTRIBUTE;
						}
						LineEditControl edit = new LineEditControl(255, text, c.getValueText("Value") ?? "", modes);
						edit.setAttribute(c);
						l.addChild(edit);
						break;
					case DataItem.CLASS_CHECK:
						ButtonControl check = new ButtonControl(text, ButtonControl.CHECKBOX);
						javaNet.lang.Boolean isChecked = c.getValueBoolean("Checked");
						check.setCheck(isChecked != null && isChecked.booleanValue());
						check.setAttribute(c);
						l.addChild(check);
						break;
					case DataItem.CLASS_IMAGE:
						l.addChild(new IconControl(IconManager.getImageHolder(text, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height), 0));
						break;
					case DataItem.CLASS_SEPARATOR:
						l.addChild(new SpacerControl());
						break;
					case DataItem.CLASS_LIST:
						if (text != null) {
							l.addText(text);
						}
						for (DataItem entry = c.getDataList(); entry != null; entry = entry.getNext()) {
							FTIControl fti = new FTIControl(entry.getText(), null, 0, -1, FTIControl.ENABLE_SELECT);
							fti.setActionId(ACTION_LIST_ENTRY);
							fti.setAttribute(new object[] { c, entry });
							l.addChild(fti);
						}
						break;
					default:
						if (text != null) {
							l.addText(text);
						}
						break;
					}
				}
			}

			/// <summary>
			/// Keeps what the user entered in the controls of the screen in their components, so
			/// it is shown again and submitted.
			/// </summary>
			private void storeValues()
			{
				Layout l = m_layout;
				if (l == null) {
					return;
				}
				for (int i = 0, n = l.size(); i < n; i++) {
					Component item = l.elementAt(i);
					BrowserComponent c = item.getAttribute() as BrowserComponent;
					if (c == null) {
						continue;
					}
					if (item is LineEditControl) {
						c.setValueText("Value", item.getText());
					} else if (item is ButtonControl) {
						c.setValueBoolean("Checked", ((ButtonControl)item).getCheck() ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE);
					}
				}
			}

			/// <summary>
			/// Runs the action of a component: a client call goes to the panel, otherwise the page
			/// it names is loaded and the components it names are submitted.
			/// </summary>
			private void doAction(BrowserComponent component)
			{
				DataList action = component.getActionData();
				string call = DataList.getItemText(action, "Call");
				if (call != null) {
					Vector args = new Vector(4);
					for (DataItem p = DataList.getItemDataList(action, "Params"); p != null; p = p.getNext()) {
						args.addElement(p.getText());
					}
					string[] callParams = new string[args.size()];
					args.CopyTo(callParams);
					m_panel.browserCall(this, call, callParams);
					return;
				}

				LoadComponent load = null;
				string uri = DataList.getItemText(action, "Load");
				if (uri != null) {
					javaNet.lang.Boolean secure = DataList.getItemBoolean(action, "Secure");
					load = new LoadComponent(uri, secure != null && secure.booleanValue());
				}
				LoadComponent firstSubmit = null;
				LoadComponent lastSubmit = null;
				for (DataItem s = DataList.getItemDataList(action, "Submit"); s != null; s = s.getNext()) {
					LoadComponent submit = new LoadComponent(s.getText(), component.isSecure());
					if (firstSubmit == null) {
						firstSubmit = submit;
					} else {
						lastSubmit.m_Next = submit;
					}
					lastSubmit = submit;
				}
				if (load == null && firstSubmit == null) {
					return;
				}
				BrowserComponent next = m_manager.loadComponent(null, component, new LoadData(load, firstSubmit));
				if (next != null) {
					showPage(next, false);
					m_loadingText = getWebPageLoadingText(next.getURI());
				}
				m_manager.startRequest();
				refresh();
			}

			//==================================================================
			// ILayoutListener, ICommandListener
			//==================================================================

			public virtual bool componentAction(Layout layout, Component item)
			{
				if (item == null || m_closed) {
					return false;
				}
				if (m_panel.browserNotifyExternalComponent(this, item, false)) {
					return true;
				}
				storeValues();
				if (item.getActionId() == ACTION_LIST_ENTRY) {
					object[] entry = (object[])item.getAttribute();
					BrowserComponent list = (BrowserComponent)entry[0];
					// a copy: the selection's own list would cut the entries after it off the list's
					DataItem picked = (DataItem)entry[1];
					list.setSelectedValue(new DataItem(picked.getName(), picked.getText()));
					doAction(list);
					return true;
				}
				if (item.getActionId() == ACTION_COMPONENT) {
					doAction((BrowserComponent)item.getAttribute());
					return true;
				}
				return false;
			}

			public virtual void selectionExceeds(Layout layout, bool bTop)
			{
			}

			public virtual void selectionChanged(Layout layout, Component item)
			{
			}

			public virtual void commandAction(Command cmd, Displayable disp)
			{
				if (PanelController.isCmd(cmd, PanelController.CID_BACK)) {
					storeValues();
					goBack();
				} else if (PanelController.isCmd(cmd, PanelController.CID_OKSELECT) && m_layout != null) {
					componentAction(m_layout, m_layout.getSelectedItem());
				}
			}

			public virtual void handleDeleteKey()
			{
			}

			public virtual bool handleCallKey()
			{
				return false;
			}

			public virtual bool handleTrackWheelClick()
			{
				return false;
			}

			//==================================================================
			// helpers for the panels
			//==================================================================

			/// <summary>
			/// Encodes a value for a browser address: letters, digits and - _ . ~ stay, every
			/// other byte of its UTF-8 form becomes %XX.
			/// </summary>
			public static string encodeURIParam(string value)
			{
				if (value == null) {
					return "";
				}
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
				StringBuffer sb = new StringBuffer(bytes.Length + 16);
				for (int i = 0; i < bytes.Length; i++) {
					char c = (char)bytes[i];
					if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') ||
						c == '-' || c == '_' || c == '.' || c == '~') {
						sb.append(c);
					} else {
						sb.append('%');
						appendHexNum(sb, c);
					}
				}
				return sb.ToString();
			}

			/// <summary>
			/// Appends the low byte of c as two upper-case hex digits.
			/// </summary>
			public static void appendHexNum(StringBuffer sb, char c)
			{
				sb.append(HEX[(c >> 4) & 0xf]);
				sb.append(HEX[c & 0xf]);
			}

			public static string getWebPageLoadingText(string url)
			{
				return Util.buildString(Str.t[Str.INTERSTITIAL_INLINE_BROWSER], new object[] { url });
			}
		}
}
