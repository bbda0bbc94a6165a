/*
 * Builds the mail panel's message-detail and composer screens as Layouts of controls.
 * createLayoutEmailDetail reads the state array and fetches the header and message through
 * m_mailMan between startPage and endPage. It then shows an error or loading screen, or passes the
 * mail record to the ...OfMailDetail helpers, which append subject, sender, recipients, date, body
 * and attachment rows before the commands are set. createComposer reads the composer state array,
 * or default data, and appends sender, To, CC/BCC, subject and message rows, keeping the indices
 * of key rows in m_indexOf... fields. Both write chosen values back into their state array.
 */
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;

namespace com.yahoo.go.app
{

	public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
	{

		/// <summary>
		/// Method createLayoutEmailDetail.
		/// </summary>
		/// <param name="pStateData"></param>
		/// <returns>Layout</returns>
		private Layout createLayoutEmailDetail(object[] pStateData)
		{
			// Builds the detail screen from pStateData, which holds the header array at [0], the
			// cached mail record at [1], the display limit at [2], the show-details Boolean at
			// [3], an optional bookmark at [4] and the folder length at [5]; the result may be a
			// loading or error layout instead of the detail layout.
			Layout layout = null;
			int displayLimit = 0;
			string mailId = null;
			string folderId = null;
			object[] cachedMail = null;
			object[] header = null;
			object[] fetchedData = null;
			object[] updateRecord = null;
			Ticket ticket = null;
			string body = null;
			string title = null;
			StringBuffer buf = null;
			FTIControl ctrl = null;
			FTIControl showMoreControl = null;
			FTIControl error = null;
			Vector items = null;
			int flen = 0;
			int mask = 0;
			int idx = 0;
			bool isReadFlag = false;
			bool isSentFolderFlag = false;
			bool showDetailsFlag = false;
			bool isReducedFetch = false;

			layout = new Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			// This flag is passed on to addCommandsToLayoutOfMailDetail as pIsExternal, where it
			// trims the menu.
			isReadFlag = m_currentState == 6;
			header = (object[]) pStateData[0];
			flen = ((Integer) pStateData[5]).intValue();
			showDetailsFlag = ((Boolean) pStateData[3]).booleanValue();
			displayLimit = ((Integer) pStateData[2]).intValue();

			// Slot 1 is cleared first so it only holds a mail record when this call actually shows
			// one.
			pStateData[1] = null;
			// The header array holds the mail id at [0], the folder id at [1] and an optional
			// Integer position at [2]; when it is missing or too short, mailId stays null and the
			// title is not rebuilt.
			if (null != header && header.Length >= 4)
			{
				mailId = (string) header[0];
				folderId = (string) header[1];
				if (null != header[2])
				{
					idx = ((Integer) header[2]).intValue();
					setInboxIndex();
				}

				// The zero-based position is passed one-based, so idx 4 in a folder of 20 gives 5
				// for both position arguments and 20 as the total.
				title = Util.buildTitleString(null, Integer.ToString(flen), idx + 1, idx + 1, 1, flen, true);
				buf = new StringBuffer((javaNet.lang.String) Str.t[1375]);
				buf.append('\t');
				buf.append(title);
				m_title = buf.ToString();
			}

			// All manager calls below run between startPage and endPage.
			AbstractManager.startPage(m_mailMan);
			// In state 2 the header record at position idx is fetched first, so a loading screen
			// can show that header's data while the body is still on its way.
			if (m_currentState == 2)
			{
				if (null != mailId)
				{
					ticket = Ticket.getUserTicket(2, this);
					fetchedData = m_mailMan.getHeaders(ticket, folderId, idx, 1);
					setLoadingTitle(ticket, Str.t[1378]);
					if (null != fetchedData)
					{
						items = (Vector) fetchedData[0];
						if (items.size() > 0)
						{
							updateRecord = (object[]) items.elementAt(0);
						}
					}
				}
				else
				{
					// Without a mail id the message is found by position, defaulting to the inbox
					// when no folder is known.
					if (null == folderId)
					{
						folderId = m_mailMan.m_inboxId;
					}
					ticket = Ticket.getUserTicket(2, this);
					fetchedData = m_mailMan.getHeaders(ticket, folderId, idx, 1);
					setLoadingTitle(ticket, Str.t[1378]);
					if (null != fetchedData)
					{
						items = (Vector) fetchedData[0];
						if (items.size() > 0)
						{
							updateRecord = (object[]) items.elementAt(0);
							// The header record carries the mail and folder ids at [5] and [6];
							// they are written back into the header array so a later rebuild can
							// fetch the message directly.
							mailId = (string) updateRecord[5];
							folderId = (string) updateRecord[6];
							if (null != header && header.Length >= 2)
							{
								header[0] = mailId;
								header[1] = folderId;
							}
						}
					}
				}
			}

			// Each getUserTicket call replaces ticket, so the ticket checked after endPage is the
			// last one issued: the read-flag ticket, the mail ticket or the header ticket, in that
			// order of precedence.
			if (null != mailId)
			{
				ticket = Ticket.getUserTicket(1, this);
				cachedMail = m_mailMan.getEmail(ticket, mailId, folderId,
					displayLimit, true);
				setLoadingTitle(ticket, Str.t[1378]);

				// When the full-length fetch is not cached, a shorter one is tried: with
				// displayLimit at three times EMAIL_DETAIL_CHARS, the retry asks for two times
				// that length, and a hit marks the body as reduced.
				if (null == cachedMail && displayLimit > EMAIL_DETAIL_CHARS)
				{
					cachedMail = m_mailMan.getEmail(ticket, mailId, folderId,
						displayLimit - EMAIL_DETAIL_CHARS, true);
					isReducedFetch = (null != cachedMail);
				}

				if (null != cachedMail)
				{
					// The mask is read from slot 6 of the mail record; when bit 0 is set, a
					// setRead call with true is issued for this mail on its own ticket.
					mask = ((Integer) cachedMail[6]).intValue();
					if ((mask & 1) != 0)
					{
						ticket = Ticket.getUserTicket(4, this);
						m_mailMan.setRead(ticket, mailId, folderId, true);
						setLoadingTitle(ticket, Str.t[1381]);
					}
				}
			}
			AbstractManager.endPage();

			// No mail record means no detail view: a stopped mail service gives an error row,
			// otherwise a loading screen is built only if some ticket was issued, else the empty
			// layout is returned.
			if (null == cachedMail || cachedMail.Length == 0)
			{
				if (RallaLin.s_rallalin.isMailServiceStopped())
				{
					createErrorScreen(layout, Str.t[569]);
				}
				else if (null != ticket)
				{
					// When Ticket.NETWORK is set and a header record was fetched, the loading
					// screen shows that header's data instead of a generic spinner.
					if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK && null != updateRecord)
					{
						layout = createEmailLoadingScreen(updateRecord, idx, flen, isReadFlag);
					}
					else
					{
						layout = createLoadingScreen(7, null);
					}
				}
			}
			else if (null != cachedMail)
			{
				// In the sent folder the From row is hidden and the To and CC rows are shown;
				// showing details shows all three in any folder.
				if (null != folderId && folderId.Equals(m_mailMan.getFidByType("sent")))
				{
					isSentFolderFlag = true;
				}
				// The shown record is kept in state slot 1 for use after this layout is built.
				pStateData[1] = cachedMail;
				layout.enableTextMarker(true);
				addComponentSubjectToLayoutOfMailDetail(layout, cachedMail, showDetailsFlag);
				if (!isSentFolderFlag || showDetailsFlag)
				{
					addComponentFromToLayoutOfMailDetail(layout, cachedMail, showDetailsFlag);
				}
				if (isSentFolderFlag || showDetailsFlag)
				{
					addComponentRecipientsToLayoutOfMailDetail(layout, Str.t[1307],
						(Vector) cachedMail[8]);
					addComponentRecipientsToLayoutOfMailDetail(layout, Str.t[952],
						(Vector) cachedMail[9]);
				}

				addComponentDateToLayoutOfMailDetail(layout, cachedMail);
				
				// The jump control is created before the body so it sits above it; it gets its
				// target when the attachment rows are added.
				if (hasCurrentMailAttachement(cachedMail))
				{
					showMoreControl = new FTIControl(Str.t[961], null, 2,
						-1, 1);
					showMoreControl.setActionId(ACTION_JUMP_TO_FIRST_ATTACHMENT);
					layout.addChild(showMoreControl);
					layout.addChild(new SpacerControl());
				}
				// The mail record keeps the body text at [11], a Boolean at [12] that adds a row
				// under the body, and the attachment list at [13].
				body = (string) cachedMail[11];
				
				ctrl = new FTIControl(body, null, 0, -1, 128);
				ctrl.setActionId(ACTION_BODY_LINK);
				layout.addChild(ctrl);

				if (((Boolean) cachedMail[12]).booleanValue())
				{
					layout.addChild(new SpacerControl());
					// A reduced fetch shows an update row for the remaining text instead of the
					// row with action id 5.
					if (isReducedFetch)
					{
						error = FTIControl.getUpdateControl(Str.t[1378]);
						layout.addChild(error);
					}
					else
					{
						error = new FTIControl(Str.t[1305], null, 0, -1,
						    1);
						error.setActionId(5);
						layout.addChild(error);
					}
				}
				if (null != cachedMail[13])
				{
					// showMoreControl is null when there are no attachments, and the helper then
					// leaves it alone.
					addComponentAttachmentsToLayoutOfMailDetail(layout, cachedMail, showMoreControl);
				}

				addCommandsToLayoutOfMailDetail(layout, pStateData, isReadFlag, showDetailsFlag, idx);
				// Only an object array in slot 4 is taken as a bookmark; any other value is
				// ignored.
				if (pStateData[4] is object[])
				{
					layout.setBookmark((object[]) pStateData[4]);
				}
			}

			return layout;
		}

