/*
 * Builds the mail panel's folder overview list, its mark-emails selection mode, the mail settings
 * screens and a placeholder screen shown while one email loads. createOverview reads the folder
 * position from state data, fetches one page of headers from m_mailMan under a ticket, and either
 * returns a loading or error screen or builds one FTIControl per header, restores the earlier
 * selection through a bookmark, and writes the position back with smSetStateData. In mark mode
 * (USI mode id 5 or above) each row keeps its header attribute array, and flag value 2 in element
 * 4 marks it selected. setEmailSelection and selectionChangedOnMarkMailsList toggle that flag,
 * keep m_selectedEmailsCounter between 0 and m_selectedEmailsTotal, and rebuild the menu through
 * addCommandsToLayoutOfMarkEmail. The settings screens read their current values from
 * RallaLin.s_rallalin.
 */
namespace com.yahoo.go.app
{

	using Vector = javaNet.util.Vector;

	using AbstractManager = com.yahoo.go.app.protocol.AbstractManager;
	using ButtonControl = com.yahoo.go.skinui.ButtonControl;
	using CommandEx = com.yahoo.go.skinui.CommandEx;
	using Component = com.yahoo.go.skinui.Component;
	using FTIControl = com.yahoo.go.skinui.FTIControl;
	using IKeyListener = com.yahoo.go.skinui.IKeyListener;
	using IIdleTimeListener = com.yahoo.go.skinui.IIdleTimeListener;
	using ILayoutListener = com.yahoo.go.skinui.ILayoutListener;
	using ImageHolder = com.yahoo.go.skinui.ImageHolder;
	using Layout = com.yahoo.go.skinui.Layout;
	using NavContentArea = com.yahoo.go.skinui.NavContentArea;
	using ResolutionSkinData = com.yahoo.go.skinui.ResolutionSkinData;
	using SpacerControl = com.yahoo.go.skinui.SpacerControl;
	using Str = com.yahoo.go.skinui.Str;

	using Util = com.yahoo.go.util.Util;

	using Command = javax.microedition.lcdui.Command;

	using Boolean = javaNet.lang.Boolean;
	using Integer = javaNet.lang.Integer;
	using Long = javaNet.lang.Long;
	using StringBuffer = javaNet.lang.StringBuffer;
	using System = javaNet.lang.System;
	using Date = javaNet.util.Date;

