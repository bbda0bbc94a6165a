using Graphics = javax.microedition.lcdui.Graphics;
using Image = javax.microedition.lcdui.Image;
using Canvas = javax.microedition.lcdui.Canvas;
using Command = javax.microedition.lcdui.Command;
using Vector = javaNet.util.Vector;

using com.yahoo.go.util;

namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Formatted text and images: the list item and text block of every screen. The text carries
	/// markup in braces, {TAG}, or between two ESC characters, \u001BTAG\u001B:
	/// {I:n} image n in the text flow, {i:n} image n at the left with the following lines beside it,
	/// {M}..{m} emphasised text, {F:n} font n, {CT:n} content type n (font and colour),
	/// {FC:rrggbb}..{FC0} (or {F0}) text colour, {BC:rrggbb}..{BC0} text background, {S:n}..{S0} at most n lines for
	/// the enclosed text (cut with an ellipsis), {A:url}..{A0} a link; a signature for the link may
	/// follow the url after a '|'. {H:x}..{H0} (the weather city results) is read and drawn as plain text.
	/// {X:n} the following run starts n pixels from the control's left (-n: n left of the text's right edge).
	/// Images that no {I}/{i} tag names are shown beside the text, at the left with PPOS_LEFT,
	/// otherwise at the right; at the top with PPOS_TOP, otherwise centred.
	/// Links are the selectable sub-items of the control.
	/// </summary>
	public class FTIControl:Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		
		// flags (5th constructor argument)
		public const int ENABLE_SELECT = 0x0001;
		public const int FLAG_PADDING_LEFT_ALIGN = 0x0008;
		public const int FLAG_LINKS = 0x0080;          // plain http://, https://, www., mailto: and tel: words become links
		public const int PPOS_TOP = 0x0100;
		public const int FLAG_UNSELECTABLE = 0x0200;
		public const int PPOS_LEFT = 0x0400;
		public const int FTI_STATE_TWO_LINES = 0x0800;
		public const int FLAG_IS_HEADER = 0x1000;      // header background of the panels
		public const int NO_CSK_COMMAND = 0x4000;      // read by Layout.getCommands
		public const int DEFAULT_FTI_FLAGS = PPOS_TOP | FLAG_UNSELECTABLE;
		public const int DFTI_SKIP_HEADER = FLAG_UNSELECTABLE;
		public const int ENABLE_OK = ENABLE_SELECT;
		
		// content types (3rd constructor argument) under the names some callers use
		public const int DEFAULT_NORMAL = Fonts.CT_NORMAL;
		public const int TYPE_FTI = Fonts.CT_NORMAL;
		public const int TYPE_TITLE = Fonts.CT_HEADER;
		public const int TYPE_BUTTON = Fonts.CT_EMPHASISE;
		public const int TYPE_DATA = Fonts.CT_ITEM_DATA;
		
		// alignments: 1 left (top), 2 right (bottom), 3 centre (Component.ALIGN_CENTER)
		private const int ALIGN_RIGHT = 2;
		
		private const char ESC = '\u001B';
		private const int MAX_WIDTH = 0x7FFF;
		
		// run types
		private const int RUN_TEXT = 0;
		private const int RUN_NEWLINE = 1;
		private const int RUN_IMAGE = 2;
		private const int RUN_FLOAT_IMAGE = 3;
		private const int RUN_X = 4;
		
		private static int s_defaultMargin = 2;
		private static int s_defaultMarginTB = 1;
		private static int s_imgMarginLeft = 2;
		private static int s_imgMarginRight = 2;
		private static Command s_cmdOpenLink = null;
		
		public int m_flags;
		public Command[] m_linkCommands = null;
		
		private string m_text;
		private object[] m_images;
		private int m_contentType;
		private int m_fontColor = -1;
		private int m_hAlign = 0;
		private int m_vAlign = 0;
		private int[] m_imgMargins = new int[4];
		private int[] m_linkColors = new int[]{-1, -1, -1, -1, 1, 1};
		private int m_gradientStart = -1;
		private int m_gradientEnd = -1;
		private string m_bullet = null;
		private int m_bulletIndent = -1;
		
		// parsed text
		private Vector m_runs = null;
		private bool[] m_imageInText = null;
		private Vector m_linkUrls = null;
		private int m_selectedLink = -1;
		
		// layout for m_layoutWidth
		private int m_layoutWidth = -1;
		private Vector m_pieces = null;              // int[]{x, y, w, h, run, lineTop, lineBottom} + string
		private Vector m_pieceTexts = null;
		private int m_contentHeight = 0;
		private int m_contentWidth = 0;
		private int m_sideX = 0;
		private int m_sideWidth = 0;
		private int m_sideHeight = 0;
		
		/// <summary>
		/// text: the markup; images: ImageHolder or Image objects named by index in the markup;
		/// contentType: Fonts.CT_* of the text; backColor: -1 or the background; flags: the FLAG_*,
		/// PPOS_* and FTI_STATE_* bits.
		/// </summary>
		public FTIControl(string text, object[] images, int contentType, int backColor, int flags)
		{
			setMargins(s_defaultMargin, s_defaultMargin, s_defaultMarginTB, s_defaultMarginTB);
			m_imgMargins[0] = s_imgMarginLeft;
			m_imgMargins[1] = s_imgMarginRight;
			setContent(text, images, contentType, backColor, -1, flags);
		}
		
		public FTIControl(string text, object[] images, int contentType):this(text, images, contentType, -1, 0)
		{
		}
		
		/// <summary>
		/// Reads the margins of the current skin; called at start and after each skin change.
		/// </summary>
		public static void initFTI()
		{
			s_defaultMargin = ResolutionSkinData.FTI_STANDARD_MARGIN_LR;
			s_defaultMarginTB = ResolutionSkinData.FTI_STANDARD_MARGIN_TB;
			s_imgMarginLeft = ResolutionSkinData.FTI_IMG_MARGIN_LEFT;
			s_imgMarginRight = ResolutionSkinData.FTI_IMG_MARGIN_RIGHT;
		}
		
		/// <summary>
		/// Creates the centre-key command offered while a link is selected.
		/// </summary>
		public static void initializeCommands()
		{
			s_cmdOpenLink = new CommandEx(Str.t[Util.getCSKStringID()], 5, 0, -1);
		}
		
		public static int getDefaultMargin()
		{
			return s_defaultMargin;
		}
		
		/// <summary>
		/// A centred, unselectable message such as "Updating...".
		/// </summary>
		public static FTIControl getUpdateControl(string text)
		{
			FTIControl control = new FTIControl(text, null, Fonts.CT_NORMAL, -1, PPOS_TOP | FLAG_UNSELECTABLE);
			control.setHorizontalAlignment(ALIGN_CENTER);
			return control;
		}
		
		public virtual void setContent(string text, object[] images, int contentType, int backColor, int fontColor, int flags)
		{
			m_contentType = contentType;
			m_backColor = backColor;
			m_fontColor = fontColor;
			m_flags = flags;
			resetContent(text, images);
		}
		
		public virtual void resetContent(string text, object[] images)
		{
			m_images = images;
			setText(text);
		}
		
		public override void setText(string sText)
		{
			m_text = (sText == null) ? "" : sText;
			m_runs = null;
			m_layoutWidth = -1;
			m_selectedLink = -1;
		}
		
		public override string getText()
		{
			return m_text;
		}
		
		/// <summary>
		/// The text without its markup.
		/// </summary>
		public virtual string getPlainText()
		{
			parse();
			javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
			for (int i = 0; i < m_runs.size(); i++)
			{
				object[] run = (object[]) m_runs.elementAt(i);
				int type = (int) run[0];
				if (type == RUN_TEXT)
					sb.append((string) run[1]);
				else if (type == RUN_NEWLINE)
					sb.append('\n');
			}
			return sb.ToString();
		}
		
		public virtual void setImages(object[] images)
		{
			m_images = images;
			m_runs = null;
			m_layoutWidth = -1;
		}
		
		public override object[] getImages()
		{
			return m_images;
		}
		
		public virtual int getFlags()
		{
			return m_flags;
		}
		
		public virtual void clearFlag(int flag)
		{
			m_flags &= ~flag;
			m_layoutWidth = -1;
		}
		
		public virtual void setHorizontalAlignment(int align)
		{
			m_hAlign = align;
		}
		
		public virtual void setVerticalAlignment(int align)
		{
			m_vAlign = align;
		}
		
		/// <summary>
		/// Space around the images; a negative value keeps that margin.
		/// </summary>
		public virtual void setImageMargins(int left, int right, int top, int bottom)
		{
			if (left >= 0) m_imgMargins[0] = left;
			if (right >= 0) m_imgMargins[1] = right;
			if (top >= 0) m_imgMargins[2] = top;
			if (bottom >= 0) m_imgMargins[3] = bottom;
			m_layoutWidth = -1;
		}
		
		/// <summary>
		/// Link text colour and background, normal and selected (-1 keeps the skin colour), and
		/// whether normal and selected links are underlined (0 = no).
		/// </summary>
		public virtual void setLinkColors(int color, int backColor, int selColor, int selBackColor, int underline, int selUnderline)
		{
			m_linkColors = new int[]{color, backColor, selColor, selBackColor, underline, selUnderline};
		}
		
		public virtual void setGradientColors(int startColor, int endColor)
		{
			m_gradientStart = startColor;
			m_gradientEnd = endColor;
		}
		
		public virtual bool hasGradient()
		{
			return m_gradientStart != -1 && m_gradientEnd != -1;
		}
		
		/// <summary>
		/// Each paragraph starts with the bullet; its following lines are indented by indent, or by
		/// the width of the bullet when indent is -1.
		/// </summary>
		public virtual void setListStyle(string bullet, int indent)
		{
			m_bullet = bullet;
			m_bulletIndent = indent;
			m_layoutWidth = -1;
		}
		
		public virtual void setLinkCommand(Command command)
		{
			m_linkCommands = (command == null) ? null : new Command[]{command};
		}
		
		public virtual void setLinkCommands(Command[] commands)
		{
			m_linkCommands = commands;
		}
		
		public override Command[] getCommands()
		{
			if (m_linkCommands != null)
				return m_linkCommands;
			if (m_selectedLink != -1 && s_cmdOpenLink != null)
				return new Command[]{s_cmdOpenLink};
			return base.getCommands();
		}
		
		public virtual string getSelectedLinkURL()
		{
			string link = getSelectedLink();
			if (link == null)
				return null;
			int sep = link.IndexOf('|');
			return (sep == -1) ? link : link.Substring(0, sep);
		}
		
		public virtual string getSelectedLinkSignature()
		{
			string link = getSelectedLink();
			if (link == null)
				return null;
			int sep = link.IndexOf('|');
			return (sep == -1) ? null : link.Substring(sep + 1);
		}
		
		private string getSelectedLink()
		{
			parse();
			if (m_selectedLink < 0 || m_selectedLink >= m_linkUrls.size())
				return null;
			return (string) m_linkUrls.elementAt(m_selectedLink);
		}
		
		////////////////
		// selection
		
		public override bool isSelectable()
		{
			return (m_flags & FLAG_UNSELECTABLE) == 0 || getNumSubItems() > 0;
		}
		
		public override int getNumSubItems()
		{
			parse();
			return m_linkUrls.size();
		}
		
		public override int getSelectedSubItemIndex()
		{
			return m_selectedLink;
		}
		
		public override void selectSubItem(int index)
		{
			if (index >= 0 && index < getNumSubItems())
				m_selectedLink = index;
			else
				m_selectedLink = -1;
		}
		
		public override void unselected()
		{
			base.unselected();
			m_selectedLink = -1;
		}
		
		public override int getNextSubSelection(int subIndex, int keyCode, int gameAction)
		{
			int num = getNumSubItems();
			if (gameAction == Canvas.LEFT || gameAction == Canvas.UP)
				return (subIndex > 0 && subIndex < num) ? subIndex - 1 : -1;
			if (gameAction == Canvas.RIGHT || gameAction == Canvas.DOWN)
				return (subIndex >= -1 && subIndex < num - 1) ? subIndex + 1 : -1;
			return -1;
		}
		
		/// <summary>
		/// One row {top, bottom, left, right, -1, link, -1} per link, in the coordinates of the
		/// parent (as m_origY and m_x).
		/// </summary>
		public override object[] getSelectableSubItems()
		{
			int num = getNumSubItems();
			if (num == 0)
				return null;
			int[][] items = new int[num][];
			for (int k = 0; k < num; k++)
			{
				int[] r = getLinkRect(k);
				items[k] = new int[]{m_origY + r[0], m_origY + r[1], m_x + r[2], m_x + r[3], -1, k, -1};
			}
			return items;
		}
		
		public virtual int getFirstVisibleLink()
		{
			int num = getNumSubItems();
			for (int k = 0; k < num; k++)
			{
				if (isLinkVisible(k))
					return k;
			}
			return -1;
		}
		
		public virtual int getLastVisibleLink()
		{
			for (int k = getNumSubItems() - 1; k >= 0; k--)
			{
				if (isLinkVisible(k))
					return k;
			}
			return -1;
		}
		
		private bool isLinkVisible(int k)
		{
			int[] r = getLinkRect(k);
			Component parent = getParent();
			if (!(parent is Layout))
				return true;
			Layout layout = (Layout) parent;
			return layout.isPointVisible(m_x - layout.m_x + r[2], m_origY - layout.m_y + r[0]) && layout.isPointVisible(m_x - layout.m_x + r[2], m_origY - layout.m_y + r[1]);
		}
		
		/// <summary>
		/// top, bottom, left, right of link k inside the control, or all 0 when it is not shown.
		/// </summary>
		private int[] getLinkRect(int k)
		{
			doLayout(m_width);
			int yOff = getContentOffsetY();
			int[] rect = null;
			for (int p = 0; p < m_pieces.size(); p++)
			{
				int[] piece = (int[]) m_pieces.elementAt(p);
				if (piece[4] < 0)
					continue;
				object[] run = (object[]) m_runs.elementAt(piece[4]);
				if ((int) run[0] != RUN_TEXT || (int) run[6] != k)
					continue;
				if (rect == null)
				{
					rect = new int[]{piece[1], piece[1] + piece[3], piece[0], piece[0] + piece[2]};
				}
				else
				{
					rect[0] = System.Math.Min(rect[0], piece[1]);
					rect[1] = System.Math.Max(rect[1], piece[1] + piece[3]);
					rect[2] = System.Math.Min(rect[2], piece[0]);
					rect[3] = System.Math.Max(rect[3], piece[0] + piece[2]);
				}
			}
			if (rect == null)
				return new int[4];
			rect[0] += yOff;
			rect[1] += yOff;
			return rect;
		}
		
		////////////////
		// size
		
		public override void resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			doLayout(width);
		}
		
		public override int getPreferredHeight()
		{
			doLayout(m_width);
			return m_contentHeight + m_topMargin + m_bottomMargin;
		}
		
		public override int getPreferredWidth()
		{
			int width = m_width;
			doLayout(MAX_WIDTH);
			int preferred = m_contentWidth + m_leftMargin + m_rightMargin;
			doLayout(width);
			return preferred;
		}
		
		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void handleDeleteKey()
		{
		}
		
		////////////////
		// markup
		
		private void parse()
		{
			if (m_runs != null)
				return;
			m_runs = new Vector();
			m_linkUrls = new Vector();
			m_imageInText = new bool[m_images == null ? 0 : m_images.Length];
			
			int baseType = (m_contentType >= 0 && m_contentType < Fonts.NUM_CONTENT_TYPES) ? m_contentType : Fonts.CT_NORMAL;
			int font = Fonts.getSkinFont(baseType);
			int plainFont = font;
			int color = (m_fontColor != -1) ? m_fontColor : Fonts.getSkinColor(baseType);
			int back = -1;
			int link = -1;
			int section = -1;
			int maxLines = 0;
			javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
			
			string s = m_text;
			int i = 0;
			while (i <= s.Length)
			{
				string tag = null;
				int next = i + 1;
				if (i < s.Length && (s[i] == '{' || s[i] == ESC))
				{
					int end = s.IndexOf(s[i] == '{' ? '}' : ESC, i + 1);
					if (end != -1 && isTag(s.Substring(i + 1, end - i - 1)))
					{
						tag = s.Substring(i + 1, end - i - 1);
						next = end + 1;
					}
				}
				// text ends at a tag, a line break and the end of the markup
				if (tag != null || i == s.Length || s[i] == '\n')
				{
					if (sb.Length > 0)
					{
						addText(sb.ToString(), font, color, back, link, section, maxLines);
						sb.setLength(0);
					}
					if (i == s.Length)
						break;
				}
				if (tag == null)
				{
					if (s[i] == '\n')
						m_runs.addElement(new object[]{RUN_NEWLINE, null, font, color, back, section, -1, maxLines});
					else if (s[i] != '\r')
						sb.append(s[i]);
					i++;
					continue;
				}
				i = next;
				
				string arg = (tag.IndexOf(':') != -1) ? tag.Substring(tag.IndexOf(':') + 1) : null;
				string name = (arg != null) ? tag.Substring(0, tag.IndexOf(':')) : tag;
				if (name == "M")
				{
					font = Fonts.getSkinFont(Fonts.CT_EMPHASISE);
				}
				else if (name == "m")
				{
					font = plainFont;
				}
				else if (name == "F")
				{
					font = plainFont = System.Math.Abs(toInt(arg, 10, Fonts.FT_REAL_REGULAR)) % Fonts.NUM_FONT_TYPES;
				}
				else if (name == "CT")
				{
					int ct = toInt(arg, 10, baseType);
					font = plainFont = Fonts.getSkinFont(ct);
					color = Fonts.getSkinColor(ct);
				}
				else if (name == "FC")
				{
					color = toInt(arg, 16, color);
				}
				else if (name == "BC")
				{
					back = toInt(arg, 16, -1);
				}
				else if (name == "BC0")
				{
					back = -1;
				}
				else if (name == "FC0" || name == "F0")
				{
					color = (m_fontColor != -1) ? m_fontColor : Fonts.getSkinColor(baseType);
				}
				else if (name == "S")
				{
					section++;
					maxLines = toInt(arg, 10, 0);
				}
				else if (name == "S0")
				{
					section++;
					maxLines = 0;
				}
				else if (name == "A")
				{
					m_linkUrls.addElement(arg);
					link = m_linkUrls.size() - 1;
				}
				else if (name == "A0")
				{
					link = -1;
				}
				else if (name == "I" || name == "i")
				{
					int idx = toInt(arg, 10, -1);
					if (idx >= 0 && idx < m_imageInText.Length)
					{
						m_imageInText[idx] = true;
						m_runs.addElement(new object[]{name == "I" ? RUN_IMAGE : RUN_FLOAT_IMAGE, null, font, color, back, section, idx, maxLines});
					}
				}
				else if (name == "X")
				{
					m_runs.addElement(new object[]{RUN_X, null, font, color, back, section, toInt(arg, 10, 0), maxLines});
				}
			}
		}
		
		private static bool isTag(string tag)
		{
			if (tag == "M" || tag == "m" || tag == "S0" || tag == "A0" || tag == "BC0" || tag == "FC0" || tag == "F0" || tag == "H0")
				return true;
			int colon = tag.IndexOf(':');
			if (colon == -1)
				return false;
			string name = tag.Substring(0, colon);
			return name == "I" || name == "i" || name == "S" || name == "A" || name == "F" || name == "CT" || name == "FC" || name == "BC" || name == "H" || name == "X";
		}
		
		private static int toInt(string s, int radix, int fallback)
		{
			try
			{
				return System.Convert.ToInt32(s.Trim(), radix);
			}
			catch (System.Exception)
			{
				return fallback;
			}
		}
		
		/// <summary>
		/// Adds a text run; with FLAG_LINKS, URL words outside {A} links become links of their own.
		/// </summary>
		private void addText(string text, int font, int color, int back, int link, int section, int maxLines)
		{
			if ((m_flags & FLAG_LINKS) != 0 && link == -1)
			{
				int start = 0;
				int pos = 0;
				while (pos < text.Length)
				{
					int end = text.IndexOf(' ', pos);
					if (end == -1)
						end = text.Length;
					string word = text.Substring(pos, end - pos);
					if (isUrl(word))
					{
						if (pos > start)
							m_runs.addElement(new object[]{RUN_TEXT, text.Substring(start, pos - start), font, color, back, section, -1, maxLines});
						m_linkUrls.addElement(word.StartsWith("www.") ? "http://" + word : word);
						m_runs.addElement(new object[]{RUN_TEXT, word, font, color, back, section, m_linkUrls.size() - 1, maxLines});
						start = end;
					}
					pos = end + 1;
				}
				if (start < text.Length)
					m_runs.addElement(new object[]{RUN_TEXT, text.Substring(start), font, color, back, section, -1, maxLines});
				return;
			}
			m_runs.addElement(new object[]{RUN_TEXT, text, font, color, back, section, link, maxLines});
		}
		
		private static bool isUrl(string word)
		{
			return word.StartsWith("http://") || word.StartsWith("https://") || word.StartsWith("www.") || word.StartsWith("mailto:") || word.StartsWith("tel:");
		}
		
		////////////////
		// layout
		
		private int getImageWidth(int idx)
		{
			object img = (m_images != null && idx >= 0 && idx < m_images.Length) ? m_images[idx] : null;
			if (img is ImageHolder)
				return System.Math.Max(0, ((ImageHolder) img).getWidth());
			if (img is Image)
				return ((Image) img).getWidth();
			return 0;
		}
		
		private int getImageHeight(int idx)
		{
			object img = (m_images != null && idx >= 0 && idx < m_images.Length) ? m_images[idx] : null;
			if (img is ImageHolder)
				return System.Math.Max(0, ((ImageHolder) img).getHeight());
			if (img is Image)
				return ((Image) img).getHeight();
			return 0;
		}
		
		// layout state
		private int l_left, l_right, l_x, l_lineTop, l_lineStart, l_lineCount, l_sectionLines;
		private int l_floatRight, l_floatBottom, l_paraIndent, l_lastSpacing;
		private bool l_cut;
		
		/// <summary>
		/// Breaks the runs into lines for the given width and places the pieces.
		/// </summary>
		private void doLayout(int width)
		{
			parse();
			if (width == m_layoutWidth && m_pieces != null)
				return;
			m_layoutWidth = width;
			m_pieces = new Vector();
			m_pieceTexts = new Vector();
			
			// images go beside the text when the markup names none of them (the images of a
			// text that names some are a pool it picks from)
			m_sideWidth = 0;
			m_sideHeight = 0;
			for (int n = 0; n < m_imageInText.Length && System.Array.IndexOf(m_imageInText, true) < 0; n++)
			{
				if (!m_imageInText[n] && getImageWidth(n) > 0)
				{
					m_sideWidth += getImageWidth(n) + m_imgMargins[0] + m_imgMargins[1];
					m_sideHeight = System.Math.Max(m_sideHeight, getImageHeight(n) + m_imgMargins[2] + m_imgMargins[3]);
				}
			}
			// before the first resize the width is not known: the text is laid out in one line
			l_left = m_leftMargin;
			l_right = ((width > 0) ? width : MAX_WIDTH) - m_rightMargin;
			if ((m_flags & PPOS_LEFT) != 0)
			{
				m_sideX = m_leftMargin;
				l_left += m_sideWidth;
			}
			else
			{
				l_right -= m_sideWidth;
				m_sideX = l_right;
			}
			if (l_right <= l_left)
				l_right = l_left + 1;
			
			l_lineTop = 0;
			l_lineStart = 0;
			l_lineCount = 0;
			l_sectionLines = 0;
			l_floatRight = l_left;
			l_floatBottom = 0;
			l_paraIndent = 0;
			l_lastSpacing = 0;
			l_cut = false;
			int cutSection = -2;
			int section = -1;
			bool paraStart = true;
			m_contentWidth = m_sideWidth;
			l_x = l_left;
			
			for (int r = 0; r < m_runs.size() && !l_cut; r++)
			{
				object[] run = (object[]) m_runs.elementAt(r);
				int type = (int) run[0];
				int font = (int) run[2];
				if ((int) run[5] != section)
				{
					section = (int) run[5];
					l_sectionLines = 0;
				}
				if (section == cutSection)
					continue;
				if (paraStart && m_bullet != null && type != RUN_NEWLINE)
				{
					int bw = Fonts.getWidth(m_bullet, font);
					addPiece(-1, m_bullet, bw, Fonts.getHeight(font));
					l_paraIndent = (m_bulletIndent == -1) ? bw : m_bulletIndent;
				}
				paraStart = false;
				
				if (type == RUN_NEWLINE)
				{
					if (!newLine(run))
						cutSection = section;
					paraStart = true;
					l_paraIndent = 0;
					l_x = lineLeft();
				}
				else if (type == RUN_IMAGE)
				{
					int w = getImageWidth((int) run[6]);
					if (l_x + w > l_right && l_x > lineLeft() && !newLine(run))
					{
						cutSection = section;
						continue;
					}
					addPiece(r, null, w, getImageHeight((int) run[6]));
				}
				else if (type == RUN_X)
				{
					// from the control's left; a negative one from the right edge of the text
					l_x = ((int) run[6] < 0) ? l_right + (int) run[6] : (int) run[6];
				}
				else if (type == RUN_FLOAT_IMAGE)
				{
					if (l_lineStart < m_pieces.size() && !newLine(run))
					{
						cutSection = section;
						continue;
					}
					int h = getImageHeight((int) run[6]);
					m_pieces.addElement(new int[]{l_x, l_lineTop, getImageWidth((int) run[6]), h, r, -1, 0});
					m_pieceTexts.addElement(null);
					l_lineStart = m_pieces.size();
					l_floatRight = l_x + getImageWidth((int) run[6]) + m_imgMargins[1];
					l_floatBottom = l_lineTop + h;
					l_x = l_floatRight;
				}
				else if (!layoutText(r, run))
				{
					cutSection = section;
				}
			}
			newLine(null);
			m_contentHeight = System.Math.Max(System.Math.Max(l_lineTop - l_lastSpacing, l_floatBottom), m_sideHeight);
		}
		
		private int lineLeft()
		{
			return ((l_lineTop < l_floatBottom) ? l_floatRight : l_left) + l_paraIndent;
		}
		
		/// <summary>
		/// Places the words of a text run; false when the run was cut at its line limit.
		/// </summary>
		private bool layoutText(int r, object[] run)
		{
			string s = (string) run[1];
			int font = (int) run[2];
			int h = Fonts.getHeight(font);
			int pos = 0;
			while (pos < s.Length)
			{
				int end = pos;
				while (end < s.Length && s[end] == ' ')
					end++;
				while (end < s.Length && s[end] != ' ')
					end++;
				string word = s.Substring(pos, end - pos);
				int w = Fonts.getWidth(word, font);
				if (l_x + w > l_right && l_x > lineLeft())
				{
					if (!newLine(run))
						return false;
					word = word.TrimStart(' ');
					w = Fonts.getWidth(word, font);
				}
				// a word wider than the line is broken where it stops fitting
				while (l_x + w > l_right && word.Length > 1)
				{
					int fit = 1;
					while (fit < word.Length && l_x + Fonts.getWidth(word.Substring(0, fit + 1), font) <= l_right)
						fit++;
					addPiece(r, word.Substring(0, fit), Fonts.getWidth(word.Substring(0, fit), font), h);
					word = word.Substring(fit);
					w = Fonts.getWidth(word, font);
					if (!newLine(run))
						return false;
				}
				addPiece(r, word, w, h);
				pos = end;
			}
			return true;
		}
		
		private void addPiece(int r, string text, int w, int h)
		{
			// text of the same run on the same line joins the previous piece
			if (text != null && m_pieces.size() > l_lineStart)
			{
				int[] last = (int[]) m_pieces.elementAt(m_pieces.size() - 1);
				if (last[4] == r && r >= 0)
				{
					string joined = (string) m_pieceTexts.elementAt(m_pieces.size() - 1) + text;
					m_pieceTexts.setElementAt(joined, m_pieces.size() - 1);
					last[2] += w;
					l_x += w;
					return;
				}
			}
			m_pieces.addElement(new int[]{l_x, l_lineTop, w, h, r, 0, 0});
			m_pieceTexts.addElement(text);
			l_x += w;
		}
		
		/// <summary>
		/// Closes the current line. When the line limit of the control (two lines) or of the {S:n}
		/// section is reached, the line ends with an ellipsis in place of the rest and false is
		/// returned.
		/// </summary>
		private bool newLine(object[] run)
		{
			int lineHeight = 0;
			for (int p = l_lineStart; p < m_pieces.size(); p++)
				lineHeight = System.Math.Max(lineHeight, ((int[]) m_pieces.elementAt(p))[3]);
			if (run == null && lineHeight == 0)
				return true;
			if (lineHeight == 0 && run != null)
				lineHeight = Fonts.getHeight((int) run[2]);
			
			int sectionMax = (run == null) ? 0 : (int) run[7];
			bool atLimit = run != null && (((m_flags & FTI_STATE_TWO_LINES) != 0 && l_lineCount + 1 >= 2) || (sectionMax > 0 && l_sectionLines + 1 >= sectionMax));
			if (atLimit && m_pieces.size() > l_lineStart)
			{
				// cut: the last text piece of the line takes the ellipsis
				int last = m_pieces.size() - 1;
				int[] piece = (int[]) m_pieces.elementAt(last);
				string text = (string) m_pieceTexts.elementAt(last);
				if (text != null && piece[4] >= 0)
				{
					int pieceFont = (int) ((object[]) m_runs.elementAt(piece[4]))[2];
					string cut = Fonts.getShortenString(text.TrimEnd(' ') + Fonts.ELLIPSIS, l_right - piece[0], pieceFont);
					m_pieceTexts.setElementAt(cut, last);
					piece[2] = Fonts.getWidth(cut, pieceFont);
				}
			}
			
			// centre the pieces vertically in the line
			for (int p = l_lineStart; p < m_pieces.size(); p++)
			{
				int[] piece = (int[]) m_pieces.elementAt(p);
				piece[1] = l_lineTop + ((lineHeight - piece[3]) >> 1);
				piece[5] = l_lineTop;
				piece[6] = l_lineTop + lineHeight;
				m_contentWidth = System.Math.Max(m_contentWidth, piece[0] + piece[2] - m_leftMargin + ((m_flags & PPOS_LEFT) == 0 ? m_sideWidth : 0));
			}
			alignLine(l_lineStart, m_pieces.size());
			l_lastSpacing = Fonts.getLineSpacing(Fonts.FT_REAL_REGULAR);
			l_lineTop += lineHeight + l_lastSpacing;
			l_lineStart = m_pieces.size();
			l_lineCount++;
			l_sectionLines++;
			l_x = lineLeft();
			if (atLimit)
			{
				if ((m_flags & FTI_STATE_TWO_LINES) != 0 && l_lineCount >= 2)
					l_cut = true;
				return false;
			}
			return true;
		}
		
		private void alignLine(int from, int to)
		{
			if (to <= from || (m_hAlign != ALIGN_RIGHT && m_hAlign != ALIGN_CENTER))
				return;
			int[] lastPiece = (int[]) m_pieces.elementAt(to - 1);
			int space = l_right - (lastPiece[0] + lastPiece[2]);
			if (m_hAlign == ALIGN_CENTER)
				space >>= 1;
			for (int p = from; p < to; p++)
				((int[]) m_pieces.elementAt(p))[0] += space;
		}
		
		private int getContentOffsetY()
		{
			int free = m_height - m_topMargin - m_bottomMargin - m_contentHeight;
			if (free <= 0)
				return m_topMargin;
			if (m_vAlign == ALIGN_CENTER)
				return m_topMargin + (free >> 1);
			if (m_vAlign == ALIGN_RIGHT)
				return m_topMargin + free;
			return m_topMargin;
		}
		
		////////////////
		// paint
		
		public override void paint(Graphics g)
		{
			doLayout(m_width);
			if (hasGradient())
			{
				SkinManager.drawGradient(g, m_gradientStart, m_gradientEnd, 0, 100, 0, 0, m_width, m_height);
			}
			else if (m_backColor != -1 || (m_flags & FLAG_IS_HEADER) != 0)
			{
				g.setColor((m_backColor != -1) ? m_backColor : ResolutionSkinData.panel_all_header_background_color);
				g.fillRect(0, 0, m_width, m_height);
			}
			// the whole control is framed when it is selected and no link takes the selection
			if (m_selected && m_selectedLink == -1)
			{
				paintSelectionFrame(g);
			}
			
			int yOff = getContentOffsetY();
			
			// images beside the text
			int sx = m_sideX;
			for (int n = 0; n < m_imageInText.Length && System.Array.IndexOf(m_imageInText, true) < 0; n++)
			{
				if (m_imageInText[n] || getImageWidth(n) <= 0)
					continue;
				int y = ((m_flags & PPOS_TOP) != 0) ? m_topMargin : ((m_height - getImageHeight(n) - m_imgMargins[2] - m_imgMargins[3]) >> 1);
				drawImage(g, n, sx + m_imgMargins[0], y + m_imgMargins[2]);
				sx += getImageWidth(n) + m_imgMargins[0] + m_imgMargins[1];
			}
			
			for (int p = 0; p < m_pieces.size(); p++)
			{
				int[] piece = (int[]) m_pieces.elementAt(p);
				string text = (string) m_pieceTexts.elementAt(p);
				if (piece[4] < 0)
				{
					Fonts.drawString(text, Fonts.getSkinFont(m_contentType), (m_fontColor != -1) ? m_fontColor : Fonts.getSkinColor(m_contentType), piece[0], piece[1] + yOff, g);
					continue;
				}
				object[] run = (object[]) m_runs.elementAt(piece[4]);
				int type = (int) run[0];
				if (type == RUN_IMAGE || type == RUN_FLOAT_IMAGE)
				{
					drawImage(g, (int) run[6], piece[0], piece[1] + yOff);
					continue;
				}
				int link = (int) run[6];
				int color = (int) run[3];
				int back = (int) run[4];
				bool underline = false;
				if (link != -1)
				{
					bool sel = m_selected && link == m_selectedLink;
					int c = m_linkColors[sel ? 2 : 0];
					color = (c != -1) ? c : (sel ? Fonts.getSkinColor(Fonts.CT_HEADER) : Fonts.getSkinColor(Fonts.CT_ITEM_TITLE));
					int b = m_linkColors[sel ? 3 : 1];
					back = (b != -1) ? b : (sel ? ResolutionSkinData.general_Layout_SelectionFill_color : back);
					underline = m_linkColors[sel ? 5 : 4] != 0;
				}
				if (back != -1)
				{
					g.setColor(back);
					g.fillRect(piece[0], piece[5] + yOff, piece[2], piece[6] - piece[5]);
				}
				Fonts.drawString(text, (int) run[2], color, piece[0], piece[1] + yOff, g);
				if (underline)
				{
					g.setColor(color);
					g.drawLine(piece[0], piece[1] + yOff + piece[3] - 1, piece[0] + piece[2] - 1, piece[1] + yOff + piece[3] - 1);
				}
			}
		}
		
		private void drawImage(Graphics g, int idx, int x, int y)
		{
			object img = m_images[idx];
			if (img is ImageHolder)
				((ImageHolder) img).draw(g, x, y, m_selected);
			else if (img is Image)
				g.drawImage((Image) img, x, y, Graphics.TOP | Graphics.LEFT);
		}
	}
}