		/// <summary>
		/// Adds the From row; like the other mail-detail helpers it does nothing unless the record
		/// has exactly 14 slots.
		/// </summary>
		private void addComponentFromToLayoutOfMailDetail(
			Layout pLayout, object[] pCurrentMail, bool pShowDetails)
		{
			string contact = null;
			string address = null;
			StringBuffer buf = null;
			FTIControl ctrl = null;

			if (null != pCurrentMail && pCurrentMail.Length == 14)
			{
				address = (string)pCurrentMail[3];
				// The display name is at [2] and the address at [3]; an empty name shows the bare
				// address, otherwise both are formatted with the template string.
				contact = (string)pCurrentMail[2];
				if (Util.isEmpty(contact))
				{
					contact = address;
				}
				else
				{
					contact = Util.buildString(
						Str.t[1351], new object[] { contact, address });
				}
				buf = new StringBuffer();
				// When details are hidden, the row text is wrapped in an extra escape-delimited
				// tag pair, closed at the end.
				if (!pShowDetails)
				{
					buf.append("\u001B").append("S:2").append("\u001B");
				}
				// The prefix and the contact text are set in different F: tags, each one enclosed
				// in escape characters.
				buf.append("\u001B").append("F:").append(2).append("\u001B")
					.append(Str.t[1303]).append(" ").append("\u001B").append("F:0")
					.append("\u001B").append(contact);
				if (!pShowDetails)
				{
					buf.append("\u001B").append("S0").append("\u001B");
				}
				ctrl = new FTIControl(buf.ToString(), null, 0, ResolutionSkinData.graphics_background_medium,
					STATEFLAG_HIDE_ONESEARCH);
				pLayout.addChild(ctrl);
			}
		}