	public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
	{
		/// <summary>
		/// Marks or unmarks every mail row at once. Rows are the FTIControls with action id 0,
		/// whose attribute element 4 holds the flags Integer; controls with other action ids are
		/// left alone.
		/// </summary>
		private void setEmailSelection(Layout layout, bool markEmails)
		{
			if (layout != null)
			{
				int messageFlags;
				int n = layout.size();
				for (int i = 0; i < n; i++)
				{
					Component comp = layout.elementAt(i);
					if (comp is FTIControl && comp.getActionId() == 0)
					{
						FTIControl item = (FTIControl)comp;
						object[] itemAttributes = (object[])item.getAttribute();
						messageFlags = ((Integer)itemAttributes[4]).intValue();
						if (markEmails)
						{
							item.setImages(new ImageHolder[] { getImageHolderCheck() }); // change image to "checked"
							item.setLinkCommand(id2cmd(66124));
							// A new Integer replaces the old one in the attribute array, so later
							// reads of element 4 see the changed flags.
							itemAttributes[4] = /* set selected flag */new Integer(messageFlags | 2);
						}
						else
						{
							item.setImages(new ImageHolder[] { getImageHolderUncheck() }); // change image to "not checked"
							item.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
							itemAttributes[4] = /* delete selected flag */new Integer(messageFlags & ~2);
						}
					}
				}
				// reset selected mails counter after setting or resetting of selections
				if (markEmails)
				{
					m_selectedEmailsCounter = m_selectedEmailsTotal;
				}
				else
				{
					m_selectedEmailsCounter = 0;
				}

				// add commands needed
				if (layout != null)
				{
					// The menu depends on the counter, so it is rebuilt only after the counter has
					// been updated.
					addCommandsToLayoutOfMarkEmail(layout);
				}
			}
		}

		/// <summary>
		/// Toggles the selected flag of one row. For example, flags 3 become 3 &amp; ~2 = 1 and the
		/// counter drops, while flags 1 become 1 | 2 = 3 and the counter rises. The counter is
		/// clamped to 0..m_selectedEmailsTotal, so repeated toggles cannot push it out of range.
		/// </summary>
		private void selectionChangedOnMarkMailsList(Layout layout, FTIControl item)
		{
			object[] itemAttributes = (object[])item.getAttribute();
			int messageFlags = ((Integer)itemAttributes[4]).intValue();

			if ((messageFlags & 2) != 0)
			{
				// switch off selection
				itemAttributes[4] = /* delete selected flag */new Integer(messageFlags & ~2);
				item.setImages(new ImageHolder[] { getImageHolderUncheck() }); // change image to "not checked"
				// Unchecked rows get the soft-key OK command and checked rows get 66124, the same
				// pairing setEmailSelection uses.
				item.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
				if (m_selectedEmailsCounter > 0)
				{
					m_selectedEmailsCounter--;
				}
			}
			else
			{
				// switch on selection
				itemAttributes[4] = /* set selected flag */new Integer(messageFlags | 2);
				item.setImages(new ImageHolder[] { getImageHolderCheck() }); // change image to "checked"
				item.setLinkCommand(id2cmd(66124));
				if (m_selectedEmailsCounter < m_selectedEmailsTotal)
				{
					m_selectedEmailsCounter++;
				}
			}

			// add commands needed
			if (layout != null)
			{
				addCommandsToLayoutOfMarkEmail(layout);
			}
		}

		/// <summary>
		/// Builds the menu for mark mode from m_selectedEmailsCounter. With nothing selected, only
		/// 741 and back are offered. With a selection, the menu holds 756, 725, 669, a submenu
		/// titled Str.t[592] and back, and 741 is added first unless every row is selected. For
		/// example, with total 10 and counter 10, 741 is left out. Go-to-top and go-to-end are
		/// appended in every case.
		/// </summary>
		private void addCommandsToLayoutOfMarkEmail(Layout pLayout)
		{
			Command[] commands = null;
			Command[] moreCommands = null;
			Vector commandsVector = null;
			bool currentFolderIsSpamFolder = false;
			commandsVector = new Vector();
			currentFolderIsSpamFolder = isCurrentFolderSpamFolder();

			if (m_selectedEmailsCounter == 0)
			{
				commandsVector.addElement(id2cmd(741));
				commandsVector.addElement(id2cmd(CID_BACK));
			}
			else
			{
				// In the spam folder the submenu holds 742 and 744; elsewhere 743 is added as a
				// third entry.
				if (currentFolderIsSpamFolder)
				{
					Command[] commandsTemp = { id2cmd(742), id2cmd(744) };
					moreCommands = commandsTemp;
				}
				else
				{
					Command[] commandsTemp = { id2cmd(742), id2cmd(744), id2cmd(743) };
					moreCommands = commandsTemp;
				}
				if (m_selectedEmailsCounter != m_selectedEmailsTotal)
				{
					commandsVector.addElement(id2cmd(741));
				}
				commandsVector.addElement(id2cmd(756));
				commandsVector.addElement(id2cmd(725));
				commandsVector.addElement(id2cmd(669));
				commandsVector.addElement(new CommandEx(Str.t[592], moreCommands, 4, 0, -1));
				commandsVector.addElement(id2cmd(CID_BACK));
			}
			commandsVector.addElement(s_cmdGoToTopOfPage);
			commandsVector.addElement(s_cmdGoToEndOfPage);

			// setCommands takes an array, so the Vector is copied into one sized to its element
			// count.
			commands = new Command[commandsVector.size()];
			commandsVector.CopyTo(commands);
			pLayout.setCommands(commands);
		}

		/// <summary>
		/// Builds the overview page for one folder. stateData holds {folder id, start offset,
		/// count, unread}. When it is null, the inbox is shown from offset 0 and a fresh
		/// four-element array is created; that array is filled in at the end.
		/// </summary>
		private Layout createOverview(object[] stateData, bool preselectMode)
		{
			/* create title */
			m_title = null;
			string mailFolder;
			int start;
			int count;
			int unread;
			if (stateData == null)
			{
				mailFolder = m_mailMan.m_inboxId;
				start = 0;
				count = 0;
				unread = 0;
				stateData = new object[4];
			}
			else
			{
				// a folder not known yet (the mailbox was still loading) is the inbox
				mailFolder = stateData[0] != null ? (string)stateData[0] : m_mailMan.m_inboxId;
				start = ((Integer)stateData[1]).intValue();
				count = ((Integer)stateData[2]).intValue();
				unread = ((Integer)stateData[3]).intValue();
			}

			// Find former selected email
			string emailFromText = null;
			string emailSubject = null;
			int selectedIndex = -1;
			int USIMode = smGetUSIModeId(smGetUSI());
			object[] backupBookmark = null;
			Component comp = RallaLin.s_navContent.getContent();
			if (comp is Layout)
			{
				Layout layout = (Layout)comp;
				comp = layout.getSelectedItem();
				if (comp is FTIControl)
				{
					FTIControl item = (FTIControl)comp;
					object attr = item.getAttribute();
					if (item.getActionId() == 0 && attr != null)
					{
						backupBookmark = layout.getBookmarkFromState();
						object[] itemAttributes = (object[])attr;
						emailFromText = (string)itemAttributes[0];
						emailSubject = (string)itemAttributes[1];
					}
				}
			}

			/* create layout */
			Layout mailLayout = new Layout();
			int adItemIdx = -1;
			// The ad item is added before anything else, and the value addChild returns is passed
			// to excludeAdsFromBookmark at the end.
			adItemIdx = mailLayout.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
			mailLayout.setLayoutListener(this);
			mailLayout.setCommandListener(this);
			mailLayout.setStyle(2);
			mailLayout.setAlwaysShowSelection(true);

			/* check for changes on pending commands */
			bool wasReset = checkForPendingChanges();
			Ticket ticket = Ticket.getUserTicket(2, this);
			object[] oa = null;
			if (mailFolder != null)
			{
				// The header request is bracketed by startPage and endPage on the manager.
				AbstractManager.startPage(m_mailMan);
				oa = m_mailMan.getHeaders(ticket, mailFolder, start, MAX_ON_PAGE);
				AbstractManager.endPage();
			}
			// Ticket.NETWORK on the ticket means the request is still in progress; a loading screen is
			// returned, and the state data is not saved on this path.
			if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				setLoadingTitle(ticket, Str.t[1379]); // display waiting info
				string mailFolderFixed = null;
				if (mailFolder != null)
				{
					mailFolderFixed = m_mailMan.getFolderName(mailFolder);
				}
				mailLayout = createLoadingScreen(19, new string[] { mailFolderFixed });
				return mailLayout;
			}
			else if (oa != null && (ticket.flags & Ticket.CACHED) == Ticket.CACHED)
			{
				// A cached reply supplies fresh count and unread values, replacing those from
				// stateData.
				count = ((Integer)oa[1]).intValue();
				unread = ((Integer)oa[2]).intValue();
				if (!wasReset && Util.isEqual(mailFolder, m_mailMan.m_inboxId))
				{ // if we're not just started and inbox is selected,
					NavContentArea.consumeGlobalNotifications(NOTIFICATION_ID); // mark notifications for Mail as read
				}
			}
			else
			{
				// With neither a network nor a cached result, a stopped mail service or an offline
				// ticket gives an error screen; otherwise unread is reset to 0 and building
				// continues.
				if (RallaLin.s_rallalin.isMailServiceStopped())
				{
					createErrorScreen(mailLayout, Str.t[569]);
					return mailLayout;
				}
				else if ((ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
				{
					createErrorScreen(mailLayout, Str.t[267]);
					return mailLayout;
				}
				else
				{
					unread = 0;
				}
			}
			if (oa != null)
			{
				string folderName = m_mailMan.getFolderName(mailFolder);
				if (folderName != null)
				{
					// A negative unread count is shown as 0. The range is clipped to count: with
					// start 20, a page size of 10 and count 25, it reads 21 to 25; with count 0,
					// both ends become 0.
					int i = unread >= 0 ? unread : 0;
					string title1 = Util.buildString(Str.t[1383], new object[] { folderName, Integer.ToString(i) });
					int from = start + 1;
					int to = start + MAX_ON_PAGE;
					if (from > count)
					{
						from = count;
					}
					if (to > count)
					{
						to = count;
					}
					string title2 = Util.buildTitleString(null, Integer.ToString(count), from, to, 1, count, true);
					m_title = title1 + '\t' + title2;
				}

				Vector headers = (Vector)oa[0];

				if (headers.size() > 0)
				{
					// A next page exists when this page ends before count; a previous page exists
					// when start is past 0.
					bool nextChoice = start + MAX_ON_PAGE < count;
					bool previousChoice = start > 0;
					bool isEndOfPage = true;
					ImageHolder ih;
					// previous page
					if (previousChoice && USIMode < 5)
					{
						StringBuffer sb = new StringBuffer();
						sb.append("\u001B").append("I:0").append("\u001B");
						string text = sb.ToString();
						FTIControl previous = new FTIControl(text, new ImageHolder[] { getImageHolderLeftTriangle() }, 2, -1, 1025);
						previous.setActionId(16);
						previous.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
						mailLayout.addChild(previous);
						mailLayout.addChild(new SpacerControl());
					}
					// layout for every list item
					for (int row = 0; row < headers.size(); row++)
					{
						object[] msgAttributes = (object[])headers.elementAt(row);
						int messageFlags = ((Integer)msgAttributes[4]).intValue();
						// clear selected flag from former selection
						if ((messageFlags & 2) == 2)
						{
							int newFlag = messageFlags & ~2;
							msgAttributes[4] = new Integer(newFlag);
							messageFlags = newFlag;
						}
						string msgFromName = (string)msgAttributes[6];
						string msgFrom = (string)msgAttributes[5];
						// Check for previously opened email
						if (isEndOfPage && emailFromText != null && emailFromText.Equals(msgFrom))
						{
							isEndOfPage = false;
						}

						// create control for every list item
						if (USIMode >= 5)
						{
							// mark emails mode is on
							if ((messageFlags & 2) != 0)
							{
								ih = getImageHolderCheck(); // mark image
							}
							else
							{
								ih = getImageHolderUncheck(); // unmark image
							}
						}
						else
						{
							ih = getImageByAttributes(messageFlags);
						}

						string mailSubject = (string)msgAttributes[0];
						if (Util.isEmpty(mailSubject))
						{
							mailSubject = Str.t[111];
						}
						string form = formatMailAddressForDisplay(msgAttributes);

						string[] loadingData = getLoadingData(mailSubject, form);

						StringBuffer sb1 = getESCSequenceForControl(messageFlags, mailSubject, form);

						string text1 = sb1.ToString();

						// Rows with flag 1 get style 2 and m_UserData FALSE; other rows get style
						// 0 and TRUE.
						FTIControl newControl = new FTIControl(text1, new ImageHolder[] { ih }, ((messageFlags & 1) != 0) ? 2 : 0, -1, 1025);
						newControl.setActionId(0);
						if ((messageFlags & 1) != 0)
						{
							newControl.m_UserData = Boolean.FALSE;
						}
						else
						{
							newControl.m_UserData = Boolean.TRUE;
						}
						// Mark-mode rows keep the whole header array, because the selection
						// methods read and write element 4. Normal rows keep {sender, name,
						// absolute index row+start, loading data} and open with command 65558.
						if (USIMode >= 5)
						{
							newControl.setAttribute(msgAttributes);
							newControl.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
						}
						else
						{
							newControl.setAttribute(new object[] { msgFrom, msgFromName, new Integer(row + start), loadingData });
							newControl.setLinkCommand(id2cmd(65558));
						}

						// Spacers go between rows, never before the first one.
						if (row > 0)
						{
							mailLayout.addChild(new SpacerControl());
						}
						mailLayout.addChild(newControl);
						// Check for previously opened email
						if (emailFromText != null && emailFromText.Equals(msgFrom) && emailSubject != null && emailSubject.Equals(msgFromName))
						{
							// selectedIndex is a position in the layout, so it counts the ad, the
							// previous link and the spacers; the last matching row wins.
							selectedIndex = mailLayout.size() - 1;
						}
					}

					// next page
					if (nextChoice && USIMode < 5)
					{
						FTIControl next = new FTIControl(Str.t[608], null, 2, -1, 1);
						next.setActionId(8);
						next.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
						mailLayout.addChild(new SpacerControl());
						mailLayout.addChild(next);
						mailLayout.addChild(new SpacerControl());
					}

					// Search for list item and set selected index
					int i = m_folderIndex;
					int lastIndex = mailLayout.getPrevSelectableItem(mailLayout.size() - 1);
					if (USIMode < 5)
					{
						if (previousChoice && i < 2)
						{
							i = 2;
							i = mailLayout.getNextSelectableItem(i);
						}
						if (nextChoice)
						{
							lastIndex -= 2;
							lastIndex = mailLayout.getPrevSelectableItem(lastIndex);
						}
					}
					if (i > lastIndex)
					{
						i = lastIndex;
					}
					if (i < 0)
					{
						i = 0;
					}
					// Only normal mode stores the clamped index back; mark mode leaves
					// m_folderIndex unchanged.
					if (USIMode < 5)
					{
						m_folderIndex = i;
					}
					if (preselectMode)
					{
						if (backupBookmark != null)
						{
							// If no row matched the remembered sender, the stored folder index is
							// used and the bookmark's component state is dropped. Otherwise the
							// matching row's index is used.
							if (isEndOfPage)
							{
								backupBookmark[2] = null; // prevent "Component state error !" on data set change
								backupBookmark[1] = new Integer(m_folderIndex);
							}
							else
							{
								backupBookmark[1] = new Integer(selectedIndex);
							}
							mailLayout.setBookmark(backupBookmark);
						}
						else
						{
							object[] bookmark = new object[3];
							bookmark[0] = new Integer(-1); // do not use indicator for navbar
							bookmark[2] = null; // prevent "Component state error !" on data set change
							bookmark[1] = new Integer(m_folderIndex);
							mailLayout.setBookmark(bookmark);
						}
					}
				} // end of if (headers.size() > 0)

				// In mark mode the page's header count becomes the total that the counter is
				// compared against.
				if (USIMode >= 5)
				{
					m_selectedEmailsTotal = headers.size();
					addCommandsToLayoutOfMarkEmail(mailLayout);
				}
			} // end of if (oa != null)

			// on empty folder create alert screen
			if (mailLayout.size() == 0)
			{
				if (RallaLin.s_rallalin.isMailServiceStopped())
				{
					createErrorScreen(mailLayout, Str.t[569]);
				}
				else if (ticket != null && ((ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE))
				{
					createErrorScreen(mailLayout, Str.t[267]);
				}
				else
				{
					FTIControl emptyFolder = new FTIControl(Str.t[109], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
					mailLayout.addChild(emptyFolder);
					if (USIMode < 5)
					{
						addCommandsToLayoutOfOverviewNotOnMail(mailLayout);
					}
					else
					{
						// An empty folder in mark mode offers only mark-as-unread and back.
						mailLayout.setCommands(id2cmd(new int[] { ACTION_MARKASUNREAD, CID_BACK }));
					}
				}
			}

			// save folder position for full page refresh
			stateData[0] = mailFolder;
			stateData[1] = new Integer(start);
			stateData[2] = new Integer(count);
			stateData[3] = new Integer(unread);
			smSetStateData(stateData);
			excludeAdsFromBookmark(adItemIdx, mailLayout);
			return mailLayout;
		}

		/// <summary>
		/// Builds the main mail settings list. When the previous stacked screen is the carousel
		/// panel, it adds a title control with action 12 and a background text control, and it
		/// appends the carousel's settings items at the end; otherwise it adds plain text. The
		/// three toggles appear only while the mail service runs.
		/// </summary>
		private Layout createEmailSettings()
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(id2cmd(new int[] { 12 }));

			object[] prev = smGetPreviousStackedUSI();
			if (prev != null && Util.isEqual(smGetUSIPanelId(prev), "rallalin-carousel"))
			{
				StringBuffer text = new StringBuffer("{S:1}");
				text.append(Str.t[1271]);
				text.append("{S0}");
				FTIControl backControl = new FTIControl(text.ToString(), null, 12, ResolutionSkinData.view_title_background_color, 768);
				layout.addChild(backControl);
				FTIControl bgImage = new FTIControl(Str.t[522], null, -1, ResolutionSkinData.graphics_background_medium, STATEFLAG_HIDE_ONESEARCH);
				layout.addChild(bgImage);
			}
			else
			{
				layout.addText(Str.t[522]);
			}

			string buttonText = "";

			if (!RallaLin.s_rallalin.isMailServiceStopped())
			{
				layout.addChild(new SpacerControl());
				// The alert label uses the inverse of isMailAlertStopped, so Str.t[694] marks the
				// enabled state for all three toggles.
				buttonText = Util.buildString(Str.t[1254], new object[] { RallaLin.s_rallalin.isMailAlertStopped() ? Str.t[693] : Str.t[694] });
				FTIControl alerts = new FTIControl(buttonText, null, 0, -1, 1);
				alerts.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
				alerts.setActionId(ACTION_MAIL_SETTINGS_ALERTS);
				layout.addChild(alerts);

				layout.addChild(new SpacerControl());
				buttonText = Util.buildString(Str.t[1256], new object[] { RallaLin.s_rallalin.askForConfirmationInMail() ? Str.t[694] : Str.t[693] });
				FTIControl askForConfirmation = new FTIControl(buttonText, null, 0, -1, 1);
				askForConfirmation.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
				askForConfirmation.setActionId(ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION);
				layout.addChild(askForConfirmation);

				layout.addChild(new SpacerControl());
				buttonText = Util.buildString(Str.t[1295], new object[] { RallaLin.s_rallalin.isPushEmailEnabled() ? Str.t[694] : Str.t[693] });
				FTIControl psyhEmail = new FTIControl(buttonText, null, 0, -1, 1);
				psyhEmail.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
				psyhEmail.setActionId(ACTION_MAIL_SETTINGS_PUSH_EMAIL);
				layout.addChild(psyhEmail);
			}
			if (prev != null && Util.isEqual(smGetUSIPanelId(prev), "rallalin-carousel"))
			{
				CarouselPanel.gsAppendSettingsItems(layout, WIDGET_ID);
			}
			return layout;
		}

		/// <summary>
		/// Alert choice screen. Exactly one of the two buttons is checked: "on" while alerts are
		/// not stopped.
		/// </summary>
		private Layout createEmailAlertSettings()
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, 13 }));
			layout.addText(Str.t[328]);

