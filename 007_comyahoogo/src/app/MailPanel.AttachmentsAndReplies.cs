/*
 * Builds the mail panel's captcha and image-attachment screens, saves a downloaded attachment to a
 * photo folder, and prepares composer state for reply, forward, draft restore and default compose.
 * Composer state is a 15-slot object array that these methods share by index: 0 To, 1 Cc and 13
 * Bcc vectors, 3 subject, 4 message, and 12 a flag set when Cc or Bcc is non-empty.
 * storeComposedMessage writes that array as a 12-slot record under s_composeIdx, and
 * fillAndResetComposer reads it back, so their slot mappings must stay exact inverses. Network
 * fetches are bracketed by AbstractManager.startPage/endPage and tied to a user ticket. Screens
 * change through setState, which pushes a new panel state only when the panel is not already in
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace com.yahoo.go.app
{
	public partial class MailPanel : PanelController, com.yahoo.go.skinui.ILayoutListener, ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		/// <summary>
		/// Moves the pending captcha request from the mail manager into slot 10 of the current
		/// state data and clears it on the manager, so each request is used once. The request must
		/// be non-null and hold the image source in slot 0 and the key in slot 1.
		/// </summary>
		private com.yahoo.go.skinui.Layout createCaptchaDialog()
		{
			com.yahoo.go.skinui.Layout layout = new com.yahoo.go.skinui.Layout();
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			object[] stateData = (object[])PanelController.smGetStateData();
			object[] capReq = m_mailMan.m_captchaRequest;
			stateData[10] = capReq;
			m_mailMan.m_captchaRequest = null;
			layout.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[104], null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
			string captchaSource = (string)capReq[0];
			string captchaKey = (string)capReq[1];
			string captchaFallback = null;
			// The width is the display width minus two image margins and two layout margins, so
			// the image fits inside both. Height 0 plus auto-resize lets the control take the
			// image's real height once it has loaded.
			com.yahoo.go.skinui.ImageHolder image = IconManager.getImageHolder(captchaSource, captchaKey, captchaFallback, com.yahoo.go.skinui.ResolutionSkinData.Display_Width - 2 * com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN - 2 * com.yahoo.go.skinui.ResolutionSkinData.LAYOUT_STANDARD_MARGIN, com.yahoo.go.skinui.ResolutionSkinData.Display_Height, false, false);
			image.setHeight(0);
			image.setAutoResizeAfterLoading(true);
			com.yahoo.go.skinui.IconControl iconControl = new com.yahoo.go.skinui.IconControl(image, 1);
			layout.addChild(iconControl);
			com.yahoo.go.skinui.FTIControl textControl = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[105], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
			layout.addChild(textControl);
			com.yahoo.go.skinui.LineEditControl input = new com.yahoo.go.skinui.LineEditControl(10, "", com.yahoo.go.skinui.LineEditControl.INPUT_STANDARD);
			input.selected();
			// Command 13 is handled both by the input line, through this panel, and by the submit
			// button below, so either one can send the answer.
			input.setCommandHandling(id2cmd(new int[]{13}), this);
			layout.addChild(input);
			javaNet.lang.StringBuffer buf = new javaNet.lang.StringBuffer(32);
			buf.append("{I:0}");
			buf.append("{S:1}");
			buf.append(com.yahoo.go.skinui.Str.t[597]);
			buf.append("{S:0}");
			string label = buf.ToString();
			com.yahoo.go.skinui.FTIControl button = new com.yahoo.go.skinui.FTIControl(label, new object[]{ getImageHolderSubmitArrow() }, 0, -1, 1281);
			button.setVerticalAlignment(3);
			button.setCommands(id2cmd(new int[]{66290, 13}));
			button.setActionId(ACTION_CAPTCHA_RESPONSE);
			layout.addChild(button);
			return layout;
		}

		/// <summary>
		/// State data slot 0 holds the attachment array (1 name, 3 message id, 4 attachment id) and
		/// slot 1 a Boolean. The save command 736 is offered only when file access is allowed and
		/// slot 1 is false. afterDoAttachmentSave sets slot 1 to TRUE after a successful save, so
		/// the command is gone when this screen is rebuilt.
		/// </summary>
		private com.yahoo.go.skinui.Layout createImageAttachment()
		{
			com.yahoo.go.skinui.Layout layout = new com.yahoo.go.skinui.Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			object[] stateData = (object[])PanelController.smGetStateData();
			object[] mail = (object[])stateData[0];
			javaNet.lang.Boolean passion = (javaNet.lang.Boolean) stateData[1];
			string name = (string)mail[1];
			string messageId = (string)mail[3];
			string attachmentId = (string)mail[4];
			javaNet.util.Vector cmds = new javaNet.util.Vector();
			if (RallaLin.s_rallalin.isFileAccessAllowed() && !(passion).booleanValue())
			{
				cmds.addElement(id2cmd(736));
			}
			cmds.addElement(id2cmd(CID_BACK));
			javax.microedition.lcdui.Command[] ca = new javax.microedition.lcdui.Command[cmds.size()];
			cmds.CopyTo(ca);
			layout.setCommands(ca);
			Ticket ticket = Ticket.getUserTicket(5, this);
			com.yahoo.go.app.protocol.AbstractManager.startPage(m_mailMan);
			byte[] img;
			img = m_mailMan.getImageAttachment(ticket, messageId, attachmentId, com.yahoo.go.skinui.ResolutionSkinData.Display_Width - 2 * com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN - 2 * com.yahoo.go.skinui.ResolutionSkinData.LAYOUT_STANDARD_MARGIN, com.yahoo.go.skinui.ResolutionSkinData.Display_Height);
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			setLoadingTitle(ticket, com.yahoo.go.skinui.Str.t[1380]);
			// There are three outcomes. Null bytes replace the whole layout with a loading screen,
			// which discards the commands set above. An empty array gives one error. Bytes that do
			// not produce an image give another error.
			if (img != null)
			{
				if (img.Length > 0)
				{
					com.yahoo.go.skinui.IconControl imageControl = new com.yahoo.go.skinui.IconControl(new com.yahoo.go.skinui.ImageHolder(img), 1);
					if (imageControl.isImageAvailable())
					{
						layout.addChild(imageControl);
						com.yahoo.go.skinui.FTIControl infoControl = new com.yahoo.go.skinui.FTIControl(name, null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
						infoControl.setHorizontalAlignment(3);
						layout.addChild(infoControl);
					}
					else
					{
						createErrorScreen(layout, com.yahoo.go.skinui.Str.t[96]);
					}
				}
				else
				{
					createErrorScreen(layout, com.yahoo.go.skinui.Str.t[367]);
				}
			}
			else
			{
				layout = createLoadingScreen(18, new string[]{name});
			}
			return layout;
		}

		/// <summary>
		/// Strips any path prefix, using either separator. For example, "a/b\c.jpg" has its last
		/// '/' at 1 and its last '\' at 3, so cut is 3 and the result is "c.jpg". With no
		/// separator, cut is -1 and the whole name is kept. Null, a trailing separator, "." and
		/// ".." all give null.
		/// </summary>
		private static string attachmentFileName(string name)
		{
			if (name == null)
			{
				return null;
			}
			int cut = Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\'));
			string baseName = name.Substring(cut + 1);
			if (baseName.Length == 0 || baseName.Equals(".") || baseName.Equals(".."))
			{
				return null;
			}
			return baseName;
		}

		/// <summary>
		/// Returns 0 when saved, 1 when the file exists and overwrite is false, -2 on a security
		/// exception, and -1 for an unusable name or when no folder could be written. Folders are
		/// tried from last to first, and the loop stops at the first successful write.
		/// </summary>
		private int _saveAttachment(byte[] img, string name, bool overwrite)
		{
			name = attachmentFileName(name);
			if (name == null)
			{
				return -1;
			}
			bool saved = false;
			javax.microedition.io.file.FileConnection fcFile = null;
			{
				string[] photosFolders = RallaLin.getPhotoFolders();
				if (photosFolders != null && photosFolders.Length > 0)
				{
					try
					{
						for (int dir = photosFolders.Length - 1; dir >= 0; dir--)
						{
							// The folder string is joined directly to the file name, so each
							// folder entry must already end with a separator.
							string fileName = photosFolders[dir] + name;
							try
							{
								fcFile = (javax.microedition.io.file.FileConnection)javax.microedition.io.Connector.open(fileName, javax.microedition.io.Connector.READ_WRITE);
								// With overwrite, an existing file is deleted and then recreated.
								// Without it, the method returns 1 at once and does not try any
								// other folder.
								if (fcFile.exists())
								{
									if (overwrite)
									{
										fcFile.delete();
									}
									else
									{
										return 1;
									}
								}
								fcFile.create();
								javaNet.io.OutputStream os = fcFile.openOutputStream();
								os.write(img, 0, img.Length);
								os.close();
								saved = true;
								break;
							}
							catch (System.Security.SecurityException)
							{
								return -2;
							}
							catch (System.Exception)
							{
							}
							finally
							{
								if (fcFile != null)
								{
									fcFile.close();
								}
							}
						}
					}
					catch (System.IO.IOException)
					{
					}
				}
			}
			if (!saved)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Builds the options menu for the overview screen. A sort entry holds a two-command
		/// submenu, and several entries carry numeric shortcuts. The order in which commands are
		/// added to the vector is the order of the array given to the layout.
		/// </summary>
		private void addCommandsToLayoutOfOverviewNotOnMail(com.yahoo.go.skinui.Layout pLayout)
		{
			javax.microedition.lcdui.Command[] commands = null;
			javax.microedition.lcdui.Command[] sortCommands = null;
			javaNet.util.Vector vcOptions = null;
			sortCommands = new javax.microedition.lcdui.Command[]{new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[738], 4, 0, -1).setShortCut(MAX_ON_PAGE), id2cmd(745)};
			vcOptions = new javaNet.util.Vector(4);
			vcOptions.addElement(id2cmd(751));
			vcOptions.addElement((new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[737], 4, 0, -1)).setShortCut(52));
			vcOptions.addElement(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[592], sortCommands, 4, 0, -1));
			vcOptions.addElement(id2cmd(CID_BACK));
			vcOptions.addElement(s_cmdGoToEndOfPage);
			vcOptions.addElement(s_cmdGoToTopOfPage);
			vcOptions.addElement((new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[748], 4, 0, -1)).setShortCut(ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_OFF).setFlags(1));
			vcOptions.addElement((new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[746], 4, 0, -1)).setShortCut(51).setFlags(1));
			commands = new javax.microedition.lcdui.Command[vcOptions.size()];
			vcOptions.CopyTo(commands);
			pLayout.setCommands(commands);
		}

		/// <summary>
		/// Bookmarks the first empty composer field. If To, Cc and Bcc are all empty, it picks the
		/// To control; otherwise an empty subject picks the subject control; otherwise an empty
		/// message picks the message control. For example, with recipients present and subject "",
		/// the subject index is used.
		/// </summary>
		private void setBookmarkForComposerScreen(com.yahoo.go.skinui.Layout pLayoutComposerScreen)
		{
			object[] sd = null;
			javaNet.util.Vector vcSelectedTo = null;
			javaNet.util.Vector vcSelectedCc = null;
			javaNet.util.Vector vcSelectedBcc = null;
			string subject = null;
			string message = null;
			object[] stateMailSavedState = null;
			int subPageToSet = -1;
			sd = (object[])PanelController.smGetStateData();
			vcSelectedTo = (javaNet.util.Vector)sd[0];
			vcSelectedCc = (javaNet.util.Vector)sd[1];
			vcSelectedBcc = (javaNet.util.Vector)sd[13];
			subject = (string)sd[3];
			message = (string)sd[4];
			stateMailSavedState = (object[])sd[11];
			if (com.yahoo.go.util.Util.isEmpty(vcSelectedTo) && com.yahoo.go.util.Util.isEmpty(vcSelectedCc) && com.yahoo.go.util.Util.isEmpty(vcSelectedBcc))
			{
				subPageToSet = m_indexOfToControl;
			}
			else if (com.yahoo.go.util.Util.isEmpty(subject))
			{
				subPageToSet = m_indexOfSubjectControl;
			}
			else if (com.yahoo.go.util.Util.isEmpty(message))
			{
				subPageToSet = m_indexOfMessageControl;
			}

			// A bookmark is set only for an index above 0, so when no field is empty (-1) nothing
			// changes. An existing saved-state array from slot 11 is changed in place; when there
			// is none, a new 3-slot array is made with slot 0 set to -1.
			if (subPageToSet > 0)
			{
				if (stateMailSavedState == null)
				{
					stateMailSavedState = new object[3];
					stateMailSavedState[0] = new javaNet.lang.Integer(-1);
					stateMailSavedState[2] = null;
				}
				stateMailSavedState[1] = new javaNet.lang.Integer(subPageToSet);
				pLayoutComposerScreen.setBookmark(stateMailSavedState);
			}

		}

		private void setState(int state, object stateData)
		{
			setState(state, stateData, -1);
		}

		/// <summary>
		/// Re-entering the current state only refreshes the content and pushes nothing. A pFlags
		/// value of -1 means the overload without flags is used.
		/// </summary>
		private void setState(int pState, object pStateData, int pFlags)
		{
			if (m_currentState == pState)
			{
				RallaLin.s_rallalin.updateContent();
				return;
			}
			if (pFlags == -1)
			{
				smPushState(smCreateUSI(WIDGET_ID, pState, 0), -1, pStateData);
			}
			else
			{
				smPushState(smCreateUSI(WIDGET_ID, pState, 0), -1, pStateData, pFlags);
			}
		}

		/// <summary>
		/// Downloads the attachment again with the same ticket and size as createImageAttachment.
		/// It then shows a wait dialog and forces a redraw so the dialog is on screen before the
		/// blocking write. When PhoneConstants.BBStartAttachmentSaveInThread is set, no save
		/// happens in this method.
		/// </summary>
		private void saveAttachment(bool overwrite)
		{
			object[] data = (object[])PanelController.smGetStateData();
			object[] mail = (object[])data[0];
			string name = (string)mail[1];
			string messageId = (string)mail[3];
			string attachmentId = (string)mail[4];
			Ticket ticket = Ticket.getUserTicket(5, this);
			com.yahoo.go.app.protocol.AbstractManager.startPage(m_mailMan);
			byte[] img;
			img = m_mailMan.getImageAttachment(ticket, messageId, attachmentId, com.yahoo.go.skinui.ResolutionSkinData.Display_Width - 2 * com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN - 2 * com.yahoo.go.skinui.ResolutionSkinData.LAYOUT_STANDARD_MARGIN, com.yahoo.go.skinui.ResolutionSkinData.Display_Height);
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			setLoadingTitle(ticket, com.yahoo.go.skinui.Str.t[955]);
			DialogBox.Wait(this, com.yahoo.go.skinui.Str.t[566], 0);
			com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
			if (!com.yahoo.go.util.PhoneConstants.BBStartAttachmentSaveInThread)
			{
				doAttachmentSave(img, name, overwrite);
			}
		}

		/// <summary>
		/// Closes the wait dialog and turns _saveAttachment's result code into user feedback. Only
		/// success (0) sets state slot 1 to TRUE and refreshes the content; 1 opens a wait dialog
		/// of type 12; -2 and all other codes each show their own message.
		/// </summary>
		private void afterDoAttachmentSave(int res)
		{
			DialogBox.Cancel();
			switch (res)
			{
			case 0:
				{
					DialogBox.Feedback(this, com.yahoo.go.skinui.Str.t[558]);
					object[] data = (object[])PanelController.smGetStateData();
					data[1] = javaNet.lang.Boolean.TRUE;
					RallaLin.s_rallalin.updateContent();
					break;
				}
			case 1:
				{
					DialogBox.Wait(this, com.yahoo.go.skinui.Str.t[112], 12);
					break;
				}
			case -2:
				{
					DialogBox.Feedback(this, com.yahoo.go.skinui.Str.t[368]);
					break;
				}
			default:
				{
					DialogBox.Feedback(this, com.yahoo.go.skinui.Str.t[557]);
					break;
				}
			}
		}

		/// <summary>
		/// The write runs synchronously, and its code goes straight to afterDoAttachmentSave, which
		/// closes the wait dialog opened in saveAttachment.
		/// </summary>
		private void doAttachmentSave(byte[] bytes, string att_name, bool overwrite)
		{
			int res = _saveAttachment(bytes, att_name, overwrite);
			afterDoAttachmentSave(res);
		}

		/// <summary>
		/// Restores a stored draft into a 15-slot composer array, using the exact inverse of
		/// storeComposedMessage's mapping. Slots 10 and 11 are cleared, 14 is FALSE, and 12 is TRUE
		/// only when Cc or Bcc is non-empty. When deleteOnly is set or nothing is stored, defaults
		/// are returned instead.
		/// </summary>
		private object[] fillAndResetComposer(bool deleteOnly)
		{
			object[] savedData = (object[])com.yahoo.go.util.StorageManager.getDataObject_NE(s_composeIdx);
			object[] retVal;
			if (!deleteOnly && savedData != null)
			{
				retVal = new object[15];
				retVal[0] = savedData[2];
				retVal[1] = savedData[3];
				retVal[13] = savedData[11];
				retVal[2] = savedData[10];
				retVal[3] = savedData[0];
				retVal[4] = savedData[1];
				retVal[5] = savedData[8];
				retVal[6] = savedData[5];
				retVal[7] = savedData[4];
				retVal[8] = savedData[7];
				retVal[9] = savedData[6];
				retVal[10] = null;
				retVal[11] = null;
				retVal[14] = javaNet.lang.Boolean.FALSE;
				javaNet.util.Vector vcSelectedCc = (javaNet.util.Vector)retVal[1];
				javaNet.util.Vector vcSelectedBcc = (javaNet.util.Vector)retVal[13];
				if (!com.yahoo.go.util.Util.isEmpty(vcSelectedCc) || !com.yahoo.go.util.Util.isEmpty(vcSelectedBcc))
				{
					retVal[12] = javaNet.lang.Boolean.TRUE;
				}
				else
				{
					retVal[12] = javaNet.lang.Boolean.FALSE;
				}
			}
			else
			{
				retVal = createComposerDefaultData();
			}
			// The stored record is deleted on every path, so a draft can be restored only once.
			com.yahoo.go.util.StorageManager.deleteDataObject_NE(s_composeIdx);
			return retVal;
		}

		/// <summary>
		/// Returns a blank composer array: new empty To, Cc and Bcc vectors, empty strings in 3 to
		/// 5, nulls elsewhere, and both flags FALSE.
		/// </summary>
		public static object[] createComposerDefaultData()
		{
			object[] state0 = new object[15];
			state0[0] = new javaNet.util.Vector();
			state0[1] = new javaNet.util.Vector();
			state0[13] = new javaNet.util.Vector();
			state0[2] = null;
			state0[3] = "";
			state0[4] = "";
			state0[5] = "";
			state0[6] = null;
			state0[7] = null;
			state0[8] = null;
			state0[9] = null;
			state0[10] = null;
			state0[11] = null;
			state0[12] = javaNet.lang.Boolean.FALSE;
			state0[14] = javaNet.lang.Boolean.FALSE;
			return state0;
		}

		/// <summary>
		/// Stores a draft only in states 4, 5 and 7; any other state stores nothing. Slot 9 of the
		/// 12-slot record is never written.
		/// </summary>
		private void storeComposedMessage()
		{
			switch (m_currentState)
			{
			case 4:
			case 5:
			case 7:
				com.yahoo.go.util.DataTracking.newFunction(9, 1, null);
				object[] savedData1 = new object[12];
				object[] data = (object[])PanelController.smGetStateData();
				savedData1[0] = data[3];
				savedData1[1] = data[4];
				savedData1[8] = data[5];
				savedData1[2] = data[0];
				savedData1[3] = data[1];
				savedData1[11] = data[13];
				savedData1[4] = data[7];
				savedData1[5] = data[6];
				savedData1[6] = data[9];
				savedData1[7] = data[8];
				savedData1[10] = data[2];
				com.yahoo.go.util.StorageManager.storeDataObject_NE(s_composeIdx, savedData1, 16);
				break;
			}
		}

		/// <summary>
		/// Takes the mail from state data slot 0 in state 2, or from the focused list item in state
		/// 0; any other state returns without effect. Mode 0 uses ticket 6 and a reply, mode 1 uses
		/// ticket 7 and a reply-all, and mode 2 uses ticket 9 and a forward. Any other mode uses
		/// ticket 0 and a plain reply.
		/// </summary>
		private void fetchAction(int mode)
		{
			object[] mail = null;
			if (m_currentState == 2)
			{
				object[] data = (object[])PanelController.smGetStateData();
				mail = (object[])data[0];
			}
			else if (m_currentState == 0)
			{
				mail = getFocusedMail();
			}
			if (mail == null)
			{
				return;
			}
			string messageId = (string)mail[0];
			string partId = (string)mail[1];
			int ticketId = 0;
			switch (mode)
			{
			case 0:
				ticketId = 6;
				break;
			case 1:
				ticketId = 7;
				break;
			case 2:
				ticketId = 9;
				break;
			}
			Ticket ticket = Ticket.getUserTicket(ticketId, this);
			com.yahoo.go.app.protocol.AbstractManager.startPage(m_mailMan);
			object[] tmp;
			tmp = m_mailMan.getEmail(ticket, messageId, partId, EMAIL_DETAIL_CHARS, true);
			com.yahoo.go.app.protocol.AbstractManager.endPage();
			setLoadingTitle(ticket, com.yahoo.go.skinui.Str.t[1378]);
			// A null result from the fetch leaves the panel unchanged.
			if (tmp != null)
			{
				if (mode == 2)
				{
					forward(tmp);
				}
				else
				{
					reply(tmp, mode == 1);
				}
			}
		}

		/// <summary>
		/// Compares the address case-insensitively against the account's own addresses. A null list
		/// or null address returns false.
		/// </summary>
		private bool isInMyEmailAddresses(string pEmailAddress)
		{
			javaNet.util.Vector vcEmailAddresses = null;
			ContactsManager.ContactItem1 ci = null;
			int numAddresses = 0;
			vcEmailAddresses = m_mailMan.m_emailAddresses;
			if (vcEmailAddresses == null || pEmailAddress == null)
			{
				return false;
			}
			numAddresses = vcEmailAddresses.size();
			for (int i = 0; i < numAddresses; i++)
			{
				ci = (ContactsManager.ContactItem1)vcEmailAddresses.elementAt(i);
				if (pEmailAddress.ToUpper().Equals(WMUtils.SafeToUpper(ci.email)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The sender (name in pMail[2], address in pMail[3]) goes into To only when pMail[3] is a
		/// string. With reply-all, the original Cc and then the original To addresses go into the
		/// new Cc, skipping nulls and the user's own addresses; duplicates are kept. For example,
		/// To [me, bob] and Cc [carol] give Cc [carol, bob].
		/// </summary>
		private void reply(object[] pMail, bool pReplyAll)
		{
			javaNet.util.Vector vcCc = null;
			javaNet.util.Vector vcTo = null;
			javaNet.util.Vector vcSelectedCc = null;
			javaNet.util.Vector vcSelectedTo = new javaNet.util.Vector();
			string addr = null;
			vcSelectedCc = new javaNet.util.Vector();
			if (pReplyAll)
			{
				if (pMail[9] != null && pMail[9] is javaNet.util.Vector)
				{
					vcCc = (javaNet.util.Vector)pMail[9];
					for (int c = 0; c < vcCc.size(); c++)
					{
						addr = (string)((object[])vcCc.elementAt(c))[1];
						if (addr != null && !isInMyEmailAddresses(addr))
						{
							vcSelectedCc.addElement(ContactsManager.createContactItem(null, null, null, null, addr));
						}
					}
				}
				if (pMail[8] != null && pMail[8] is javaNet.util.Vector)
				{
					vcTo = (javaNet.util.Vector)pMail[8];
					for (int t = 0; t < vcTo.size(); t++)
					{
						addr = (string)((object[])vcTo.elementAt(t))[1];
						if (addr != null && !isInMyEmailAddresses(addr))
						{
							vcSelectedCc.addElement(ContactsManager.createContactItem(null, null, null, null, addr));
						}
					}
				}
			}
			if (pMail[3] is string)
			{
				vcSelectedTo.addElement(ContactsManager.createContactItem(null, null, (string)pMail[2], null, (string)pMail[3]));
			}
			object[] state0 = new object[15];
			state0[0] = vcSelectedTo;
			state0[1] = vcSelectedCc;
			state0[13] = new javaNet.util.Vector();
			state0[2] = pMail[7];
			state0[3] = com.yahoo.go.skinui.Str.t[957] + " " + (pMail[5] is string ? pMail[5] : "");
			state0[4] = "";
			state0[5] = pMail[11] is string ? pMail[11] : "";
			state0[6] = null;
			state0[7] = null;
			// Reply puts the original mail's ids in slots 8 and 9, while forward uses slots 6 and
			// 7.
			state0[8] = pMail[1];
			state0[9] = pMail[0];
			state0[10] = null;
			state0[11] = null;
			state0[14] = javaNet.lang.Boolean.FALSE;
			if (!com.yahoo.go.util.Util.isEmpty(vcSelectedCc))
			{
				state0[12] = javaNet.lang.Boolean.TRUE;
			}
			else
			{
				state0[12] = javaNet.lang.Boolean.FALSE;
			}
			setState(4, state0);
			// After the composer state is pushed, the first center item with action id 9 is
			// selected.
			if (m_passion_center != null)
			{
				for (int i = 0; i < m_passion_center.size(); i++)
				{
					com.yahoo.go.skinui.Component c = m_passion_center.elementAt(i);
					if (c != null && c.getActionId() == 9)
					{
						m_passion_center.selectItem(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Null mail is ignored. Recipients start empty, and the subject is a prefix, a space and
		/// the original subject, or "" when the subject is not a string.
		/// </summary>
		private void forward(object[] mail)
		{
			if (mail == null)
			{
				return;
			}
			object[] state0 = new object[15];
			state0[0] = new javaNet.util.Vector();
			state0[1] = new javaNet.util.Vector();
			state0[13] = new javaNet.util.Vector();
			state0[2] = mail[7];
			state0[3] = com.yahoo.go.skinui.Str.t[954] + " " + (mail[5] is string ? mail[5] : "");
			state0[4] = "";
			state0[5] = mail[11] is string ? mail[11] : "";
			state0[6] = mail[1];
			state0[7] = mail[0];
			state0[8] = null;
			state0[9] = null;
			state0[10] = null;
			state0[11] = null;
			state0[12] = javaNet.lang.Boolean.FALSE;
			state0[14] = javaNet.lang.Boolean.FALSE;
			setState(4, state0);
		}

		private void setInboxIndex()
		{
		}

		/// <summary>
		/// Returns the selected item's attribute only when its action id is 0 and the attribute is
		/// an object array; otherwise returns null.
		/// </summary>
		private object[] getFocusedMail()
		{
			com.yahoo.go.skinui.Component comp = null;
			if (m_passion_center != null)
			{
				comp = m_passion_center.getSelectedItem();
			}
			if (comp != null && comp.getActionId() == 0 && comp.getAttribute() is object[])
			{
				return (object[])comp.getAttribute();
			}
			else
			{
				return null;
			}
		}

		public override void switchResolution()
		{
		}

		/// <summary>
		/// When the current state data has the 15-slot composer shape, recipients, subject,
		/// message, saved state and the Cc flag are cleared before persistState. The cleared values
		/// are persisted, and then the state is popped.
		/// </summary>
		private void closeComposer(bool resetInboxIndex)
		{
			DialogBox.Cancel();
			m_clipboard = null;
			if (resetInboxIndex)
			{
				m_folderIndex = -1;
			}
			object[] stateData = (object[])PanelController.smGetStateData();
			if (stateData != null && stateData.Length == 15)
			{
				stateData[0] = null;
				stateData[1] = null;
				stateData[13] = null;
				stateData[3] = null;
				stateData[4] = null;
				stateData[11] = null;
				stateData[12] = null;
				persistState(stateData);
			}
			smPopState();
		}

		/// <summary>
		/// Reacts only to this panel's own browser. "NNS" closes the browser, refreshes and shows
		/// the mail one-search popup for the current state. "CSL" closes the browser and returns to
		/// the carousel. Any other type, null included, goes to handleBrowserCall, and the browser
		/// is closed if that call does not handle it.
		/// </summary>
		public override void doBrowserCall(com.yahoo.go.browser.client.BrowserPanel panel, string type, string[] params_Renamed)
		{
			if (panel == m_browserPanel)
			{
				bool handled = false;
				if (type != null)
				{
					if (("NNS").Equals(type))
					{
						handled = true;
						closeBrowser();
						RallaLin.s_rallalin.updateContent();
						RallaLin.s_rallalin.showOneSearchPopUp("mail", m_currentState);
					}
					else if (type.Equals("CSL"))
					{
						closeBrowser();
						back2Carousel();
						handled = true;
					}
				}
				if (!handled)
				{
					if (!handleBrowserCall(panel, type, params_Renamed))
					{
						closeBrowser();
						RallaLin.s_rallalin.updateContent();
					}
				}
			}
		}

		private void actionOpenURL(string title, string url, string signature, bool inlineBrowser, bool attachment)
		{
			if (inlineBrowser)
			{
				if (url != null)
				{
					initBrowser();
					javaNet.lang.StringBuffer paramsStringBuffer = new javaNet.lang.StringBuffer();
					if (attachment)
					{
						paramsStringBuffer.append("rallalin://b?TYPE=MA&URL=");
					}
					else
					{
						paramsStringBuffer.append("rallalin://b?TYPE=ML&URL=");
					}
					paramsStringBuffer.append(com.yahoo.go.browser.client.BrowserPanel.encodeURIParam(url));
					if (signature != null)
					{
						if (attachment)
						{
							paramsStringBuffer.append("&TC=A");
						}
						else
						{
							paramsStringBuffer.append("&TC=W");
						}
						paramsStringBuffer.append("&YZ=");
						paramsStringBuffer.append(signature);
					}
					if (title != null)
					{
						paramsStringBuffer.append("&TITLE=" + com.yahoo.go.browser.client.BrowserPanel.encodeURIParam(title));
					}
					// Without a title, the loading text comes from the URL; with one, the title is
					// formatted into Str.t[955].
					m_browserPanel.loadComponent(paramsStringBuffer.ToString(), false, false, (title == null ? com.yahoo.go.browser.client.BrowserPanel.getWebPageLoadingText(url) : com.yahoo.go.util.Util.buildString(com.yahoo.go.skinui.Str.t[955], new object[]{title})), true);
				}
			}
			else
			{
				if (url != null)
				{
					com.yahoo.go.util.DataTracking.newFunction(9, 4, null);
					RallaLin.s_rallalin.openURL(url, false, null);
				}
			}
		}

		/// <summary>
		/// The alert and global notification appear only while mail alerts are not stopped. The
		/// notification data holds the inbox id followed by three zero integers. m_newMailArrived
		/// is set in every case.
		/// </summary>
		public virtual void handleNewMail()
		{
			if (!RallaLin.s_rallalin.isMailAlertStopped())
			{
				com.yahoo.go.skinui.FTIControl cAlert = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[561], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
				cAlert.setMargins(0, 0, -1, 0);
				int[] cmdRR = new int[]{ACTION_SELECT_FROM, 262164};
				object[] stateDataRR = new object[]{ PanelController.smCreateUSI(WIDGET_ID, 0, 4), null };
				object[] stateDataTW = new object[]{ PanelController.smCreateUSI(WIDGET_ID, 0, 4), PanelController.smCreateUSI(WIDGET_ID, 0, 4) };
				RallaLin.s_rallalin.raiseAlert(true, true);
				object[] intData = new object[]{ m_mailMan.m_inboxId, new javaNet.lang.Integer(0), new javaNet.lang.Integer(0), new javaNet.lang.Integer(0) };
				RallaLin.s_navContent.showGlobalNotification(WIDGET_ID, com.yahoo.go.skinui.Str.t[938], cAlert, NOTIFICATION_ID, com.yahoo.go.skinui.NavContentArea.GLOBAL_NOTIFICTION_TYPE_MAIL, intData, cmdRR, stateDataRR, stateDataTW, true, false, true);
			}
			RallaLin.s_rallalin.m_newMailArrived = true;
		}

		/// <summary>
		/// The need-to-check flag is always set, but the unread check runs only once the mail
		/// manager is initialized.
		/// </summary>
		public virtual void processNewMailFlag()
		{
			RallaLin.s_rallalin.m_needToCheckForNewMail = true;
			if (m_mailMan.m_initialized)
			{
				m_mailMan.checkForUnreadMails();
			}
		}

		public virtual void mailHasChanged()
		{
			RallaLin.s_rallalin.m_mailChanged = true;
		}

		/// <summary>
		/// Returns [id, name] pairs for all folders except folderToHide, or null when there is no
		/// folder mapping. The bubble sort swaps the inbox one step forward per pass and orders the
		/// other folders by ordinal comparison of lowercased names. If the first pass makes no
		/// swap, the loop stops. For example, Sent, drafts and Inbox end as Inbox, drafts, Sent.
		/// </summary>
		private javaNet.util.Vector getSortedFolder(string folderToHide)
		{
			javaNet.util.Hashtable hashFolders = m_mailMan.getFolderMapping();
			if (hashFolders != null)
			{
				javaNet.util.Vector aux = new javaNet.util.Vector(5, 5);
				javaNet.util.Enumeration keys = hashFolders.keys();
				while (keys.hasMoreElements())
				{
					string folderId = (string)keys.nextElement();
					string folderName = (string)hashFolders.get(folderId);
					if (!folderId.Equals(folderToHide))
					{
						aux.addElement(new string[]{ folderId, folderName });
					}
				}
				//bubble sort ascending by name, moving the inbox towards the front
				bool orderedAlready = true;
				for (int i = 0; i < aux.size(); i++)
				{
					for (int j = 0; j < aux.size() - 1; j++)
					{
						string[] t1 = (string[])aux.elementAt(j);
						string[] t2 = (string[])aux.elementAt(j + 1);
						if (t2[0].Equals(m_mailMan.m_inboxId))
						{
							aux.setElementAt(t2, j);
							aux.setElementAt(t1, j + 1);
							orderedAlready = false;
						}
						else if (!t1[0].Equals(m_mailMan.m_inboxId) && string.CompareOrdinal(t1[1].ToLower(), t2[1].ToLower()) > 0)
						{
							aux.setElementAt(t2, j);
							aux.setElementAt(t1, j + 1);
							orderedAlready = false;
						}
					}
					if (orderedAlready)
					{
						break;
					}
				}
				return aux;
			}
			return null;
		}

		/// <summary>
		/// Sets a flag on the mail manager; the folder and account check does not run here.
		/// </summary>
		public virtual void handleSettingsChanges()
		{
			m_mailMan.m_triggerFolderAndAccountsCheck = true;
		}

		public virtual void handleSlowSyncNotification()
		{
			m_mailMan.m_triggerSlowSyncNotification = true;
		}

		/// <summary>
		/// Does nothing unless a loading control exists; otherwise it replaces its text and redraws
		/// only the modified content.
		/// </summary>
		public virtual void paintBodySnippet(string text)
		{
			if (m_loadingControl != null)
			{
				m_loadingControl.setContent(text, null, 0, -1, RallaLin.FONT_DEFAULT_COLOR, 128);
				RallaLin.s_navContent.redrawModifiedContent();
			}
		}

		/// <summary>
		/// Accepts only a 4-slot array; anything else gives default composer data. Slot 0 is a
		/// {name, address} string pair for To, slots 1 and 2 are subject and message, and slot 3 is
		/// an object array of such pairs for Cc. Values of other types become empty.
		/// </summary>
		private object[] convertComposerData(object[] data)
		{
			if (data == null || data.Length != 4)
			{
				return createComposerDefaultData();
			}
			javaNet.util.Vector to = new javaNet.util.Vector();
			if (data[0] is string[])
			{
				string[] tmp = (string[])data[0];
				to.addElement(ContactsManager.createContactItem(null, null, tmp[0], null, tmp[1]));
			}
			string subject = data[1] is string ? (string)data[1] : "";
			string message = data[2] is string ? (string)data[2] : "";
			javaNet.util.Vector cc = new javaNet.util.Vector();
			if (data[3] is object[])
			{
				for (int i = 0; i < ((object[])data[3]).Length; i++)
				{
					string[] tmp = (string[])((object[])data[3])[i];
					cc.addElement(ContactsManager.createContactItem(null, null, tmp[0], null, tmp[1]));
				}
			}
			object[] retVal = new object[15];
			retVal[0] = to;
			retVal[1] = cc;
			retVal[13] = new javaNet.util.Vector();
			retVal[2] = null;
			retVal[3] = subject;
			retVal[4] = message;
			retVal[5] = "";
			retVal[6] = null;
			retVal[7] = null;
			retVal[8] = null;
			retVal[9] = null;
			retVal[10] = null;
			retVal[11] = null;
			retVal[12] = javaNet.lang.Boolean.FALSE;
			retVal[14] = javaNet.lang.Boolean.FALSE;
			return retVal;
		}

		/// <summary>
		/// Settings states compare the checkbox with the stored setting; all other states report no
		/// changes. In state 22, a checked box means alerts are on, so a checked box with alerts
		/// not stopped gives false != false, meaning unchanged.
		/// </summary>
		public override bool hasUnsavedChanges()
		{
			switch (m_currentState)
			{
			case 22:
				{
					return !RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_DO_ALERT) != RallaLin.s_rallalin.isMailAlertStopped() ? true : false;
				}
			case 23:
				{
					return RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_PUSH_EMAIL_ON) != RallaLin.s_rallalin.isPushEmailEnabled() ? true : false;
				}
			case 24:
				{
					return RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_ON) != RallaLin.s_rallalin.askForConfirmationInMail() ? true : false;
				}
			default:
				{
					return false;
				}
			}
		}
	}
}