		/// <summary>
		/// Adds the subject row from slot 5, using a fallback string when the subject is empty and
		/// the same extra tag pair when details are hidden.
		/// </summary>
		private void addComponentSubjectToLayoutOfMailDetail(
			Layout pLayout, object[] pCurrentMail, bool pShowDetails)
		{
			StringBuffer buf = null;
			string subject = null;
			FTIControl ctrl = null;

			if (null != pCurrentMail && pCurrentMail.Length == 14)
			{
				subject = (string)pCurrentMail[5];
				if (Util.isEmpty(subject))
				{
					subject = Str.t[111];
				}
				buf = new StringBuffer();
				if (!pShowDetails)
				{
					buf.append("\u001B").append("S:2").append("\u001B");
				}
				buf.append(subject);
				if (!pShowDetails)
				{
					buf.append("\u001B").append("S0").append("\u001B");
				}
				ctrl = new FTIControl(buf.ToString(), null, 2, ResolutionSkinData.graphics_background_medium,
					STATEFLAG_HIDE_ONESEARCH);
				pLayout.addChild(ctrl);
			}
		}

		/// <summary>
		/// Adds one row listing every recipient, or nothing when the vector is empty; each entry
		/// holds a name at [0] and an address at [1].
		/// </summary>
		private void addComponentRecipientsToLayoutOfMailDetail(
			Layout pLayout, string pPrefix, Vector pListRecipients)
		{
			string contact = null;
			string address = null;
			StringBuffer recipients = null;
			StringBuffer buf = null;
			FTIControl ctrl = null;
			
			if (!Util.isEmpty(pListRecipients))
			{
				recipients = new StringBuffer();
				for (int i = 0; i < pListRecipients.size(); ++i)
				{
					address = (string) ((object[]) pListRecipients.elementAt(i))[1];
					contact = (string) ((object[]) pListRecipients.elementAt(i))[0];
					if (Util.isEmpty(contact))
					{
						contact = address;
					}
					else
					{
						contact = Util.buildString(
							Str.t[1351], new object[] { contact, address });
					}

					// Entries are joined with a comma and a space, so two recipients, one without
					// a name, give the bare address of one followed by the formatted name and
					// address of the other.
					if (i > 0)
					{
						recipients.append(", ");
					}
					recipients.append(contact);
				}

				buf = new StringBuffer();
				buf.append("\u001B").append("S:10").append("\u001B")
					.append("\u001B").append("F:").append(2).append("\u001B")
					.append(pPrefix).append(" ").append("\u001B").append("F:0")
					.append("\u001B").append((object) recipients)
					.append("\u001B").append("S0").append("\u001B");
				ctrl = new FTIControl(buf.ToString(), null, 0,
					ResolutionSkinData.graphics_background_medium,
					STATEFLAG_HIDE_ONESEARCH);
				pLayout.addChild(ctrl);
			}
		}