			ButtonControl on = new ButtonControl(Str.t[25], 4);
			on.setActionId(ACTION_MAIL_SETTINGS_DO_ALERT);
			on.setCheck(!RallaLin.s_rallalin.isMailAlertStopped());
			on.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(on);

			ButtonControl off = new ButtonControl(Str.t[20], 4);
			off.setActionId(ACTION_MAIL_SETTINGS_DO_NOT_ALERT);
			off.setCheck(RallaLin.s_rallalin.isMailAlertStopped());
			off.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(off);

			return layout;
		}

		/// <summary>
		/// Push-email choice screen. "on" is checked when push email is enabled and "off"
		/// otherwise.
		/// </summary>
		private Layout createEmailPushEmailSettings()
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, 13 }));
			layout.addText(Str.t[523]);

			ButtonControl on = new ButtonControl(Str.t[25], 4);
			on.setActionId(ACTION_MAIL_SETTINGS_PUSH_EMAIL_ON);
			on.setCheck(RallaLin.s_rallalin.isPushEmailEnabled());
			on.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(on);

			ButtonControl off = new ButtonControl(Str.t[20], 4);
			off.setActionId(ACTION_MAIL_SETTINGS_PUSH_EMAIL_OFF);
			off.setCheck(!RallaLin.s_rallalin.isPushEmailEnabled());
			off.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(off);

			return layout;
		}

		/// <summary>
		/// Confirmation choice screen. The buttons are checked from askForConfirmationInMail in the
		/// same way.
		/// </summary>
		private Layout createEmailAskForConfirmationSettings()
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, 13 }));
			layout.addText(Str.t[521]);

			ButtonControl on = new ButtonControl(Str.t[25], 4);
			on.setActionId(ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_ON);
			on.setCheck(RallaLin.s_rallalin.askForConfirmationInMail());
			on.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(on);

			ButtonControl off = new ButtonControl(Str.t[20], 4);
			off.setActionId(ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_OFF);
			off.setCheck(!RallaLin.s_rallalin.askForConfirmationInMail());
			off.setCommands(id2cmd(new int[] { ACTION_BODY_LINK, Util.getCSKStringID() | COK, 13 }));
			layout.addChild(off);

			return layout;
		}

		/// <summary>
		/// Decides whether pending offline changes must be sent. Without push email, a period other
		/// than -1 forces a check once it has passed; for example, 15 minutes is 15 * 60 * 1000 =
		/// 900000 ms after m_lastUpdate. New or changed mail, or more than 86400000 ms (one day)
		/// since the last update, also forces a check. It returns true only when the check ran.
		/// </summary>
		private bool checkForPendingChanges()
		{
			bool needToCheckMailChanges = false;
			if (!RallaLin.s_rallalin.isPushEmailEnabled())
			{
				long period = RallaLin.s_rallalin.getOnlineConnectionPeriod();
				if (period != -1)
				{
					if ((m_lastUpdate + period * 60L * 1000L) < javaNet.lang.System.currentTimeMillis())
					{
						needToCheckMailChanges = true;
					}
				}
			}
			if (needToCheckMailChanges || RallaLin.s_rallalin.m_newMailArrived || RallaLin.s_rallalin.m_mailChanged || m_lastUpdate + 86400000L < javaNet.lang.System.currentTimeMillis())
			{
				// check if some changes (labeling, mark as read/sent, delete etc.) were done while there was no connection
				Ticket ticket = Ticket.getUserTicket(13, this);
				checkForPendingCommands(ticket);

				// The timestamp is stored under "mail.updatets", and the three RallaLin flags are
				// cleared so the same change does not trigger another check.
				m_lastUpdate = javaNet.lang.System.currentTimeMillis();
				m_mailMan.storeDelayed("mail.updatets", new Long(m_lastUpdate), 1);
				RallaLin.s_rallalin.m_newMailArrived = RallaLin.s_rallalin.m_mailChanged = RallaLin.s_rallalin.m_needToCheckForNewMail = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Falls back to -1 when there is no m_passion_center; createOverview clamps that to 0.
		/// </summary>
		private void setOverviewIndices()
		{
			if (m_passion_center != null)
			{
				m_folderIndex = m_passion_center.getSelectedIndex();
			}
			else
			{
				m_folderIndex = -1;
			}
		}

		/// <summary>
		/// Shows the known parts of an email while its body loads. email holds {subject, sender
		/// name, address, date in seconds as text, flags}, and flag 16 adds the attachment line.
		/// </summary>
		public virtual Layout createEmailLoadingScreen(object[] email, int pos, int total, bool external)
		{
			Layout layout = new Layout();
			layout.enableTextMarker(true);

			// subject
			string subject = (string)email[0];

			if (Util.isEmpty(subject))
			{
				subject = Str.t[111];
			}

			StringBuffer sb = new StringBuffer();
			sb.append("\u001B").append("S:2").append("\u001B").append(subject).append("\u001B").append("S0").append("\u001B");
			FTIControl ctrl = new FTIControl(sb.ToString(), null, 2, ResolutionSkinData.graphics_background_medium, STATEFLAG_HIDE_ONESEARCH);
			layout.addChild(ctrl);

			// from
			string from = (string)email[1];
			string from_addr = (string)email[2];
			// Without an address only the name is shown; otherwise both are formatted through
			// Str.t[1351].
			if (Util.isEmpty(from_addr))
			{
				from_addr = from;
			}
			else
			{
				from_addr = Util.buildString(Str.t[1351], new object[] { from_addr, from });
			}
			sb = new StringBuffer();
			sb.append("\u001B").append("S:2").append("\u001B").append("\u001B").append("F:").append(2).append("\u001B").append(Str.t[1303]).append(" ").append("\u001B").append("F:0").append("\u001B").append(from_addr).append("\u001B").append("S0").append("\u001B");
			ctrl = new FTIControl(sb.ToString(), null, 0, ResolutionSkinData.graphics_background_medium, STATEFLAG_HIDE_ONESEARCH);
			layout.addChild(ctrl);

			// date
			string date = Util.formatDate(new Date(Long.parseLong((string)email[3]) * 1000L), true);
			sb = new StringBuffer();
			sb.append("\u001B").append("S:2").append("\u001B").append("\u001B").append("F:").append(2).append("\u001B").append(Str.t[1302]).append(" ").append("\u001B").append("F:0").append("\u001B").append(date).append("\u001B").append("S0").append("\u001B");
			ctrl = new FTIControl(sb.ToString(), null, 0, ResolutionSkinData.graphics_background_medium, STATEFLAG_HIDE_ONESEARCH);
			layout.addChild(ctrl);

			// attachment?
			bool has_attachments = (((Integer)email[4]).intValue() & 16) > 0;
			if (has_attachments)
			{
				FTIControl attachment = new FTIControl(Str.t[961], null, 2, ResolutionSkinData.graphics_background_medium, STATEFLAG_HIDE_ONESEARCH);
				layout.addChild(attachment);
			}

			// simulate loading
			FTIControl load = FTIControl.getUpdateControl(Str.t[1378]);
			layout.addChild(load);
			// The update control is kept in m_loadingControl for other code of this panel.
			m_loadingControl = load;

			// The very tall height lets all the controls lay out without being limited by the
			// screen.
			layout.resize(0, 0, ResolutionSkinData.Display_Width, 1000000);

			object[] storedData = (object[])smGetStateData();
			// State 6 selects horizontal loading, and element 3 of the stored state data tells
			// whether only one email is shown; both shape the detail commands.
			bool horizontalMailLoading = m_currentState == 6; // horizontal mail loading
			bool singleEmail = ((Boolean)storedData[3]).booleanValue();
			addCommandsToLayoutOfMailDetail(layout, storedData, horizontalMailLoading, singleEmail, pos);
			layout.setCommandListener(this);
			return layout;
		}

		/// <summary>
		/// Returns {subject, sender} for the loading screen, or null when the sender is null. An
		/// empty subject uses Str.t[111]. A sender longer than 30 characters is cut to 27
		/// characters plus "...", giving exactly 30.
		/// </summary>
		private string[] getLoadingData(string subject, string sender)
		{
			string[] res = null;

			if (Util.isEmpty(subject))
			{
				subject = Str.t[111];
			}

			if (sender != null)
			{
				if (sender.Length > 30)
				{
					sender = sender.Substring(0, 27) + "...";
				}
				res = new string[] { subject, sender };
			}

			return res;
		}
	}
}
