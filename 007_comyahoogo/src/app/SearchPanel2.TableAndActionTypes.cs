/*
 * Lays out search-result content inside a Layout, either as a table of measured columns or as one
 * action button per link. renderContentTypeTable measures every header, row title and cell with
 * Fonts.getWidth and compares the total against the display width. When the table is too wide, it
 * drops columns that are not marked as kept and may move row titles onto their own line or shrink
 * them. It then builds one ColumnCtrl per row through renderTableHeader and renderTableRow, and
 * both use setCellAlignment. buildCommand and buildComponentFromBlocksOrLabel turn block data into
 * an FTIControl and a CommandEx, while the renderActionType methods each read key/value parameters
 * from link[6], choose a fallback label and icon, and call renderActionButton. Some of these
 * methods render nothing when a required key is missing, and two use shared fields: the "submit"
 * case stores its link in m_submitLink, and m_contentPartCount caps get-content parts.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using javaNet.io;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using Command = javax.microedition.lcdui.Command;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.pim;

namespace com.yahoo.go.app
{
	public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
	{
		/// <summary>
		/// data[3] is the bias, data[4] the column definitions, data[5] the rows and data[6] the
		/// column display mode. A column definition holds a title at [0], a keep flag at [1], an
		/// Integer alignment at [2], an attribute flag at [3] and a signed-number flag at [4]. A
		/// row holds a titles array at [0], cells at [1], action data at [2] and a row-wide
		/// attribute flag at [3].
		/// </summary>
		private void renderContentTypeTable(Layout l, Vector c, object[] data)
		{
			string bias = (string)data[3];
			string columnDisplay = (string)data[6];
			object[] columnDefs = (object[])data[4];
			object[] rows = (object[])data[5];
			int defSizeOrg = columnDefs.Length;
			int rowSizeOrg = rows.Length;

			bool header = false;
			// The width of five 'w' characters is the lower bound when the row-title column has to
			// be shrunk.
			int minTitleWidth = Fonts.getWidth("wwwww", 0);
			// Stays -1 when no row has a title, so the later maxTitleWidth > 0 checks leave out
			// the title slot entirely.
			int maxTitleWidth = -1;
			int[] maxWidths = new int[defSizeOrg];
			int i, j;

			// Measures each header title, using attribute 2 when the definition's flag at [3] is
			// TRUE; a single non-null title is enough to make a header row get drawn.
			for (i = defSizeOrg; i-- > 0;)
			{
				object[] coldef = (object[])columnDefs[i];
				string title = (string)coldef[0];
				if (title != null)
				{
					int ta = Util.isEqual(Boolean.TRUE, coldef[3]) ? 2 : 0;
					int w = Fonts.getWidth(title, ta);
					if (w > maxWidths[i]) maxWidths[i] = w;
					header = true;
				}
			}

			// Grows maxTitleWidth to the widest row title and maxWidths[k] to the widest cell in
			// column k, over all rows.
			for (j = rowSizeOrg; j-- > 0;)
			{
				object[] row = (object[])rows[j];
				object[] titles = (object[])row[0];
				int ta = Util.isEqual(Boolean.TRUE, row[3]) ? 2 : 0;

				if (titles != null)
				{
					string title = (string)titles[1];
					if (title != null)
					{
						// A title's own TRUE flag at titles[2] raises it to attribute 2 even when
						// the row flag is 0.
						int flag = ta;
						if (Util.isEqual(Boolean.TRUE, titles[2])) flag = 2;
						int w = Fonts.getWidth(title, flag);
						if (w > maxTitleWidth) maxTitleWidth = w;
					}
				}

				object[] columns = (object[])row[1];
				// Taking the minimum means cells beyond the defined columns are never measured,
				// and a short row only measures the cells it has.
				for (int k = System.Math.Min(defSizeOrg, columns.Length); k-- > 0;)
				{
					object[] columnCell = (object[])columns[k];
					int flag = ta;
					// A row flag of 2 always wins; otherwise the cell's flag and then the column
					// definition's flag can each raise the cell to 2.
					if (flag != 2)
					{
						if (Util.isEqual(Boolean.TRUE, columnCell[2])) flag = 2;
						else if (Util.isEqual(Boolean.TRUE, ((object[])columnDefs[k])[3])) flag = 2;
					}
					int w = Fonts.getWidth((string)columnCell[1], flag);
					if (w > maxWidths[k]) maxWidths[k] = w;
				}
			}

			// Decide which columns we really use.
			int[] usedColumns = new int[defSizeOrg];
			int countUsedColumns = 0;
			int totalWidth = 0;

			// At first every column is used, and each one costs its widest entry plus one standard
			// margin; widths 40 and 30 with a margin of 4 give 78.
			for (i = 0; i < defSizeOrg; i++)
			{
				totalWidth += maxWidths[i] + ResolutionSkinData.FTI_STANDARD_MARGIN_LR;
				usedColumns[countUsedColumns++] = i;
			}

			// totalWidth2 adds the title column and its margin; totalWidth3 is the usable width,
			// which is the display width minus the scroll bar and one margin.
			int totalWidth2 = maxTitleWidth + ResolutionSkinData.FTI_STANDARD_MARGIN_LR + totalWidth;
			int totalWidth3 = ResolutionSkinData.Display_Width - ResolutionSkinData.SCROLL_BAR_WIDTH - ResolutionSkinData.FTI_STANDARD_MARGIN_LR;

			initializeIcons();

			// Everything fits, so every row is drawn with its title inline and nothing truncated.
			if (totalWidth2 <= totalWidth3)
			{
				if (header) renderTableHeader(l, columnDefs, maxTitleWidth, maxWidths, usedColumns, countUsedColumns, bias);

				for (j = 0; j < rowSizeOrg; j++) renderTableRow(l, columnDefs, maxTitleWidth, maxWidths, usedColumns, countUsedColumns, (object[])rows[j], false, false, bias, j);
				return;
			}

			// tempWidth is what must fit on one line: only with the "column" bias does the title
			// stay inline, so only then does its width count.
			int tempWidth = totalWidth;
			
			// Header on Extra line?
			if (Util.isEqual(bias, "column")) tempWidth += maxTitleWidth;


			// In "all" mode an overflowing table loses every column whose keep flag at [1] is not
			// TRUE in one pass, even if fewer removals would have been enough.
			if (Util.isEqual(columnDisplay, "all"))
			{
				if (tempWidth > totalWidth3)
				{

					// Walking backwards means that shifting later entries left after a removal
					// cannot skip an entry that has not been visited yet.
					for (i = countUsedColumns; i-- > 0;)
					{
						int colNo = usedColumns[i];
						object[] coldef = (object[])columnDefs[colNo];
						if (!Util.isEqual(Boolean.TRUE, coldef[1]))
						{
							// Array.Copy closes the gap left by the removed index; removing the
							// last entry only needs the count decrement.
							if (i < countUsedColumns - 1)
								System.Array.Copy(usedColumns, i + 1, usedColumns, i, countUsedColumns - i - 1);

							--countUsedColumns;
							totalWidth -= maxWidths[colNo] + ResolutionSkinData.FTI_STANDARD_MARGIN_LR;
						}
					}
				}
			}
			else
			{
				// In the other modes one optional column is removed per pass until the table fits
				// or a pass removes nothing. "from_end" removes the rightmost optional column
				// first, and any other mode removes the leftmost; with used [0,1,2] and columns 0
				// and 2 optional, "from_end" drops 2 first.
				bool isTruncated = true;
				bool fromEnd = Util.isEqual(columnDisplay, "from_end");
				while (isTruncated && tempWidth > totalWidth3)
				{
					isTruncated = false;
					// With fromEnd the decrement happens in the condition and the step adds 0; in
					// either direction the loop stops right after the first removal because
					// isTruncated becomes true.
					for (int col = fromEnd ? countUsedColumns : 0;
							!isTruncated && (fromEnd ? col-- > 0 : col < countUsedColumns);
							col += fromEnd ? 0 : 1)
					{

						int colNO = usedColumns[col];
						object[] coldef = (object[])columnDefs[colNO];
						if (!Util.isEqual(Boolean.TRUE, coldef[1]))
						{
							isTruncated = true;
							if (col < countUsedColumns - 1)
								System.Array.Copy(usedColumns, col + 1, usedColumns, col, countUsedColumns - col - 1);

							--countUsedColumns;
							totalWidth -= maxWidths[colNO] + ResolutionSkinData.FTI_STANDARD_MARGIN_LR;
							// tempWidth shrinks as well so the while condition sees the new width;
							// the table can still be too wide when no optional columns remain.
							tempWidth -= maxWidths[colNO] + ResolutionSkinData.FTI_STANDARD_MARGIN_LR;
						}
					}
				}
			}

			// Header on Extra line?
			if (Util.isEqual(bias, "column"))
			{
				// The title stays inline, and if it plus the remaining columns still overflows, it
				// gets whatever width is left but never less than minTitleWidth. For example, with
				// 200 usable and 170 used, the title gets max(minTitleWidth, 30), and truncate
				// makes each row wrap its title in {S:1}...{S0}.
				bool truncate = false;
				if ((maxTitleWidth + totalWidth) > totalWidth3)
				{
					maxTitleWidth = System.Math.Max(minTitleWidth, totalWidth3 - totalWidth);
					truncate = true;
				}
				if (header) renderTableHeader(l, columnDefs, maxTitleWidth, maxWidths, usedColumns, countUsedColumns, bias);
				for (int index = 0; index < rowSizeOrg; index++) renderTableRow(l, columnDefs, maxTitleWidth, maxWidths, usedColumns, countUsedColumns, (object[])rows[index], false, truncate, bias, index);
				return;
			}

			// With any other bias, each row puts its title on its own line above the cells, and no
			// header row is drawn on this path.
			for (int index = 0; index < rowSizeOrg; index++) renderTableRow(l, columnDefs, maxTitleWidth, maxWidths, usedColumns, countUsedColumns, (object[])rows[index], true, false, bias, index);
		}

		/// <summary>
		/// Builds the header as one ColumnCtrl, with a leading invisible slot as wide as the title
		/// column so that header cells line up with the row cells below.
		/// </summary>
		private void renderTableHeader(Layout l, object[] columnDefs, int maxTitleWidth, int[] maxWidths, int[] usedColumns, int countUsedColumns, string bias)
		{
			int size = countUsedColumns + (maxTitleWidth > 0 ? 1 : 0);
			ColumnCtrl composite = new ColumnCtrl(size, -1, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, 0);
			composite.setMargins(ResolutionSkinData.FTI_STANDARD_MARGIN_LR, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, -1, -1);

			if (maxTitleWidth > 0)
			{
				composite.setColumn(0, new IconControl(sm_invisible, 0), 0, maxTitleWidth);
			}

			// Slots are filled from right to left; the slot index moves up by one when the title
			// slot occupies position 0.
			for (int counter = countUsedColumns; counter-- > 0;)
			{
				int i = usedColumns[counter];
				object[] colDef = (object[])columnDefs[i];
				string tag = (string)colDef[0];

				Component cc = null;
				// An empty title still gets an invisible icon so the column keeps its measured
				// width.
				if (!Util.isEmpty(tag))
				{
					int ta = Util.isEqual(Boolean.TRUE, colDef[3]) ? 2 : 0;
					cc = new FTIControl(tag, null, ta, -1, 768);
					setCellAlignment(colDef, cc);
				}
				else
				{
					cc = new IconControl(sm_invisible, 0);
				}
				cc.setMargins(0, 0, 0, 0);
				// The width comes from maxWidths of the original column index i, not from the slot
				// position, because dropped columns leave gaps in usedColumns.
				composite.setColumn(maxTitleWidth > 0 ? counter + 1 : counter, cc, 0, maxWidths[i]);
			}
			l.addChild(composite);
		}

		private void renderTableRow(Layout l, object[] columnDefs, int maxTitleWidth, int[] maxWidths, int[] usedColumns, int countUsedColumns, object[] row, bool headerOnExtraLine, bool isTruncated, string bias, int index)
		{
			// No title slot is reserved when the title goes on its own line or when no row has a
			// title.
			int size = countUsedColumns + ((headerOnExtraLine || maxTitleWidth <= 0) ? 0 : 1);
			object[] titles = (object[])row[0];
			object[] columns = (object[])row[1];
			object[] columnData = (object[])row[2];
			int ta = Util.isEqual(Boolean.TRUE, row[3]) ? 2 : 0;
			// A row that carries action data becomes actionable: it gets action id 4 and an
			// attribute pair holding that data and null.
			int actable = columnData == null ? 0 : 1;
			ColumnCtrl composite = new ColumnCtrl(size, -1, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, actable);
			composite.setMargins(ResolutionSkinData.FTI_STANDARD_MARGIN_LR, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, -1, -1);

			if (columnData != null)
			{
				composite.setActionId(4);
				composite.setAttribute(new object[] { columnData, null });
			}

			if (maxTitleWidth > 0)
			{
				Component first = null;
				if (titles != null)
				{
					string title = (string)titles[1];
					if (!Util.isEmpty(title))
					{
						int flag = ta;
						if (Util.isEqual(Boolean.TRUE, titles[2]))
							flag = 2;

						// Titles that are truncated or placed on their own line are wrapped in the
						// {S:1}...{S0} markup.
						if (isTruncated || headerOnExtraLine)
							first = new FTIControl("{S:1}" + title + "{S0}", null, flag, -1, 768);
						else
							first = new FTIControl(title, null, flag, -1, 768);
					}
				}
				// On its own line, the title control is added to the layout before the row
				// composite, so it appears above the cells.
				if (headerOnExtraLine)
				{
					l.addChild(first);
				}
				else
				{
					// An invisible icon fills the title slot for rows without a title, so their
					// cells stay aligned with the other rows.
					if (first == null) first = new IconControl(sm_invisible, 0);

					first.setMargins(0, 0, 0, 0);
					composite.setColumn(0, first, 0, maxTitleWidth);
				}
			}
			for (int counter = countUsedColumns; counter-- > 0;)
			{
				int i = usedColumns[counter];
				Component cell = null;
				// A row shorter than the column definitions gets invisible placeholders for its
				// missing cells.
				if (i < columns.Length)
				{
					object[] columnCell = (object[])columns[i];
					string text = (string)columnCell[1];
					if (!Util.isEmpty(text))
					{
						object[] colDef = (object[])columnDefs[i];
						int flag = ta;
						if (flag != 2)
						{
							if (Util.isEqual(Boolean.TRUE, columnCell[2])) flag = 2;
							else if (Util.isEqual(Boolean.TRUE, colDef[3])) flag = 2;
						}
						// A text that starts with '-' or '+', belongs to a column with the flag at
						// [4] set and passes Util.isNumber gets a different flag. '-' maps 0 to 17
						// and 2 to 21, '+' maps 0 to 18 and 2 to 22; for example, "-3.5" with flag
						// 0 becomes 17.
						char c0 = text[0];
						if (c0 == '-' || c0 == '+')
						{
							if (Util.isEqual(Boolean.TRUE, colDef[4]) && Util.isNumber(text))
							{
								if (c0 == '-')
								{
									flag = flag == 0 ? 17 : 21;
								}
								else
								{
									flag = flag == 0 ? 18 : 22;
								}
							}
						}
						cell = new FTIControl(text, null, flag, -1, 768);
						setCellAlignment(colDef, cell);
					}
					else
					{
						cell = new IconControl(sm_invisible, 0);
					}
				}
				else
				{
					cell = new IconControl(sm_invisible, 0);
				}
				cell.setMargins(0, 0, 0, 0);
				// This is the same slot shift as in the header, except that a title placed on its
				// own line takes no slot here.
				composite.setColumn((!headerOnExtraLine && maxTitleWidth > 0) ? counter + 1 : counter, cell, 0, maxWidths[i]);
			}
			l.addChild(composite);
		}

		/// <summary>
		/// Maps the Integer at colDef[2] to a horizontal alignment: 2062 gives 2, 2061 gives 1, and
		/// every other value gives 3. The cast requires an FTIControl, which both callers pass.
		/// </summary>
		private void setCellAlignment(object[] colDef, Component cell)
		{
			int align = ((Integer)colDef[2]).intValue();
			if (align == 2062)
			{
				((FTIControl)cell).setHorizontalAlignment(2);
			}
			else if (align == 2061)
			{
				((FTIControl)cell).setHorizontalAlignment(1);
			}
			else
			{
				((FTIControl)cell).setHorizontalAlignment(3);
			}
		}


		/// <summary>
		/// data[3] is the menu placement, data[4] a shortcut string, data[5] the link and data[7]
		/// the blocks. The command text is the plain label built from the blocks, or else the
		/// "label" key in link[6]. When both are empty, null is returned and no command is created.
		/// </summary>
		private Command buildCommand(object[] data, Vector itemReference)
		{
			string menu_p = (string)data[3];
			string shortcut_p = (string)data[4];
			object[] link = (object[])data[5];
			Vector blocks = (Vector)data[7];

			FTIControl cellControl = buildComponentFromBlocksOrLabel(blocks, false, false);
			string text = null;
			if (cellControl != null)
			{
				text = (string)cellControl.m_UserData;
			}

			if (Util.isEmpty(text))
			{
				Vector menuItemData = (Vector)link[6];
				text = SearchManager2.getValueForKey("label", menuItemData);
			}
			if (Util.isEmpty(text)) return null;

			// Menu type 4 is the default; only the "back" placement switches it to 0.
			int menutype = 4;

			if (Util.isEqual(menu_p, "back"))
			{
				menutype = 0;
			}

			CommandEx command = new CommandEx(text, menutype, 0, -1);
			// The link and the item reference travel with the command in m_UserData; only the
			// first character of the shortcut string is used.
			command.m_UserData = new object[] { link, itemReference };
			if (!Util.isEmpty(shortcut_p)) command.setShortCut(shortcut_p[0]);

			return command;
		}

		/// <summary>
		/// Fills two buffers in step: text, which carries formatting markup and collects links, and
		/// label, which is plain. Menus use granularity 6 and everything else uses 0. A string is
		/// appended as it is, a Vector is read as blocks, and any other input returns null.
		/// </summary>
		private FTIControl buildComponentFromBlocksOrLabel(object blocksOrLabel, bool forDropDown, bool forMenu)
		{
			FTIControl fc;
			Vector links = new Vector(5, 5);

			StringBuffer text = new StringBuffer(TICKET_SET_PREFERENCES);
			StringBuffer label = new StringBuffer(TICKET_SET_PREFERENCES);
			int granularity = -1;

			if (forMenu)
			{
				granularity = 6;
			}
			else
			{
				granularity = 0;
			}

			if (blocksOrLabel is string)
			{
				text.append(blocksOrLabel);
				label.append(blocksOrLabel);
			}
			else if (blocksOrLabel is Vector)
			{
				Vector parts = (Vector)blocksOrLabel;

				int totalParts = parts.size();

				Enumeration e = parts.elements();
				while (e.hasMoreElements())
				{
					// The start of the block is remembered so that its size markup can be inserted
					// in front of it once the block is complete.
					int initial_block_length = text.Length;
					// Reset before each block so that the check after the addFormattedElement
					// calls only sees a value set while this block was formatted.
					m_currentTaIShorten = -1;
					object v = e.nextElement();
					if (v is object[])
					{
						// A block is either a single element array or a Vector of column elements,
						// and each element is formatted the same way.
						addFormattedElement(text, label, links, (object[])v, false, granularity, totalParts, 2073);
					}
					else
					{
						Vector columns = (Vector)v;
						Enumeration columnEnum = columns.elements();
						while (columnEnum.hasMoreElements())
						{
							addFormattedElement(text, label, links, (object[])columnEnum.nextElement(), false, granularity, totalParts, 2073);
						}
					}
					// Make a line-break for each block, shortened when coming via the front page.
					if (Boolean.TRUE.Equals(smCurrentViaFrontpage()))
					{
						// A value of -1 means nothing changed the shorten value during this block,
						// so the block gets {S:1}; otherwise it gets {S:n} with that value.
						if (m_currentTaIShorten == -1)
						{
							text.insert(initial_block_length, (String)"{S:1}");
						}
						else
						{
							text.insert(initial_block_length, (String)("{S:" + m_currentTaIShorten + "}"));
						}
						text.append("{S0}");
						text.append("\n");
					}
					else
					{
						text.append("\n");
					}

					// The plain label gets one newline per block, whichever path the text took.
					label.append('\n');
				}
			}
			else
			{
				return null;
			}

			object[] linksInTextData = new object[links.size()];
			links.CopyTo(linksInTextData);

			// Trimming removes the newline appended after the last block. The menu control uses
			// the untrimmed label, while the other two use this trimmed text.
			string tmp = text.ToString().Trim();
			if (forMenu)
			{
				fc = new FTIControl(label.ToString(), null, 6, -1, 196873);
			}
			else if (forDropDown)
			{
				fc = new FTIControl(tmp, linksInTextData, 598905, -1, 65793);
			}
			else
			{
				fc = new FTIControl(tmp, linksInTextData, 0, -1, 66304);
			}
			// buildCommand reads this trimmed plain label back as its command text.
			fc.m_UserData = label.ToString().Trim();

			return fc;
		}

		/// <summary>
		/// Like every action renderer here, it takes its parameters from link[6] and passes link[7]
		/// through. The label falls back to "link_url" and then, only if a "tos" key exists, to a
		/// localized string, so it can still be null.
		/// </summary>
		private void renderActionTypeURL(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			string tos = SearchManager2.getValueForKey("tos", vParam);
			if (label == null) label = SearchManager2.getValueForKey("link_url", vParam);
			if (label == null && tos != null) label = Str.t[1197];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/url", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// Without a "label", the phone number itself becomes the button text.
		/// </summary>
		private void renderActionTypePhone(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = SearchManager2.getValueForKey("number", vParam);
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/call", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// Passes a null icon to renderActionButton.
		/// </summary>
		private void renderActionTypeSearch(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1296];
			renderActionButton(l, link, itemReferenceVector, label, subline, null, (string)link[7], false, itemReference);
		}

		private void renderActionTypeDD(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1297];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/car", (string)link[7], false, itemReference);
		}

		private void renderActionTypePlot(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1210];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/location", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// The display category at link[4] picks a default label and the rate icon for "rating",
		/// "review" and "rating_review". "submit" renders nothing and stores the link in
		/// m_submitLink, while any other or null category keeps the blank icon and a null default
		/// label.
		/// </summary>
		private void renderActionTypeSetContent(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			string displayCategory = (string)link[4];
			string icon = "yicon://action/blank";
			string defaultLabel = null;
			if (displayCategory != null)
			{
				if (displayCategory.Equals("rating"))
				{
					defaultLabel = Str.t[1182];
					icon = "yicon://action/rate";
				}
				else if (displayCategory.Equals("review"))
				{
					defaultLabel = Str.t[1184];
					icon = "yicon://action/rate";
				}
				else if (displayCategory.Equals("rating_review"))
				{
					defaultLabel = Str.t[1183];
					icon = "yicon://action/rate";
				}
				else if (displayCategory.Equals("submit"))
				{
					m_submitLink = link;
					return;
				}
			}

			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = defaultLabel;
			renderActionButton(l, link, itemReferenceVector, label, subline, icon, (string)link[7], false, itemReference);
		}

		/// <summary>
		/// The item title is the fallback label.
		/// </summary>
		private void renderActionTypeRSSItem(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = SearchManager2.getValueForKey("item_title", vParam);
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/blank", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// The feed title is the fallback label.
		/// </summary>
		private void renderActionTypeRSSFeed(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = SearchManager2.getValueForKey("feed_title", vParam);
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/blank", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// Looks up watchlist data for the classification and retries with "misc/default" when both
		/// lists come back empty. Widget IDs give an actionable add button, tags alone give a
		/// non-actionable selected marker, and when neither exists nothing is rendered.
		/// </summary>
		private void renderActionTypeWatchlist(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string xClassification = SearchManager2.getValueForKey("x_classification", vParam);
			string xData = SearchManager2.getValueForKey("x_data", vParam);
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1186];

			object[] rtn = NewsManager2.getWatchlistInfo(xClassification, xData);
			Vector tagVector = (Vector)rtn[0];
			Vector widgetIDs = (Vector)rtn[1];
			if (widgetIDs.size() == 0 && tagVector.size() == 0)
			{
				rtn = NewsManager2.getWatchlistInfo("misc/default", xData);
				tagVector = (Vector)rtn[0];
				widgetIDs = (Vector)rtn[1];
			}

			if (widgetIDs.size() != 0)
			{
				renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/add", (string)link[7], false, itemReference);
			}
			else if (tagVector.size() != 0)
			{
				StringBuffer tagText = new StringBuffer();

				// Tags are joined in reverse order, so [a, b, c] becomes "c, b, a" before being
				// formatted into the localized string.
				int i = tagVector.size();
				while (i-- > 0)
				{
					tagText.append((string)tagVector.elementAt(i));
					if (i > 0) tagText.append(", ");
				}
				label = Util.buildString(Str.t[1358], new object[] { tagText });

				renderActionButton(l, null, null, label, subline, "yicon://misc/selected", (string)link[7], true, itemReference);
			}
			return;
		}

		/// <summary>
		/// A widget that is already subscribed gets a non-actionable marker with a fixed label;
		/// otherwise the button uses the "label" and "x_icon" parameters.
		/// </summary>
		private void renderActionTypeWidgetSubscribe(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string widgetID = SearchManager2.getValueForKey("widget_id", vParam);
			if (WidgetManager.getInstance().isWidgetSubscribed(widgetID))
			{
				string label = Str.t[1215];
				renderActionButton(l, null, null, label, "", "yicon://misc/selected", (string)link[7], true, itemReference);
			}
			else
			{
				string label = SearchManager2.getValueForKey("label", vParam);
				string icon = SearchManager2.getValueForKey("x_icon", vParam);
				if (label == null) label = Str.t[1217];
				renderActionButton(l, link, itemReferenceVector, label, "", icon, (string)link[7], false, itemReference);
			}
		}

		/// <summary>
		/// Renders only while the widget is subscribed, so nothing appears otherwise.
		/// </summary>
		private void renderActionTypeWidgetUnsubscribe(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string widgetID = SearchManager2.getValueForKey("widget_id", vParam);
			if (WidgetManager.getInstance().isWidgetSubscribed(widgetID))
			{
				string label = SearchManager2.getValueForKey("label", vParam);
				string icon = SearchManager2.getValueForKey("x_icon", vParam);
				if (label == null) label = Str.t[1218];
				renderActionButton(l, link, itemReferenceVector, label, "", icon, (string)link[7], false, itemReference);
			}
		}

		private void renderActionTypeSendMail(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = SearchManager2.getValueForKey("x_to", vParam);
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/send_email", (string)link[7], false, itemReference);
		}

		private void renderActionTypeViewMail(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1202];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://misc/mail_message", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// The button appears only when PhoneConstants.INCLUDE_ExternalVideo is set.
		/// </summary>
		private void renderActionTypeVideo(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1203];
			if (PhoneConstants.INCLUDE_ExternalVideo)
			{
				renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/url", (string)link[7], false, itemReference);
			}
		}

		/// <summary>
		/// Renders only when a non-empty "label" is present, with the icon taken from "x_icon" and
		/// no subline.
		/// </summary>
		private void renderActionTypeDefault(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string icon = SearchManager2.getValueForKey("x_icon", vParam);
			if (!Util.isEmpty(label))
			{
				renderActionButton(l, link, itemReferenceVector, label, "", icon, (string)link[7], false, itemReference);
			}
		}

		private void renderActionTypeContactCard(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			if (label == null) label = Str.t[1208];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/blank", (string)link[7], false, itemReference);
		}

		private void renderActionTypeSendMessage(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			string xYID = SearchManager2.getValueForKey("x_yid", vParam);
			// Without an "x_yid" value no button is rendered.
			if (Util.isEmpty(xYID)) return;
			if (label == null) label = Str.t[1206];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/sign_in_up", (string)link[7], false, itemReference);
		}

		private void renderActionTypeFlickrStream(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			string xNsid = SearchManager2.getValueForKey("x_nsid", vParam);
			// Without an "x_nsid" value no button is rendered.
			if (Util.isEmpty(xNsid)) return;
			if (label == null) label = Str.t[1209];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/blank", (string)link[7], false, itemReference);
		}

		private void renderActionTypeEditRelations(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector)
		{
			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			string xABID = SearchManager2.getValueForKey("x_abid", vParam);
			string xYID = SearchManager2.getValueForKey("x_yid", vParam);
			string xNSID = SearchManager2.getValueForKey("x_nsid", vParam);
			UID uid = null;
			// The first present key among x_abid, x_yid and x_nsid builds the UID, and nothing is
			// rendered when none of them gives one.
			if (xABID != null) uid = UID.fromABID(xABID);
			else if (xYID != null) uid = UID.fromYID(xYID);
			else if (xNSID != null) uid = UID.fromNSID(xNSID);
			if (uid == null) return;
			if (label == null) label = Str.t[1195];
			renderActionButton(l, link, itemReferenceVector, label, subline, "yicon://action/blank", (string)link[7], false, itemReference);
		}

		/// <summary>
		/// Every non-"new" category counts against m_contentPartCount, and once it reaches 4
		/// further parts are skipped; "new" and null categories bypass the counter. "reference"
		/// fetches content and renders it in place instead of drawing a button.
		/// </summary>
		private void renderActionTypeGetContent(Layout l, Vector itemReference, object[] link, Vector itemReferenceVector, string category, string subCategory)
		{
			string displayCategory = (string)link[4];
			if (displayCategory != null)
			{
				bool drill = false;
				if (displayCategory.Equals("reference"))
				{
					drill = true;
				}
				if (!displayCategory.Equals("new"))
				{
					if (m_contentPartCount >= 4) return;
					m_contentPartCount++;
				}
				if (drill)
				{
					Ticket ticket = Ticket.getUserTicket(m_currentState, this);
					Vector contentCollection = m_manager.getContent(ticket, category, subCategory, (Vector)link[6], null, false, Boolean.TRUE.Equals(smCurrentViaFrontpage()));
					setLoadingTitle(ticket, Str.t[1401]);
					// When the content is already available it is rendered recursively in this
					// layout. Otherwise, if the ticket carries the NETWORK flag, a refresh control
					// with action -5 is added, and in both cases no button is drawn.
					if (contentCollection != null)
					{
						renderLandingPageRecursive(l, contentCollection, itemReference, itemReferenceVector, category, subCategory);
						return;
					}
					else if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
					{
						FTIControl refreshFTI = FTIControl.getUpdateControl(Str.t[49]);
						refreshFTI.setActionId(-5);
						l.addChild(refreshFTI);
					}
					return;
				}
			}

			Vector vParam = (Vector)link[6];
			string label = SearchManager2.getValueForKey("label", vParam);
			string subline = SearchManager2.getValueForKey("subline", vParam);
			// Non-drill categories fall through to a plain button with no icon.
			if (label == null) label = Str.t[1181];
			renderActionButton(l, link, itemReferenceVector, label, subline, null, (string)link[7], false, itemReference);
		}
	}
}