		/// <summary>
		/// Adds a heading row and then one icon row plus a spacer per attachment; each attachment
		/// holds its name at [1], its MIME type at [2], an image source at [3] and an md5 value at
		/// [4].
		/// </summary>
		private void addComponentAttachmentsToLayoutOfMailDetail(
			Layout pLayout, object[] pCurrentMail, FTIControl pControlViewAttachement)
		{
			Vector lstAttachementInfo = null;
			StringBuffer buf = null;
			FTIControl ctrl = null;
			object[] oneAttachment = null;
			string name = null;
			string type = null;
			string md5 = null;
			string icon = null;
			ImageHolder holder = null;
			bool isImage = false;

			if (null != pCurrentMail && pCurrentMail.Length == 14)
			{
				lstAttachementInfo = (Vector) pCurrentMail[13];
				if (lstAttachementInfo.size() > 0)
				{
					buf = new StringBuffer();
					buf.append("\u001B").append("S:2").append("\u001B");
					buf.append(Str.t[947]);
					buf.append("\u001B").append("S0").append("\u001B");
					ctrl = new FTIControl(buf.ToString(), null, 2,
						ResolutionSkinData.graphics_background_medium,
						STATEFLAG_HIDE_ONESEARCH);
					pLayout.addChild(ctrl);
					for (int i = 0; i < lstAttachementInfo.size(); ++i)
					{
						oneAttachment = (object[]) lstAttachementInfo.elementAt(i);
						name = (string) oneAttachment[1];
						type = (string) oneAttachment[2];
						md5 = (string) oneAttachment[4];
						isImage = false;

						// Exact types are tested before prefixes, so text/html gets its own icon
						// before the general text/ case is reached.
						if (type.Equals("application/vnd.ms-powerpoint"))
						{
							icon = "yicon://mail/attachment_ppt";
						}
						else if (type.Equals("application/vnd.ms-excel") || type.Equals("application/excel") ||
						         type.Equals("application/x-excel"))
						{
							icon = "yicon://mail/attachment_excel";
						}
						else if (type.Equals("application/pdf"))
						{
							icon = "yicon://mail/attachment_pdf";
						}
						else if (type.Equals("application/msword"))
						{
							icon = "yicon://mail/attachment_word";
						}
						else if (type.Equals("text/html"))
						{
							icon = "yicon://mail/attachment_html";
						}
						else if (type.StartsWith("text/"))
						{
							icon = "yicon://mail/attachment_text";
						}
						else if (type.StartsWith("image/"))
						{
							// Image attachments use their own source from [3] as the icon, loaded
							// with the md5 value rather than from a fixed icon name.
							isImage = true;
							icon = (string) oneAttachment[3];
						}
						else if (type.StartsWith("message/"))
						{
							icon = "yicon://mail/attachment_mail";
						}
						else
						{
							icon = "yicon://mail/attachment";
						}

						if (!isImage)
						{
							holder = IconManager.getImageHolder(icon, ResolutionSkinData.Icon_Width_1_Line,
								ResolutionSkinData.Icon_Height_1_Line);
						}
						else
						{
							holder = IconManager.getImageHolder(icon, md5, (string) null,
								ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, false, true);
						}

						buf = new StringBuffer();
						buf.append("\u001B").append("F:").append(2).append("\u001B")
							.append("\u001B").append("I:0").append("\u001B")
							.append("\u001B").append("S:1").append("\u001B")
							.append((null != name) ? name : string.Empty)
							.append("\u001B").append("S0")
							.append("\u001B");
						ctrl = new FTIControl(buf.ToString(), new object[] {holder},
							0, -1, 1);
						ctrl.setVerticalAlignment(3);
						// Only the first attachment row becomes the attribute of the jump control,
						// so that control leads to the top of the list.
						if (null != pControlViewAttachement && i == 0)
						{
							pControlViewAttachement.setAttribute(ctrl);
						}
						// Image attachments get action id 6; every other type opens in the
						// browser.
						if (null != type && type.StartsWith("image/"))
						{
							ctrl.setActionId(6);
						}
						else
						{
							ctrl.setActionId(ACTION_OPEN_ATTACHMENT_IN_BROWSER);
						}
						// The attachment record itself is stored on the row so the action handler
						// can read its fields.
						ctrl.setAttribute(oneAttachment);
						ctrl.setLinkCommand(id2cmd(65558));
						pLayout.addChild(ctrl);
						pLayout.addChild(new SpacerControl());
					}
				}
			}
		}

		private void addComponentDateToLayoutOfMailDetail(
			Layout pLayout, object[] pCurrentMail)
		{
			StringBuffer buf = null;
			string dateSpecial = null;
			FTIControl ctrl = null;

			if (null != pCurrentMail && pCurrentMail.Length == 14)
			{
				// Slot 4 holds the time as a string of seconds; it is multiplied by 1000 for Date,
				// so "1000" gives 1,000,000 milliseconds.
				dateSpecial = Util.formatDate(new Date(Long.parseLong((string)pCurrentMail[4]) * 1000L), true);
				buf = new StringBuffer();
				buf.append("\u001B").append("S:2").append("\u001B")
					.append("\u001B").append("F:").append(2).append("\u001B")
					.append(Str.t[1302]).append(" ").append("\u001B").append("F:0")
					.append("\u001B").append(dateSpecial)
					.append("\u001B").append("S0").append(
					    "\u001B");
				ctrl = new FTIControl(buf.ToString(), null, 0,
					ResolutionSkinData.graphics_background_medium,
					STATEFLAG_HIDE_ONESEARCH);
				pLayout.addChild(ctrl);
			}
		}

		/// <summary>
		/// Sets the detail screen's menu: with pIsExternal false it holds 14 entries; with it true
		/// the commands 725 and 669 are left out (12 entries) and the save sub-menu holds only
		/// command 744.
		/// </summary>
		private void addCommandsToLayoutOfMailDetail(
			Layout pLayout, object[] pStateData, bool pIsExternal, bool pIsShowDetails, int pPosition)
		{
			Command[] lstCommand = null;
			Command[] lstSaveCommands = null;
			Vector lstGlobalCommands = new Vector(5);
			// The first sub-menu's first entry repeats the key-6 shortcut command that is also
			// added below.
			Command[] cmdsNormal = {
				new CommandEx(Str.t[752], Command.OK, 0, -1)
					.setShortCut(Canvas.KEY_NUM6),
				id2cmd(753),
				id2cmd(739)
			};
			Command[] cmds1 = { id2cmd(743), id2cmd(744) };
			Command[] cmds2 = { id2cmd(744) };

			if (pIsExternal)
			{
				lstSaveCommands = cmds2;
			}
			else
			{
				lstSaveCommands = cmds1;
			}

			// The sub-menus take the menu-item type of the overview's: the centre key's type (Command.OK)
			// a layout leaves out of its menu while a row is focused.
			if (!pIsExternal)
			{
				lstGlobalCommands.addElement(id2cmd(725));
			}
			lstGlobalCommands.addElement(new CommandEx(Str.t[590], cmdsNormal, Command.ITEM, 0, -1));
			if (!pIsExternal)
			{
				lstGlobalCommands.addElement(id2cmd(669));
			}
			// The details entry switches between commands 740 and 755 to match the current
			// show-details state.
			lstGlobalCommands.addElement(id2cmd(pIsShowDetails ? 740 : 755));
			lstGlobalCommands.addElement(new CommandEx(Str.t[592], lstSaveCommands, Command.ITEM, 0, -1));
			lstGlobalCommands.addElement(id2cmd(CID_BACK));
			lstGlobalCommands.addElement(s_cmdGoToEndOfPage);
			lstGlobalCommands.addElement(s_cmdGoToTopOfPage);
			// The shortcut commands added below bind number keys 3, 1, 2, 4, 6 and 8, each with
			// flag 1.
			lstGlobalCommands.addElement(new CommandEx(Str.t[747], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM3).setFlags(
				    1));
			lstGlobalCommands.addElement(new CommandEx(Str.t[749], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM1).setFlags(
				    1));
			lstGlobalCommands.addElement(new CommandEx(Str.t[738], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM2).setFlags(
				    1));
			lstGlobalCommands.addElement(new CommandEx(Str.t[737], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM4).setFlags(
				    1));
			lstGlobalCommands.addElement(new CommandEx(Str.t[752], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM6).setFlags(
				    1));
			lstGlobalCommands.addElement(new CommandEx(Str.t[744], Command.OK, 0, -1)
				.setShortCut(Canvas.KEY_NUM8).setFlags(
				    1));

			// The Vector is copied into an array sized to its current count, because setCommands
			// takes an array.
			lstCommand = new Command[lstGlobalCommands.size()];
			lstGlobalCommands.CopyTo(lstCommand);
			pLayout.setCommands(lstCommand);
		}

		/// <summary>
		/// Builds the compose screen from the stored state array, or from default data when none is
		/// stored, and reapplies any bookmark from slot 11.
		/// </summary>
		private Layout createComposer()
		{
			Layout layout = null;
			object[] data = null;

			layout = new Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			data = (object[]) smGetStateData();
			if (null == data)
			{
				data = createComposerDefaultData();
			}
			// While a send is in progress only a loading screen is shown; the bookmark is still
			// applied to it.
			if (!m_sendMailInProgress)
			{
				addComponentSenderToLayoutOfCompose(layout, data);
				addComponentToToLayoutOfCompose(layout, data);
				addComponentCCAndBCCToLayoutOfCompose(layout, data);
				addComponentSubjectToLayoutOfCompose(layout, data);
				addComponentMessageToLayoutOfCompose(layout, data);
				addCommandsToLayoutOfCompose(layout, data);
			}
			else
			{
				layout = createLoadingScreen(7, null);
			}
			if (data[11] is object[])
			{
				layout.setBookmark((object[]) data[11]);
			}

			return layout;
		}

		/// <summary>
		/// Adds a sender drop-down only when the account has more than one address; state slot 2
		/// holds the chosen sender item and slot 14 a Boolean, treated as false when null.
		/// </summary>
		private void addComponentSenderToLayoutOfCompose(
			Layout pLayout, object[] pStateData)
		{
			FTIControl ctrl = null;
			FTIControl header = null;
			DropDownControl2 dropDown = null;
			ContactsManager.ContactItem1 item = null;
			ContactsManager.ContactItem1 tmpItem = null;
			Component[] items = null;
			StringBuffer buf = null;
			Boolean flag = Boolean.FALSE;
			int indexOfDefaultAddress = -1;
			int size = 0;

			size = 0;
			if (!Util.isEmpty(m_mailMan.m_emailAddresses) && m_mailMan.m_emailAddresses.size() > 1)
			{
				size = m_mailMan.m_emailAddresses.size();
				items = new Component[size];
				tmpItem = (ContactsManager.ContactItem1) pStateData[2];
				flag = (Boolean) pStateData[14];

				if (null == flag)
				{
					flag = Boolean.FALSE;
				}
				for (int i = 0; i < size; ++i)
				{
					item = (ContactsManager.ContactItem1) m_mailMan.m_emailAddresses.elementAt(i);
					buf = new StringBuffer();
					buf.append("{S:1}");
					buf.append(ContactsManager.getMailAddress(item));
					buf.append("{S0}");
					ctrl = new FTIControl(buf.ToString(), null, 0, -1,
						257);
					ctrl.setAttribute(item);
					items[i] = ctrl;

					// With no preset item or a false flag, a match with the default address always
					// wins, and the preset item is matched only while no index is set, so with
					// addresses A, B and C, default B and preset C the index is 1.
					if (null == tmpItem || !flag.booleanValue())
					{
						// Find the default email address
						if (null != item && null != item.email)
						{
							if (item.email.Equals(m_mailMan.m_defaultAddress.email))
							{
								indexOfDefaultAddress = i;
							}
							else if (-1 == indexOfDefaultAddress && null != tmpItem && null != tmpItem.email && tmpItem.email.Equals(item.email))
							{
								indexOfDefaultAddress = i;
							}
						}
					}
					else
					{
						// Email address has been passed by other application
						if (null != item && null != item.email && item.email.Equals(tmpItem.email))
						{
							indexOfDefaultAddress = i;
						}
					}
				}

				// With no match the first address is selected, and the chosen item is written back
				// into slot 2 so later steps use that sender.
				if (-1 == indexOfDefaultAddress)
				{
					indexOfDefaultAddress = 0;
				}
				pStateData[2] = m_mailMan.m_emailAddresses.elementAt(indexOfDefaultAddress);
				buf = new StringBuffer();
				buf.append("{S:1}");
				buf.append("{M}")
					.append(Str.t[1303]).append("{m}");
				buf.append(" ");
				buf.append(ContactsManager.getMailAddress(m_mailMan.m_emailAddresses.elementAt(indexOfDefaultAddress)));
				buf.append("{S0}");
				header = new FTIControl(buf.ToString(), null, DropDownControl2.headerFont,
					-1, 2305);
				dropDown = new DropDownControl2(header, items);
				dropDown.setCurrentSelectedIndex(indexOfDefaultAddress);
				dropDown.setActionId(ACTION_SELECT_FROM);
				pLayout.addChild(dropDown);
				pLayout.addChild(new SpacerControl());
			}
		}

		/// <summary>
		/// Adds the To heading and one row per contact in state slot 0; each row stores its list
		/// index as an Integer attribute for the action handler.
		/// </summary>
		private void addComponentToToLayoutOfCompose(
			Layout pLayout, object[] pStateData)
		{
			FTIControl ctrl = null;
			Vector lstDataTo = null;
			FTIControl contact = null;
			string contactString = null;
			StringBuffer buf = null;
			int numberContact = 0;

			lstDataTo = (Vector) pStateData[0];
			if (!Util.isEmpty(lstDataTo))
			{
				numberContact = lstDataTo.size();
			}

			buf = new StringBuffer();
			buf.append("{S:1}");
			buf.append("{M}")
				.append(Str.t[1307]).append("{m}");
			buf.append("{S0}");
			ctrl = new FTIControl(buf.ToString(), null, 2, -1,
				257);
			ctrl.setActionId(11);
			// addChild returns the index of the new child; the heading's index is kept, and the
			// slot after the spacer is recorded as where the CC heading would land.
			m_indexOfToControl = pLayout.addChild(ctrl);
			m_indexOfCCControl = pLayout.addChild(new SpacerControl()) + 1;
			if (numberContact > 0)
			{
				for (int i = 0; i < numberContact; ++i)
				{
					contactString = ((ContactsManager.ContactItem1)lstDataTo.elementAt(i)).getDisplayName(true);
					buf = new StringBuffer();
					buf.append("{S:1}");
					buf.append(contactString);
					buf.append("{S0}");
					contact = new FTIControl(buf.ToString(), null, 0, -1,
						257);
					contact.setLinkCommand(id2cmd(66142));
					contact.setActionId(12);
					contact.setAttribute(new Integer(i));
					pLayout.addChild(contact);
				}
				// With contacts present, the expected CC position moves past the contact rows and
				// the closing spacer.
				m_indexOfCCControl = pLayout.addChild(new SpacerControl()) + 1;
			}
		}

		/// <summary>
		/// Shows CC (slot 1) and BCC (slot 13) sections when their list has entries or when the
		/// Boolean in slot 12 is true; rows carry their list index as an attribute.
		/// </summary>
		private void addComponentCCAndBCCToLayoutOfCompose(
			Layout pLayout, object[] pStateData)
		{
			FTIControl ctrl = null;
			FTIControl control = null;
			FTIControl controlRemoveItem = null;
			FTIControl controlAddItem = null;
			Vector lstDataCC = null;
			Vector lstDataBCC = null;
			Boolean isFirstTimeToViewCCAndBCC = null;
			StringBuffer buf = null;
			string name = null;
			int numberContact = 0;
			int numberBccContact = 0;

			isFirstTimeToViewCCAndBCC = (Boolean) pStateData[12];
			lstDataCC = (Vector) pStateData[1];

			lstDataBCC = (Vector) pStateData[13];

			if (!Util.isEmpty(lstDataCC) || (null != isFirstTimeToViewCCAndBCC && isFirstTimeToViewCCAndBCC.booleanValue()))
			{
				if (!Util.isEmpty(lstDataCC))
				{
					numberContact = lstDataCC.size();
				}

				buf = new StringBuffer();
				buf.append("{M}").append(Str.t[952])
					.append("{m}");
				ctrl = new FTIControl(buf.ToString(), null, 2, -1,
					257);
				ctrl.setActionId(15);
				// Adding the CC heading replaces the index predicted by the To section with its
				// actual position; without a CC heading the prediction is kept.
				m_indexOfCCControl = pLayout.addChild(ctrl);
				pLayout.addChild(new SpacerControl());

				// Display cc:
				if (numberContact > 0)
				{
					for (int i = 0; i < numberContact; ++i)
					{
						name = ((ContactsManager.ContactItem1) lstDataCC.elementAt(i)).getDisplayName(true);
						buf = new StringBuffer();
						buf.append("{S:1}");
						buf.append(name);
						buf.append("{S0}");
						control = new FTIControl(buf.ToString(), null, 0, -1,
							257);
						control.setLinkCommand(id2cmd(66142));
						control.setActionId(14);
						control.setAttribute(new Integer(i));
						pLayout.addChild(control);
					}
					pLayout.addChild(new SpacerControl());
				}
			}

			// Fire when first time to view cc and bcc or lstDataBCC is not empty
			if (!Util.isEmpty(lstDataBCC) || (null != isFirstTimeToViewCCAndBCC && isFirstTimeToViewCCAndBCC.booleanValue()))
			{
				if (!Util.isEmpty(lstDataBCC))
				{
					numberBccContact = lstDataBCC.size();
				}
				buf = new StringBuffer();
				buf.append("{M}").append(Str.t[948])
					.append("{m}");
				controlAddItem = new FTIControl(buf.ToString(), null, 2, -1,
					257);
				controlAddItem.setActionId(ACTION_ADD_BCC);
				m_indexOfBCCControl = pLayout.addChild(controlAddItem);
				pLayout.addChild(new SpacerControl());

				// display bcc:
				if (numberBccContact > 0)
				{
					for (int i = 0; i < numberBccContact; ++i)
					{
						name = ((ContactsManager.ContactItem1) lstDataBCC.elementAt(i)).getDisplayName(true);
						buf = new StringBuffer();
						buf.append("{S:1}");
						buf.append(name);
						buf.append("{S0}");
						controlRemoveItem = new FTIControl(buf.ToString(), null, 0,
							-1, 257);
						controlRemoveItem.setLinkCommand(id2cmd(66142));
						controlRemoveItem.setActionId(ACTION_REMOVE_BCC);
						controlRemoveItem.setAttribute(new Integer(i));
						pLayout.addChild(controlRemoveItem);
					}
					pLayout.addChild(new SpacerControl());
				}
			}

		}

		/// <summary>
		/// Adds the subject row, showing the subject from slot 3 after the label when it is
		/// non-empty, and keeps its index.
		/// </summary>
		private void addComponentSubjectToLayoutOfCompose(Layout pLayout, object[]
			pStateData)
		{
			FTIControl ctrl = null;
			string subject = null;
			StringBuffer buf = null;

			buf = new StringBuffer();
			buf.append("{M}")
				.append(Str.t[1306]).append("{m}");
			subject = (string) pStateData[3];
			if (null != subject && subject.Length > 0)
			{
				buf.append(" ").append(subject);
			}
			ctrl = new FTIControl(buf.ToString(), null, 0, -1,
				257);
			ctrl.setLinkCommand(id2cmd(66171));
			ctrl.setActionId(13);
			m_indexOfSubjectControl = pLayout.addChild(ctrl);
			pLayout.addChild(new SpacerControl());
		}

		/// <summary>
		/// Adds the message heading, a text control with the body from slot 4 (null text when
		/// empty), and the signature from slot 5 when it is not blank after trimming.
		/// </summary>
		private void addComponentMessageToLayoutOfCompose(Layout pLayout, object[]
			pStateData)
		{
			FTIControl ctrl = null;
			FTIControl textBox = null;
			FTIControl signature = null;
			string body = null;
			string signatureString = null;
			SpacerControl blank = null;
			StringBuffer buf = null;

			buf = new StringBuffer();
			buf.append("{M}")
				.append(Str.t[1304]).append("{m}");
			ctrl = new FTIControl(buf.ToString(), null, 2, -1,
				257);
			ctrl.setLinkCommand(id2cmd(66171));
			ctrl.setActionId(9);
			m_indexOfMessageControl = pLayout.addChild(ctrl);
			pLayout.addChild(new SpacerControl());

			body = (string) pStateData[4];
			if (null != body && body.Length > 0)
			{
				textBox = new FTIControl(body, null, 0, -1,
					STATEFLAG_HIDE_ONESEARCH);
			}
			else
			{
				textBox = new FTIControl(null, null, 0, -1,
					STATEFLAG_HIDE_ONESEARCH);
			}
			pLayout.addChild(textBox);

			signatureString = (string) pStateData[5];
			if (null != signatureString && signatureString.Trim().Length > 0)
			{
				// The invisible spacer of height 5 separates the signature from the body text.
				blank = new SpacerControl();
				blank.setVisibility(false);
				blank.setHeight(5);
				pLayout.addChild(blank);
				signature = new FTIControl(signatureString, null, 0, -1,
					STATEFLAG_HIDE_ONESEARCH);
				pLayout.addChild(signature);
			}
		}

	}
}
