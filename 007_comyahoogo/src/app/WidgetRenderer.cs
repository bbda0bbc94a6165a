/*
 * Builds skinui Layouts from widget page node trees whose elements (input, select1, trigger,
 * repeat, switch, output, gallery and others) it maps to controls, and it sends the user's actions
 * on those controls back to the WidgetEngine. render walks the tree through renderElements and
 * renderElement, which pick a render helper by element name. All helpers share one context array
 * of four stacks, which hold repeat ids, loop indices, model names and the current loop items;
 * repeats push onto these stacks and pop them again. Each control gets a hint array that snapshots
 * this context. Loading and rendering run through tickets: getStateContent starts a load, and
 * ticketReturned chains the load into a render and stores the finished layout. componentAction and
 * commandAction copy control values into the widget state before they start an action. In gallery
 * mode the same class lists widget packages and installs the one the user picks.
 */
using System;
using com.yahoo.go.util;
using com.yahoo.go.skinui;
using Vector = javaNet.util.Vector;
using Hashtable = javaNet.util.Hashtable;
using StringBuffer = javaNet.lang.StringBuffer;
using Integer = javaNet.lang.Integer;
using Command = javax.microedition.lcdui.Command;
using Displayable = javax.microedition.lcdui.Displayable;
using Expression = com.yahoo.go.j2me.wbxml.Expression;

namespace com.yahoo.go.app
{
	public class WidgetRenderer:PanelController, com.yahoo.go.skinui.ILayoutListener , ITicketListener, IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		/// <summary>
		/// The HINT_ indexes serve two arrays. Indexes 0 to 3 pick the four context stacks built in
		/// render. Indexes 0 to 4 pick the slots of the per-control hint array built by
		/// createControlHint, which holds the bound node, the context snapshot, the value, an
		/// unused slot at 3, and the element.
		/// </summary>
		private const int HINT_BOUND_NODE = 0;
		private const int HINT_CONTEXT = 1;
		private const int HINT_VALUE_OBJECT = 2;
		private const int HINT_CONTAINER = 3;
		private const int HINT_ELEMENT = 4;
		
		/// <summary>
		/// Action ids given to trigger and submit label controls in renderTrigger.
		/// </summary>
		private const int AID_TRIGGER = 1000;
		private const int AID_SUBMIT = 1001;
		
		public const int STATE_WC = 0x2;
		
		/// <summary>
		/// Ticket state ids. Ticket.getTicketStateID returns one of these in ticketReturned, which
		/// uses it to tell which asynchronous engine job has finished.
		/// </summary>
		private const int TICKET_RENDER_PAGE = 1;
		private const int TICKET_LOAD_PAGE = 2;
		private const int TICKET_ACTION = 3;
		private const int WIDGET_SHUT_DOWN_TICKET = 4; // shut down widgets - free all the states
		private const int TICKET_GALLERY_LOAD_LIST = 500;
		private const int TICKET_GALLERY_INSTALL = 501;
		private const int TICKET_SHOW_POPUP = 1003;
		
		// gallery action buttons
		private const int ACTION_ID_GALLERY_CONTROL = 10089;
		/// <summary>
		/// Action ids handed to the ImageWidget in renderGallery for its previous, info and all
		/// controls.
		/// </summary>
		private const int AID_GALLERY_CONTROL_PREV = 10090;
		private const int AID_GALLERY_CONTROL_INFO = 10091;
		private const int AID_GALLERY_CONTROL_ALL = 10092;
		
		// flags set by the class attribute
		private const int CLASS_FLAG_SHORTEN = 0x800;
		/// <summary>
		/// Bits returned by getFlagsFromClass and ORed into FTIControl flags. CLASS_FLAG_SHORTEN is
		/// also turned into S:1 and S:0 markup by renderSubLabel.
		/// </summary>
		private const int CLASS_FLAG_GRADIENT = 0x1000;
		private const int CLASS_FLAG_ADS = 0x8000;
		
		// input frame types
		private const int INPUT_FRAME_POPUP = 1;
		/// <summary>
		/// Frame styles that renderInput picks from the class words doubleFrame, popupFrame and
		/// plainFrame, then passes to DropDownControl2.
		/// </summary>
		private const int INPUT_FRAME_DOUBLE = 2;
		private const int INPUT_FRAME_PLAIN = 4;
		
		/// <summary>
		/// Compared with m_currentState and with USI state ids. 251 is the settings screen and 250
		/// is the widget itself.
		/// </summary>
		private const int STATE_ID_WIDGET = 250;
		private const int STATE_ID_SETTINGS = 251;
		
		/// <summary>
		/// Created in the constructor for this widget's id; every render, load, action and install
		/// goes through it.
		/// </summary>
		private WidgetEngine m_WidgetEngine = null;
		
		/// <summary>
		/// Widget state. render fetches it again on each call and shutDownWidget clears it. It is
		/// read for bind results, toggled cases and value write-back.
		/// </summary>
		private WidgetState m_WS = null;
		
		/// <summary>
		/// Cached rendered page. The getStateContent methods return it while it is set; it is
		/// cleared on shutdown, when a new page load returns, and when a gallery state is
		/// re-entered.
		/// </summary>
		private com.yahoo.go.skinui.Layout m_currentLayout = null;
		/// <summary>
		/// Non-null while a render request is outstanding, so startRendering never issues a second
		/// request. ticketReturned clears it when TICKET_RENDER_PAGE arrives.
		/// </summary>
		private Ticket m_renderingTicket = null;
		/// <summary>
		/// Non-null while a page load is outstanding; cleared by shutDownWidget and by the
		/// TICKET_LOAD_PAGE return.
		/// </summary>
		private Ticket m_loadingTicket = null;
		private bool m_galleryMode = false;
		/// <summary>
		/// Metadata node of the installed widget. It is only fetched when the renderer is not in
		/// gallery mode, so getTitle and getCarouselImageName use its presence to tell the two
		/// modes apart.
		/// </summary>
		private com.yahoo.go.j2me.wbxml.SimpleXMLNode m_WidgetMeta = null;
		private String m_WidgetID = null;
		/// <summary>
		/// Installing dialog shown by componentAction in gallery mode; it is cancelled when
		/// TICKET_GALLERY_INSTALL returns.
		/// </summary>
		private DialogBox progress = null;
		/// <summary>
		/// Pending gallery list request. While it is set, getStateContentGallery shows a loading
		/// page instead of asking again.
		/// </summary>
		internal Ticket m_loadingWListTicket = null;
		/// <summary>
		/// True until the first page or list request is issued. shutDownWidget and gallery re-entry
		/// set it again so the next content request starts a fresh load.
		/// </summary>
		private bool m_firstLoad = true;
		/// <summary>
		/// Maps each popup layout pushed by showPopup to the Integer id that pushComponent
		/// returned, so the popup can later be popped by that id.
		/// </summary>
		internal Hashtable m_messages = new Hashtable();
		
		public WidgetRenderer(bool galleryMode, String WUID)
		{
			m_galleryMode = galleryMode;
			// The engine receives this renderer as its second argument.
			m_WidgetEngine = new WidgetEngine(WUID, this);
			if (!galleryMode)
				m_WidgetMeta = m_WidgetEngine.getWidgetMetaData(WUID);
			m_WidgetID = WUID;
		}
		
		public virtual WidgetEngine getWidgetEngine()
		{
			return m_WidgetEngine;
		}
		
		private void addBackToCarousel(com.yahoo.go.skinui.Layout l)
		{
			// Reuses a command of type 0 or 1 already on the layout as its back command and
			// appends the CID_BACK command only when there is none. For example, a layout whose
			// only command came from a backcmd trigger keeps that command as its back command, if
			// its type is 0. A layout with no commands at all gets just the back command.
			Command[] cmds = l.getCommands();
			bool exist = false;
			Command backCommand = PanelController.id2cmd(CID_BACK);
			if (cmds != null)
			{
				int ix = cmds.Length;
				// Scans from the last command to the first, so when several commands qualify, the
				// last one in the array is chosen.
				while ((ix--) > 0)
				{
					int type = cmds[ix].getCommandType();
					if (type == 0 || type == 1)
					{
						exist = true;
						backCommand = cmds[ix];
						break;
					}
				}
				if (!exist)
					l.setCommands(PanelController.addCmdToArr(cmds, backCommand));
			}
			else
				l.setCommands(new Command[] { backCommand });
			// Also runs when the layout already had a back command, so the chosen command always
			// reaches the edit controls.
			hackBackCommandToLineEditControl(l, backCommand);
		}
		
		/// <summary>
		/// Appends the back command to the command set of every LineEditControl and every
		/// non-button DropDownControl2 directly in the layout, with this renderer as their command
		/// handler. Nested children are not visited.
		/// </summary>
		private void hackBackCommandToLineEditControl(com.yahoo.go.skinui.Layout l, Command back)
		{
			int size = l.size();
			for (int i = 0; i < size; i++)
			{
				Component c = (Component) l.elementAt(i);
				if (c is LineEditControl)
				{
					((LineEditControl) c).setCommandHandling(PanelController.addCmdToArr(c.getCommands(), back), this);
				}
				else if (c is DropDownControl2 && !((DropDownControl2) c).isButtonControl())
				{
					((DropDownControl2) c).setCommandHandling(PanelController.addCmdToArr(c.getCommands(), back), this);
				}
			}
		}

		/// <summary>
		/// Each call builds a new Layout from a page node. The context starts with a null model
		/// name and, as its current item, the root element of the default instance, so bindings
		/// outside any repeat resolve against that root.
		/// </summary>
		public virtual com.yahoo.go.skinui.Layout render(com.yahoo.go.j2me.wbxml.SimpleXMLNode node)
		{
			m_WS = m_WidgetEngine.getWState();
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			// Starts with no commands so that addBackToCarousel, and any cmd or backcmd triggers,
			// decide the final command set.
			l.setCommands(null);
			
			Object[] ctx = new Object[4];
			ctx[HINT_BOUND_NODE] = new Vector();
			ctx[HINT_CONTEXT] = new Vector();
			ctx[HINT_VALUE_OBJECT] = new Vector();
			ctx[HINT_CONTAINER] = new Vector();
			// Initialize default context
			((Vector)ctx[HINT_VALUE_OBJECT]).addElement(null);
			((Vector)ctx[HINT_CONTAINER]).addElement(WidgetState.getInstanceRootElement(m_WS.getDefaultInstance(null)));
			
			// Any failure while rendering is turned into a one-line error page that still has a
			// back command. The only exception is one whose message equals
			// WidgetEngine.CONTEXT_SWITCH, which is rethrown to the caller.
			try
			{
				// Render the widget
				renderElements(l, node, ctx);
				l.setCommandListener(this);

				addBackToCarousel(l);
				l.setLayoutListener(this);
			}
			catch (System.Exception e)
			{
				if (WidgetEngine.CONTEXT_SWITCH.Equals(e.Message))
				{
					throw (SystemException) e;
				}
				
				l = new com.yahoo.go.skinui.Layout();
				l.addBoldText("Error during page construction: " + e.ToString());
				l.setCommandListener(this);
				addBackToCarousel(l);
			}
			
			return l;
		}
		
		/// <summary>
		/// Walks the sibling chain from the given node and renders only element nodes, so text and
		/// attribute nodes between elements are skipped.
		/// </summary>
		private void renderElements(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode nodes, Object[] ctx)
		{
			while (nodes != null)
			{
				if (nodes.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE)
				{
					renderElement(l, nodes, ctx);
				}
				nodes = nodes.m_next;
			}
		}
		
		/// <summary>
		/// Returns a five-slot hint array and stores it on comp when comp is given. Slot 1 copies
		/// the context: the current model name, the current loop item, then one (repeat id, loop
		/// index) pair per open repeat. Inside two nested repeats, for example, attributes has
		/// length 2*2+2 = 6. Actions and value write-back later use these slots to rebuild the
		/// binding context.
		/// </summary>
		private Object[] createControlHint(Component comp, com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, com.yahoo.go.j2me.wbxml.SimpleXMLNode bindingNode, Object valueToSet)
		{
			Vector bindingIds = (Vector) ctx[0];
			Vector bindingPos = (Vector) ctx[1];
			int size = bindingIds.size();
			// The pair loop reads the index stack at every position of the repeat-id stack, so the
			// two stacks are expected to have the same depth here.
			Object[] attributes = new Object[size * 2 + 2];
			attributes[0] = ((Vector) ctx[HINT_VALUE_OBJECT]).lastElement();
			attributes[1] = ((Vector) ctx[HINT_CONTAINER]).lastElement();
			for (int i = 0; i < size; i++)
			{
				attributes[2 + (i << 1)] = bindingIds.elementAt(i);
				attributes[2 + (i << 1) + 1] = bindingPos.elementAt(i);
			}
			Object[] hints;
			hints = new Object[5];
			hints[HINT_BOUND_NODE] = bindingNode;
			hints[HINT_CONTEXT] = attributes;
			hints[HINT_VALUE_OBJECT] = valueToSet;
			hints[HINT_ELEMENT] = n;
			if (comp != null)
			{
				comp.setAttribute(hints);
			}
			return hints;
		}
		
		/// <summary>
		/// Turns a width or height attribute into pixels. Null or empty gives 0, a plain number is
		/// truncated, and a percentage is taken of size and rounded. For example, "50%" with size
		/// 240 gives 50/100*240+0.5 = 120.5, which truncates to 120, and "30" gives 30.
		/// </summary>
		private int getSizeTag(String value_Renamed, int size)
		{
			if (value_Renamed == null || value_Renamed.Length == 0)
			{
				return 0;
			}
			int percentIdx = value_Renamed.IndexOf('%');
			if (percentIdx != - 1)
			{
				value_Renamed = value_Renamed.Substring(0, (percentIdx) - (0));
				javaNet.lang.Double d = Expression.toNumber(value_Renamed);
				return (int)(d.doubleValue() / 100 * size + 0.5);
			}
			else
			{
				javaNet.lang.Double d = Expression.toNumber(value_Renamed);
				return (int) d.doubleValue();
			}
		}
		
		/// <summary>
		/// Image at the size its own attributes give; -1 means no size override.
		/// </summary>
		private ImageHolder getImage(com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			return _getImage(n, ctx, - 1, - 1);
		}
		
		/// <summary>
		/// Finds an image's URL and pixel size from the node's children and returns an ImageHolder
		/// from IconManager. A nested src element, resolved through the engine, takes precedence
		/// over a src attribute, a ref binding, or a value reference. A class preset sets both
		/// sizes and clears definedSize, which makes later width and height attributes ignored. A
		/// preset appearing after them overwrites them, so the preset wins in either order.
		/// Explicit wSize and hSize replace whatever was computed.
		/// </summary>
		private ImageHolder _getImage(com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, int wSize, int hSize)
		{
			com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild();
			
			bool definedSize = true;
			int w = 0;
			int h = 0;
			int maxW = SkinManager.inst().getWidth();
			int maxH = SkinManager.inst().getHeight();
			String src = null;
			String defSrc = null;
			
			for (com.yahoo.go.j2me.wbxml.SimpleXMLNode node = firstChild; node != null; node = node.m_next)
			{
				// Children that are neither text nor elements are treated as the node's
				// attributes.
				if (node.m_type != com.yahoo.go.j2me.wbxml.SimpleXMLNode.PCDATA)
				{
					if (node.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE)
					{
						if ("src".Equals(node.m_name))
						{
							StringBuffer sb = new StringBuffer();
							m_WidgetEngine.resolveValue(sb, node, ctx);
							defSrc = sb.ToString();
						}
					}
					else if ("class".Equals(node.m_name))
					{
						if ("icon".Equals(node.m_value))
						{
							h = ResolutionSkinData.Icon_Height_1_Line;
							w = ResolutionSkinData.Icon_Width_1_Line;
							definedSize = false;
						}
						else if ("photo".Equals(node.m_value))
						{
							// ignore photo
						}
						else if ("thumb".Equals(node.m_value))
						{
							definedSize = false;
							h = ResolutionSkinData.Height_LISQ;
							w = ResolutionSkinData.Width_LISQ;
						}
						else if ("minithumb".Equals(node.m_value))
						{
							definedSize = false;
							w = ResolutionSkinData.Icon_Width_MiniThumb;
							h = ResolutionSkinData.Icon_Height_MiniThumb;
						}
						else if ("smallthumb".Equals(node.m_value))
						{
							definedSize = false;
							w = ResolutionSkinData.Width_SISQ;
							h = ResolutionSkinData.Height_SISQ;
						}
						else if ("bigicon".Equals(node.m_value))
						{
							definedSize = false;
							w = ResolutionSkinData.Icon_Width;
							h = ResolutionSkinData.Icon_Height;
						}
						else if ("symbol".Equals(node.m_value))
						{
							definedSize = false;
							w = ResolutionSkinData.Symbol_Size;
							h = ResolutionSkinData.Symbol_Size;
						}
					}
					else if (definedSize && "width".Equals(node.m_name))
					{
						w = getSizeTag(node.m_value, maxW);
					}
					else if (definedSize && "height".Equals(node.m_name))
					{
						h = getSizeTag(node.m_value, maxH);
					}
					else if ("src".Equals(node.m_name))
					{
						src = node.m_value;
					}
					else if ("ref".Equals(node.m_name))
					{
						// A failed ref binding leaves src unchanged. The finally still pops the
						// binding, whether or not the call succeeded.
						try
						{
							Object s = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
							src = Expression.strValue(s);
						}
						catch (System.Exception)
						{
						}
						finally
						{
							m_WidgetEngine.removeBindingFromStck(ctx);
						}
					}
					else if ("value".Equals(node.m_name))
					{
						String model = n.getChildValueByName("model", 2);
						src= Expression.strValue(m_WidgetEngine.resolveReference(model, node.m_value, ctx));
					}
				}
			}
			// Example: with class="thumb", w and h are the LISQ sizes; renderGalleryItem calls
			// this with the LISQ sizes passed explicitly, so the result is the same either way.
			return IconManager.getImageHolder(WidgetEngine.getWidgetImageURL(defSrc != null ? defSrc : src, m_WidgetEngine.getWUID()), wSize == - 1 ? w : wSize, hSize == - 1 ? h : hSize);
		}
		
		/// <summary>
		/// True for null or for text made only of spaces, tabs, CR and LF. Such text nodes are
		/// dropped from rendered content, so indentation in the page does not show up.
		/// </summary>
		private bool isDelims(String text)
		{
			if (text == null)
			{
				return true;
			}
			for (int ix = 0, size = text.Length; ix < size; ix++)
			{
				char c = text[ix];
				if (c != ' ' && c != '\t' && c != '\r' && c != '\n')
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Flattens a node's mixed content into FTIControl markup. Text is copied. Images are added
		/// to imgs and referenced by an ESC I:n ESC marker, where n is their index in imgs. br
		/// becomes a newline. Bold and italic wrap their content in font switches that restore the
		/// caller's font afterwards. For example, with font 0, &lt;b&gt;Hi&lt;/b&gt; produces ESC
		/// F:2 ESC Hi ESC F:0 ESC. Elements with other names are dropped together with their
		/// content.
		/// </summary>
		private void getRenderedContent(StringBuffer sb, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, Vector imgs, int font)
		{
			if (n == null)
			{
				return ;
			}
			com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild();
			for (com.yahoo.go.j2me.wbxml.SimpleXMLNode node = firstChild; node != null; node = node.m_next)
			{
				if (node.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.PCDATA)
				{
					if (!isDelims(node.m_value))
					{
						sb.append(node.m_value);
					}
				}
				else if (node.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE)
				{
					if ("output".Equals(node.m_name))
					{
						renderSubOutput(sb, node, ctx, imgs, font);
					}
					else if ("img".Equals(node.m_name))
					{
						imgs.addElement((object) getImage(node, ctx));
						// The index is taken after addElement, so it is the position of the image
						// just added.
						sb.append("\u001B").append("I:").append(imgs.size() - 1).append("\u001B");
					}
					else if ("br".Equals(node.m_name))
					{
						sb.append('\n');
					}
					else if ("strong".Equals(node.m_name) || "b".Equals(node.m_name))
					{
						sb.append("\u001B").append("F:" + 2).append("\u001B");
						// The nested call gets font 2, so inner markup restores to bold rather
						// than to the outer font.
						getRenderedContent(sb, node, ctx, imgs, 2);
						sb.append("\u001B").append("F:" + font).append("\u001B");
					}
					else if ("i".Equals(node.m_name) || "em".Equals(node.m_name))
					{
						sb.append("\u001B").append("F:" + 3).append("\u001B");
						getRenderedContent(sb, node, ctx, imgs, 3);
						sb.append("\u001B").append("F:" + font).append("\u001B");
					}
				}
			}
		}
		
		/// <summary>
		/// Splits the class attribute on spaces, collects flag bits, and writes alignments into
		/// alignments[0] (horizontal) and alignments[1] (vertical) when an array is given. Words
		/// are scanned from last to first, so the earliest of two conflicting words wins. For
		/// example, "left right" ends with ALIGN_LEFT. Unknown words are ignored.
		/// </summary>
		private int getFlagsFromClass(String cl, int[] alignments)
		{
			int flags = 0;
			String[] classes = Util.split(cl, ' ');
			if (classes == null)
			{
				return flags;
			}
			int ix = classes.Length;
			while ((ix--) > 0)
			{
				if ("grad".Equals(classes[ix]))
				{
					flags |= CLASS_FLAG_GRADIENT;
				}
				else if ("shorten".Equals(classes[ix]))
				{
					flags |= CLASS_FLAG_SHORTEN;
				}
				else if ("imgoff".Equals(classes[ix]))
				{
					flags |= STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT;
				}
				else if ("ads".Equals(classes[ix]))
				{
					flags |= CLASS_FLAG_ADS;
				}
				else if (alignments != null && "top".Equals(classes[ix]))
				{
					alignments[1] = LineEditControl.ALIGN_TOP;
				}
				else if (alignments != null && "bottom".Equals(classes[ix]))
				{
					// 2, the far side: bottom as a vertical alignment
					alignments[1] = LineEditControl.ALIGN_RIGHT;
				}
				else if (alignments != null && "vcenter".Equals(classes[ix]))
				{
					alignments[1] = LineEditControl.ALIGN_MIDDLE;
				}
				else if (alignments != null && "left".Equals(classes[ix]))
				{
					alignments[0] = LineEditControl.ALIGN_LEFT;
				}
				else if (alignments != null && "right".Equals(classes[ix]))
				{
					alignments[0] = LineEditControl.ALIGN_RIGHT;
				}
				else if (alignments != null && "hcenter".Equals(classes[ix]))
				{
					alignments[0] = LineEditControl.ALIGN_MIDDLE;
				}
			}
			return flags;
		}
		
		/// <summary>
		/// Appends a label's text to sb for an output being flattened. The bound value is used when
		/// it is non-null and non-empty; otherwise the label's own rendered content is used.
		/// bgcolor is wrapped as BC:color ... BC:0 and the shorten class as S:1 ... S:0 around that
		/// text.
		/// </summary>
		private void renderSubLabel(StringBuffer sb, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, Vector imgs, int font)
		{
			if (n != null)
			{
				Object v = null;
				try
				{
					// A failed binding leaves v null, so the method falls back to the label's
					// child content.
					v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
				}
				catch (System.Exception)
				{
				}
				int flags = 0;
				try
				{
					String label = Expression.strValue(v);
					String cl = n.getChildValueByName("class", 2);
					String bg = n.getChildValueByName("bgcolor", 2);
					if (cl != null)
					{
						flags = getFlagsFromClass(cl, null);
					}
					if (bg != null)
					{
						sb.append("\u001B").append("BC:" + bg).append("\u001B");
					}
					if ((flags & CLASS_FLAG_SHORTEN) == CLASS_FLAG_SHORTEN)
					{
						sb.append("\u001B").append("S:1").append("\u001B");
					}
					if (v != null && label.Length != 0)
					{
						sb.append(label);
					}
					else
					{
						getRenderedContent(sb, n, ctx, imgs, font);
					}
					if ((flags & CLASS_FLAG_SHORTEN) == CLASS_FLAG_SHORTEN)
					{
						sb.append("\u001B").append("S:0").append("\u001B");
					}
					if (bg != null)
					{
						sb.append("\u001B").append("BC:0").append("\u001B");
					}
				}
				finally
				{
					m_WidgetEngine.removeBindingFromStck(ctx);
				}
			}
		}
		
		/// <summary>
		/// Builds one FTIControl for a label-like node. A non-empty bound value becomes its whole
		/// text; otherwise the node's child content becomes marked-up text with its images. header
		/// forces font 2 and the header background color. A hex bgcolor attribute replaces col, and
		/// a value that fails to parse leaves col unchanged. Class words add flags and alignments.
		/// With a null node the control is built with null text and no images.
		/// </summary>
		private FTIControl renderLabel(com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, int flags, int font, int col, bool header)
		{
			String label = null;
			Object [] images = null;
			int [] alignments = new int[2];
			if (n != null)
			{
				Object v = null;
				try
				{
					v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
				}
				catch (System.Exception)
				{
				}
				if (header) // this is a heading
				{
					font = 2;
					col = ResolutionSkinData.panel_all_header_background_color;
				}
				try
				{
					String label0 = Expression.strValue(v);
					String cl = n.getChildValueByName("class", 2);
					String bg = n.getChildValueByName("bgcolor", 2);
					if (bg != null)
					{
						try
						{
							// bgcolor is read as hexadecimal, so "ff0000" gives 16711680.
							col = Integer.parseInt(bg, 16);
						}
						catch (System.Exception)
						{
						}
					}
					if (cl != null)
					{
						flags |= getFlagsFromClass(cl, alignments);
					}
					if (v != null && label0.Length != 0)
					{
						label = label0;
					}
					else
					{
						Vector imgs = new Vector();
						StringBuffer sb = new StringBuffer();
						getRenderedContent(sb, n, ctx, imgs, font);
						label = sb.ToString();
						images = new Object[imgs.size()];
						imgs.CopyTo(images);
					}
				}
				finally
				{
					m_WidgetEngine.removeBindingFromStck(ctx);
				}
			}
			
			FTIControl fti = new FTIControl(label, images, font, col, flags);
			if (header)
			{
				fti.setMargins( - 1, - 1, ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
			}
			// Entries still 0 were set by no class word, and the control keeps its default
			// alignment.
			if (alignments[0] != 0)
			{
				fti.setHorizontalAlignment(alignments[0]);
			}
			if (alignments[1] != 0)
			{
				fti.setVerticalAlignment(alignments[1]);
			}
			return fti;
		}
		
		/// <summary>
		/// Appends an output's content to sb. For an image mediatype it appends the image marker
		/// and any label and stops there. Otherwise it appends the label, then the bound value, or
		/// else the value attribute resolved with no model. Every exception is swallowed, so a
		/// broken output contributes only what was appended before the failure.
		/// </summary>
		private void renderSubOutput(StringBuffer sb, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, Vector imgs, int font)
		{
			Object v = null;
			try
			{
				v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
			}
			catch (System.Exception)
			{
			}
			try
			{
				// The mediatype attribute holds a MIME type.
				String mType = n.getChildValueByName("mediatype", 2); // e.g, "image/png"
				bool imgHolderAdded = false;
				if (mType != null && mType.StartsWith("image/"))
				{
					imgs.addElement((object) getImage(n, ctx));
					sb.append("\u001B").append("I:").append(imgs.size() - 1).append("\u001B");
					imgHolderAdded = true;
				}
				com.yahoo.go.j2me.wbxml.SimpleXMLNode labelNode = n.getChildByName("label", 1);
				if (labelNode != null)
				{
					renderSubLabel(sb, labelNode, ctx, imgs, font);
				}
				if (imgHolderAdded)
				{
					return; // done..., image only
				}
				if (v != null)
				{
					sb.append(Expression.strValue(v));
				}
				else
				{
					String valueAttr = n.getChildValueByName("value", 2);
					if (valueAttr != null)
					{
						sb.append(Expression.strValue(m_WidgetEngine.resolveReference((String) null, valueAttr, ctx)));
					}
				}
			}
			catch (System.Exception)
			{
				// ignore
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}

		/// <summary>
		/// With a label child, a binding failure or a label failure fires the xforms-output-error
		/// event on the output's children through actionNE. The binding is popped only if it was
		/// pushed. Without a label, the flattened output becomes one FTIControl, added only when
		/// its text is non-empty and given an image array only when images were collected.
		/// </summary>
		private void renderOutput(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
			FTIControl fti = null;
			if (labelConfig != null)
			{
				bool bindingSuccess = false;
				try
				{
					m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
					bindingSuccess = true;
				}
				catch (System.Exception)
				{
					m_WidgetEngine.actionNE(n.getFirstChild(), "xforms-output-error", ctx, false, true);
				}
				try
				{
					fti = renderLabel(labelConfig, ctx, 0, 0, - 1, false);
				}
				catch (System.Exception)
				{
					m_WidgetEngine.actionNE(n.getFirstChild(), "xforms-output-error", ctx, false, true);
				}
				finally
				{
					if (bindingSuccess)
					{
						m_WidgetEngine.removeBindingFromStck(ctx);
					}
				}
			}
			else
			{
				StringBuffer sb = new StringBuffer();
				Vector imgs = new Vector();
				renderSubOutput(sb, n, ctx, imgs, 0);
				if (sb.ToString().Length!= 0)
				{
					Object[] imgsArr = null;
					if (imgs.size() != 0)
					{
						imgsArr = new Object[imgs.size()];
						imgs.CopyTo(imgsArr);
					}
					l.addChild(new FTIControl(sb.ToString(), imgsArr, 0, - 1, 0));
				}
				return ;
			}

			// For an image output with a label, the image is appended to the label control's
			// images, and a marker pointing at it is added to the end of the label's text.
			String mType = n.getChildValueByName("mediatype", 2);
			if (mType != null && mType.StartsWith("image/"))
			{
				if (fti == null)
				{
					IconControl ic = new IconControl(getImage(n, ctx), 0);
					if (ic != null)
					{
						l.addChild(ic);
					}
				}
				else
				{
					ImageHolder img = getImage(n, ctx);
					Object[] iHolderArr = fti.getImages();
					if (iHolderArr == null)
					{
						iHolderArr = new Object [] { img };
					}
					else
					{
						// Grows the array by one. For example, a label that already has 2 images
						// gets a 3-slot array, and the new marker is I:2.
						Object[] newArr = new Object[iHolderArr.Length + 1];
						javaNet.lang.System.arraycopy(iHolderArr, 0, newArr, 0, iHolderArr.Length);
						newArr[iHolderArr.Length] = img;
						iHolderArr = newArr;						
					}
					StringBuffer sb = new StringBuffer();
					sb.append(fti.getText());
					sb.append("\u001B").append("I:").append(iHolderArr.Length- 1).append("\u001B");
					fti.setImages(iHolderArr);
					fti.setText(sb.ToString());
				}
			}
		}
		
		/// <summary>
		/// Builds a text entry bound to a single node. Nothing is rendered unless the binding
		/// resolves to a SimpleXMLNode. The OK command carries the hint array, so commandAction can
		/// later locate the element and its context.
		/// </summary>
		private void renderInput(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, bool secret)
		{
			Object v = null;
			try
			{
				v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
			}
			catch (System.Exception)
			{
			}
			try
			{
				if (v is com.yahoo.go.j2me.wbxml.SimpleXMLNode)
				{
					com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
					String configCl = n.getChildValueByName("class", 2);
					int displayType = INPUT_FRAME_PLAIN;
					if (configCl != null)
					{
                        String[] configVals = Util.split(configCl, ' ');
						if (configVals != null)
						{
							int ix = configVals.Length;
							// Class words are scanned from last to first, so the earliest frame
							// word wins, and history is skipped. Without any frame word the frame
							// is plain.
							while ((ix--) > 0)
							{
								if (!"history".Equals(configVals[ix]))
								{
									if ("doubleFrame".Equals(configVals[ix]))
									{
										displayType = INPUT_FRAME_DOUBLE;
									}
									else if ("popupFrame".Equals(configVals[ix]))
									{
										displayType = INPUT_FRAME_POPUP;
									}
									else if ("plainFrame".Equals(configVals[ix]))
									{
										displayType = INPUT_FRAME_PLAIN;
									}
								}
							}
						}
					}
					String val = Expression.strValue(v);
					FTIControl o = null;
					if (labelConfig != null)
					{
						o = renderLabel(labelConfig, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false);
					}
					CommandEx commandOk = new CommandEx(Str.t[21], 5, 0, - 1);
					Command[] commandOkArr = new Command[]{commandOk};
					com.yahoo.go.skinui.Component input;
					// A plain frame also shows the label as its own control above the entry; the
					// label is still passed to the DropDownControl2 as well.
					if (displayType == INPUT_FRAME_PLAIN)
					{
						l.addChild(o);
					}
					DropDownControl2 dd =  new DropDownControl2(val, 1, displayType, o,
						(secret ? LineEditControl.INPUT_SECRET | 16 : LineEditControl.INPUT_STANDARD | 16));
					input = dd;
					dd.setCommandHandling(commandOkArr, this);
					
					// Passing input also stores the hint array on the control, which
					// readDataFromComponents uses to write the typed text back to the bound node.
					commandOk.m_UserData = createControlHint(input, l, n, ctx, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) v, null);
					
					l.addChild(input);
				}
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}
		
		/// <summary>
		/// A trigger or submit. With class cmd or backcmd it becomes a softkey CommandEx appended
		/// to the layout's commands; otherwise it is a vertically centred label control with an
		/// action id, followed by a spacer. In both forms the hint array lets componentAction or
		/// commandAction start DOMActivate on it.
		/// </summary>
		private void renderTrigger(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, bool submit)
		{
			Object v = null;
			try
			{
				v = m_WidgetEngine.getBindingPutOnStack(n, ctx, true);
			}
			catch (System.Exception)
			{
			}
			try
			{
				com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
				FTIControl fti = renderLabel(labelConfig, ctx, 1, 0, - 1, false);
				
				String btnCl = n.getChildValueByName("class", 2);
				bool backBtn = false;
				
				// backBtn is assigned only when the class is not cmd, because || stops at the
				// first true test. It stays false for cmd.
				if ("cmd".Equals(btnCl) || (backBtn = "backcmd".Equals(btnCl)))
				{
					CommandEx cmd = new CommandEx(fti.getText(), backBtn ? 0 : 4, 0, - 1);
					cmd.m_UserData = createControlHint(null, l, n, ctx, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) v, null);
					
					Command[] arr;
					Command[] cmds = l.getCommands();
					if (cmds != null)
					{
						arr = PanelController.addCmdToArr(l.getCommands(), cmd);
					}
					else
					{
						arr = new Command[] { cmd };
					}
					l.setCommands(arr);
					return;
				}
				
				fti.setVerticalAlignment(LineEditControl.ALIGN_MIDDLE);
				fti.setActionId(submit?AID_SUBMIT:AID_TRIGGER);
				createControlHint(fti, l, n, ctx, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) v, null);
				l.addChild(fti);
				l.addChild(new SpacerControl(1));
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}
		
		/// <summary>
		/// Builds one choice for a select1 or itemset. Its value string comes from the value child,
		/// resolved through its model; when that yields null or throws, the value child's own text
		/// is used. Without a value child, the bound value is used, and without that, the current
		/// repeat item. The value is stored in hint slot 2, where renderSelect1 matches it and
		/// readDataFromComponents writes it back.
		/// </summary>
		private FTIControl renderItem(com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
			com.yahoo.go.j2me.wbxml.SimpleXMLNode valueConf = n.getChildByName("value", 1);
			Object v = null;
			try
			{
				v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
			}
			catch (System.Exception)
			{
			}
			
			String valStr = null;
			if (valueConf != null)
			{
				String model = valueConf.getChildValueByName("model", 2);
				try
				{
					Object val = m_WidgetEngine.getSingleNodeBinding(model, valueConf, ctx, false);
					if (val != null)
					{
						valStr = Expression.strValue(val);
					}
					else
					{
						valStr = Expression.strValue(valueConf);
					}
				}
				catch (System.Exception)
				{
					valStr = Expression.strValue(valueConf);
				}
			}
			else if (v != null)
			{
				valStr = Expression.strValue(v);
			}
			else
			{
				valStr = Expression.strValue(((Vector) ctx[3]).lastElement());
			}
			
			FTIControl fti = null;
			try
			{
				if (labelConfig != null)
				{
					fti = renderLabel(labelConfig, ctx, 1, 0, - 1, false);
				}
				else
				{
					// With no label, the value itself is the shown text.
					fti = new FTIControl(valStr, null, 0, - 1, 1);
				}
				// Passing null as the layout is allowed because createControlHint does not use it.
				createControlHint(fti, null, n, ctx, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) v, valStr);
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
			return fti;
		}

		/// <summary>
		/// Expands an itemset's repeat into choices appended to vec. A failure stops the expansion
		/// quietly, keeping the choices that were already added.
		/// </summary>
		private void renderItemSet(Vector vec, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			try
			{
				doRepeat(vec, n, ctx, true);
			}
			catch (System.Exception)
			{
				// ignore
			}
		}
		
		/// <summary>
		/// Builds a single-choice dropdown from item, hr and itemset children. The bound value's
		/// string selects the item whose hint slot 2 matches it. With no match the frame label is
		/// shown as the header and the selected index stays -1.
		/// </summary>
		private void renderSelect1(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			Object v = null;
			try
			{
				v = m_WidgetEngine.getBindingPutOnStack(n, ctx, true);
			}
			catch (System.Exception)
			{
			}
			try
			{
				com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
				FTIControl frameLabel = renderLabel(labelConfig, ctx, 1, DropDownControl2.headerFont, - 1, false);
				com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild();
				// create items for dd
				Component[] item = null;
				// get current selection
				String currSelV = Expression.strValue(v);
				FTIControl ftiSelected = null;
				FTIControl ftiFirstOne = null;
				
				if (firstChild != null)
				{
					Vector subItemsVec = new Vector(5, 5);
					for (com.yahoo.go.j2me.wbxml.SimpleXMLNode node = firstChild; node != null; node = node.m_next)
					{
						if ("item".Equals(node.m_name))
						{
							FTIControl fti = renderItem(node, ctx);
							subItemsVec.addElement((object) fti);
							if (currSelV != null && currSelV.Equals(((Object[]) fti.getAttribute())[2]))
							{
								ftiSelected = fti;
							}
							if (ftiFirstOne == null)
							{
								ftiFirstOne = fti;
							}
						}
						else if ("hr".Equals(node.m_name))
						{
							subItemsVec.addElement((object) new SpacerControl());
						}
						else if ("itemset".Equals(node.m_name))
						{
							renderItemSet(subItemsVec, node, ctx);
						}
					}
					item = new Component [subItemsVec.size()];
					subItemsVec.CopyTo(item);
				}
				
				if (ftiSelected == null)
				{
					if (currSelV != null)
					{
						ftiSelected = new FTIControl(currSelV, null, DropDownControl2.headerFont, - 1, 1);
					}
					else
					{
						ftiSelected = ftiFirstOne;
					}
				}
				// The item whose value is the bound one, an itemset's items too, is the selection:
				// the header shows it (as a pick does) and the form sends its value.
				int selectedIx = - 1;
				// The loop does not break, so the last match wins. Items with values a, b, a and a
				// bound value a select index 2. Spacers are not FTIControls and are skipped.
				for (int ix = 0; item != null && currSelV != null && ix < item.Length; ix++)
				{
					if (item[ix] is FTIControl && currSelV.Equals(((Object[]) item[ix].getAttribute())[2]))
					{
						selectedIx = ix;
					}
				}
				DropDownControl2 select1 = new DropDownControl2(selectedIx >= 0 ? (FTIControl) item[selectedIx] : frameLabel, item);
				select1.setCurrentSelectedIndex(selectedIx);
				// The frame label is kept even when a matched item is shown as the header.
				select1.m_frameFTI = frameLabel;
				createControlHint(select1, l, n, ctx, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) v, null);
				select1.setCommandListener(this);
				l.addChild(select1);
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}
		
		private void doRepeat(Object container, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, bool itemSet)
		{
			_doRepeat(container, n, ctx, itemSet, null);
			
		}
		/// <summary>
		/// Renders a repeat once per node in its nodeset. The nodeset comes from a bind id looked
		/// up in the widget state, or else from the nodeset attribute resolved in the model. A
		/// single node is wrapped into a one-element vector, and a result that is not a Vector
		/// renders nothing. Each pass pushes the current node and its index onto the context. Items
		/// inside an itemset become choices or gallery items; items inside a repeat render the
		/// repeat's children into the layout.
		/// </summary>
		private void _doRepeat(Object container, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx, bool itemSet, Vector imgs)
		{
			String bindingId = n.getChildValueByName("bind", 2);
			String rId = n.getChildValueByName("id", 2);
			com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild(); // children to be iterated over
			// A repeat without children returns before anything is pushed, so no pops are needed.
			if (firstChild == null)
			{
				return ;
			}
			if (rId == null)
			{
				rId = "";
			}
			String ns = null;
			Object v = null;
			if (bindingId != null)
			{
				v = m_WS.getBindResults(bindingId);
			}
			else
			{
				String nodeset = n.getChildValueByName("nodeset", 2);
				ns = n.getChildValueByName("model", 2);
				v = m_WidgetEngine.resolveReference(ns, nodeset, ctx);
			}
			if (v is com.yahoo.go.j2me.wbxml.SimpleXMLNode)
			{
				v = Expression.toVec((com.yahoo.go.j2me.wbxml.SimpleXMLNode) v);
			}
			if (!(v is Vector))
			{
				return ;
			}

			Vector contLst = (Vector) ctx[2];
			// A repeat without its own model inherits the enclosing model name, so the stack depth
			// always grows by exactly one here.
			contLst.addElement((ns != null && ns.Length != 0) ? (Object) ns : contLst.lastElement());

			Vector posVec = (Vector) ctx[3];
			Vector conditionVec = (Vector) ctx[0];
			Vector idxVec = (Vector) ctx[1];
			// The repeat id is pushed before the loop and popped, with the model name, in the outer
			// finally, so both stacks stay balanced even when rendering an item throws.
			conditionVec.addElement(rId);
			try
			{
				Vector subItems = null;
				if (itemSet)
				{
					subItems = (Vector) container;
				}
				Vector vec = (Vector) v;
				int vOldSize = idxVec.size();
				int vVecOldSize = posVec.size();
				// A nodeset that is an empty Vector still pushes and pops the id and model, but
				// renders nothing.
				for (int ix = 0, vSz = vec.size(); ix < vSz; ix++) // number of children
				{
					
					// add loop variable to the variables in context
					posVec.addElement(vec.elementAt(ix));
					// reset position counter
					idxVec.addElement(new Integer(ix));
					
					// process the element
					try
					{
						if (itemSet)
						{
							if (imgs != null)
							{
								renderGalleryItem(imgs, subItems, n, ctx);
							}
							else
							{
								subItems.addElement((object) renderItem(n, ctx));
							}
						}
						else
						{
							renderElements((com.yahoo.go.skinui.Layout) container, firstChild, ctx);
						}
					}
					finally
					{
						// clear loop variable from the variables in context
						posVec.removeElementAt(vVecOldSize);
						idxVec.removeElementAt(vOldSize);
					}
				}
			}
			finally
			{
				// remove the id and the model name from the context
				conditionVec.removeElementAt(conditionVec.size() - 1);
				contLst.removeElementAt(contLst.size() - 1);
			}
		}
		
		/// <summary>
		/// Renders only one case. The first case is the default. Cases are checked in order, and
		/// the first whose id the widget state reports as toggled yields the case that is rendered.
		/// That case comes from the widget state, not necessarily the child being checked.
		/// </summary>
		private void renderSwitch(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			// get the list of cases
			com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild();
			if (firstChild == null)
			{
				return ;
			}
			com.yahoo.go.j2me.wbxml.SimpleXMLNode defCase = null;
			com.yahoo.go.j2me.wbxml.SimpleXMLNode toBeRendCase = null;
			for (com.yahoo.go.j2me.wbxml.SimpleXMLNode c = firstChild; c != null; c = c.m_next)
			{
				if (c.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE && "case".Equals(c.m_name))
				{
					if (defCase == null)
					{
						defCase = c;
					}
					String rId = c.getChildValueByName("id", 2);
					toBeRendCase = m_WS.getToggledCaseForCaseId(rId); // get the case to be rendered/switched on
					if (toBeRendCase != null)
					{
						break;
					}
				}
			}
			if (toBeRendCase == null && defCase != null)
			{
				toBeRendCase = defCase;
			}
			try
			{
				// The binding is pushed with the same true flag that triggers and select1 use. A
				// failed push is ignored, but the pop in finally still runs.
				m_WidgetEngine.getBindingPutOnStack(n, ctx, true);
			}
			catch (System.Exception)
			{
			}
			try
			{
				com.yahoo.go.j2me.wbxml.SimpleXMLNode nn = null;
				if (toBeRendCase != null)
				{
					if ((nn = toBeRendCase.getFirstChild()) != null)
					{
						renderElements(l, nn, ctx);
					}
				}
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}
		
		/// <summary>
		/// Adds one gallery entry: an image forced to the LISQ size and its label control. Both go
		/// in only when the image holder is non-null, so imgs and labels keep matching indexes.
		/// </summary>
		private void renderGalleryItem(Vector imgs, Vector labels, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
			com.yahoo.go.j2me.wbxml.SimpleXMLNode imgNode = n.getChildByName("img", 1);
			try
			{
				m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
			}
			catch (System.Exception)
			{
			}
			FTIControl fti = null;
			try
			{
				ImageHolder ih = _getImage(imgNode, ctx, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
				if (ih != null)
				{
					if (labelConfig != null)
					{
						fti = renderLabel(labelConfig, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false);
					}
					else
					{
						// A gallery item without a label gets an empty caption, so it still has a
						// label entry.
						fti = new FTIControl("", null, 0, - 1, STATEFLAG_HIDE_ONESEARCH);
					}
					createControlHint(fti, null, n, ctx, null, null);
					imgs.addElement((object) ih);
					labels.addElement((object) fti);
				}
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
		}

		/// <summary>
		/// Expands a gallery-itemset through _doRepeat with imgs set, so each pass calls
		/// renderGalleryItem. Failures are swallowed and keep the entries already added.
		/// </summary>
		private void renderGalleryItemSet(Vector imgs, Vector labels, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			try
			{
				_doRepeat(labels, n, ctx, true, imgs);
			}
			catch (System.Exception)
			{
				// ignore
			}
		}
		
		/// <summary>
		/// Builds one ImageWidget from gallery-item, gallery-itemset, previous and next children.
		/// It uses parallel arrays of images, caption texts, action ids and per-item hint arrays.
		/// The hint arrays let processImageWidget start an action on the picked thumbnail. previous
		/// and next supply the text of the navigation controls.
		/// </summary>
		private void renderGallery(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			try
			{
				m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
			}
			catch (System.Exception)
			{
			}
			try
			{
				com.yahoo.go.j2me.wbxml.SimpleXMLNode labelConfig = n.getChildByName("label", 1);
				renderLabel(labelConfig, ctx, 1, DropDownControl2.headerFont, - 1, false);
				
				com.yahoo.go.j2me.wbxml.SimpleXMLNode firstChild = n.getFirstChild();
				String[] labels = null;
				Object[] labelsObj = null;
				int[] actIds = null;
				ImageHolder[] imgs = null;
				String prev = null;
				String next = null;
				if (firstChild != null)
				{
					Vector subItemsVec = new Vector(5, 5);
					Vector imgVec = new Vector(5, 5);
					for (com.yahoo.go.j2me.wbxml.SimpleXMLNode node = firstChild; node != null; node = node.m_next)
					{
						if ("gallery-item".Equals(node.m_name))
						{
							renderGalleryItem(imgVec, subItemsVec, node, ctx);
						}
						else if ("gallery-itemset".Equals(node.m_name))
						{
							renderGalleryItemSet(imgVec, subItemsVec, node, ctx);
						}
						else if ("previous".Equals(node.m_name))
						{
							FTIControl prevTi = renderLabel(node, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false);
							if (prevTi != null)
							{
								prev = prevTi.getText();
							}
						}
						else if ("next".Equals(node.m_name))
						{
							FTIControl nextTi = renderLabel(node, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false);
							if (nextTi != null)
							{
								next = nextTi.getText();
							}
						}
					}
					// All the arrays are built from the same vector, so index i refers to the same
					// item in each of them.
					labels = new String[subItemsVec.size()];
					labelsObj = new Object[subItemsVec.size()];
					actIds = new int[subItemsVec.size()];
					for (int ix = 0, vSz = subItemsVec.size(); ix < vSz; ix++) // number of children
					{
						FTIControl fti = (FTIControl) subItemsVec.elementAt(ix);
						labelsObj[ix] = fti.getAttribute();
						labels[ix] = fti.getText();
						actIds[ix] = ACTION_ID_GALLERY_CONTROL;
					}
					imgs = new ImageHolder[imgVec.size()];
					imgVec.CopyTo(imgs);
				}
				
				// With no children the arrays stay null and prev and next stay null.
				ImageWidget wi = new ImageWidget(RallaLin.s_thumbsInRow, 1, imgs, labels, actIds, labelsObj,
					next, AID_GALLERY_CONTROL_ALL, null, prev,
					AID_GALLERY_CONTROL_PREV, AID_GALLERY_CONTROL_INFO, null, - 1, - 1, 2048);
				wi.setCommandListener(this);
				l.addChild(wi);
				createControlHint(wi, l, n, ctx, null, null);
			}
			finally
			{
				m_WidgetEngine.removeBindingFromStck(ctx);
			}
			
		}
		
		/// <summary>
		/// Picks the render helper by element name. body and message just render their children,
		/// and unknown names produce nothing.
		/// </summary>
		private void renderElement(com.yahoo.go.skinui.Layout l, com.yahoo.go.j2me.wbxml.SimpleXMLNode n, Object[] ctx)
		{
			if (n.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE)
			{
				if ("body".Equals(n.m_name) || "message".Equals(n.m_name))
				{
					renderElements(l, n.getFirstChild(), ctx);
				}
				else if ("select".Equals(n.m_name))
				{
					// ignore this one - multiple select is not supported anyway
				}
				else if ("input".Equals(n.m_name))
				{
					renderInput(l, n, ctx, false);
				}
				else if ("select1".Equals(n.m_name))
				{
					renderSelect1(l, n, ctx);
				}
				else if ("repeat".Equals(n.m_name))
				{
					doRepeat(l, n, ctx, false);
				}
				else if ("img".Equals(n.m_name))
				{
					IconControl ic = new IconControl(getImage(n, ctx), 0);
					if (ic != null)
					{
						l.addChild(ic);
					}
				}
				else if ("label".Equals(n.m_name))
				{
					l.addChild(renderLabel(n, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false));
				}
				else if ("trigger".Equals(n.m_name))
				{
					renderTrigger(l, n, ctx, false);
				}
				else if ("submit".Equals(n.m_name))
				{
					renderTrigger(l, n, ctx, true);
				}
				else if ("secret".Equals(n.m_name))
				{
					renderInput(l, n, ctx, true);
				}
				else if ("group".Equals(n.m_name) || "div".Equals(n.m_name))
				{
					// This binding call is not guarded, so a binding error on a group reaches
					// render's catch. A group whose binding is null renders none of its children.
					Object v = m_WidgetEngine.getBindingPutOnStack(n, ctx, false);
					try
					{
						if (v != null)
						{
							renderElements(l, n.getFirstChild(), ctx);
						}
					}
					finally
					{
						m_WidgetEngine.removeBindingFromStck(ctx);
					}
				}
				else if ("text".Equals(n.m_name))
				{
					l.addChild(renderLabel(n, ctx, STATEFLAG_HIDE_ONESEARCH, 0, - 1, false));
				}
				else if ("switch".Equals(n.m_name))
				{
					renderSwitch(l, n, ctx);
				}
				else if ("hr".Equals(n.m_name))
				{
					l.addChild(new SpacerControl());
				}
				else if ("output".Equals(n.m_name))
				{
					renderOutput(l, n, ctx);
				}
				else if ("gallery".Equals(n.m_name))
				{
					renderGallery(l, n, ctx);
				}
			}
		}
		
		/// <summary>
		/// Returns slot id of the component's hint array, or null for a null component or one
		/// without an Object[] attribute.
		/// </summary>
		private Object getHintFromComponent(Component c, int id)
		{
			if (c == null)
			{
				return null;
			}
			Object attr = c.getAttribute();
			if (attr != null && attr is Object[])
			{
				Object[] attrArr = (Object[]) attr;
				return attrArr[id];
			}
			return null;
		}
		
		/// <summary>
		/// Copies every bound control's current value into the widget state before an action runs.
		/// A button dropdown (select1) writes its chosen item's value from hint slot 2, or null
		/// with no selection. A text dropdown or line edit writes its text. Only direct children of
		/// the layout are read, and only those that have a bound node.
		/// </summary>
		private void readDataFromComponents(com.yahoo.go.skinui.Layout layout)
		{
			int ss = layout.size();
			for (int ix = 0; ix < ss; ix++)
			{
				Component c = layout.elementAt(ix);
				if (c is DropDownControl2)
				{
					Object node = getHintFromComponent(c, 0);		
					if (node != null)
					{
						if (((DropDownControl2) c).isButtonControl())
						{
							Component selectedItem = ((DropDownControl2) c).getCurrentSelectedItem();
							Object val = (selectedItem != null)?getHintFromComponent(selectedItem, 2):null;
							m_WS.setValueToSingleNode(node, val);
						}
						else
						{
							String str = ((DropDownControl2) c).getText();
							m_WS.setValueToSingleNode(node, str);
						}
					}
				}
				else if (c is LineEditControl)
				{
					Object node = getHintFromComponent(c, 0);
					if (node != null)
					{
						String str = ((LineEditControl) c).getText();
						m_WS.setValueToSingleNode(node, str);
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the form values, then fires DOMActivate on the gallery item's element (hint slot
		/// 4) with the context that was captured when it was rendered (slot 1).
		/// </summary>
		private void processImageWidget(com.yahoo.go.skinui.Layout l, ImageWidget item)
		{
			Object[] subItemAtr = (Object[]) item.getAttribute(item.getSelectedSubItemIndex());
			readDataFromComponents(l);
			Object o = subItemAtr[4];
			Object[] curStc = (Object[]) subItemAtr[1];
			if (o is com.yahoo.go.j2me.wbxml.SimpleXMLNode)
			{
				startAction((com.yahoo.go.j2me.wbxml.SimpleXMLNode) o, "DOMActivate", curStc);
			}
		}

		/// <summary>
		/// Handles activation of a control. The settings screen gets the first chance. In gallery
		/// mode the item's attribute is a package node, set in createScreenWiList, that is sent for
		/// install. A popup on top that belongs to this layout is popped by its stored id. Text
		/// dropdowns do nothing on activation. Any other control has its form values saved before
		/// DOMActivate fires on its element.
		/// </summary>
		public override bool componentAction(com.yahoo.go.skinui.Layout layout, Component item)
		{
			if (m_currentState == STATE_ID_SETTINGS)
			{
				if (CarouselPanel.gsComponentAction(layout, item, m_WidgetID))
				{
					// item handled by the settings screen
					return true; // event processed
				}
			}

			if (m_galleryMode)
			{
				Object vals = item.getAttribute();
				Ticket installNetTicket = Ticket.getUserTicket(TICKET_GALLERY_INSTALL);
				m_WidgetEngine.installPackage(installNetTicket, (com.yahoo.go.j2me.wbxml.SimpleXMLNode) vals);
				// The dialog is cancelled when TICKET_GALLERY_INSTALL returns.
				progress = DialogBox.Show((ILayoutListener) null, "Installing Widget...", 1);
				return true;
			}
			if (RallaLin.s_rallalin.peekComponent() != null)
			{
				Integer id = (Integer) m_messages.remove(layout);
				if (id != null) RallaLin.s_rallalin.popComponent(id.intValue());
			}

			if (item is DropDownControl2)
			{
				if (!((DropDownControl2) item).isButtonControl())
				{
					return true;
				}
			}
			else if (item is ImageWidget)
			{
				processImageWidget(layout, (ImageWidget) item);
				return true;
			}
			readDataFromComponents(layout);
			Object o = (Object)getHintFromComponent(item, HINT_ELEMENT);
			Object[] curStc = (Object []) getHintFromComponent(item, HINT_CONTEXT);
			if (o is com.yahoo.go.j2me.wbxml.SimpleXMLNode)
			{
				startAction((com.yahoo.go.j2me.wbxml.SimpleXMLNode) o, "DOMActivate", curStc);
			}
       		return true; // event processed
		}

		/// <summary>
		/// Drops the cached page and pending tickets, then asks the engine to shut down. The
		/// returning WIDGET_SHUT_DOWN_TICKET frees all states. m_firstLoad is set again so that a
		/// later getStateContent starts a new load.
		/// </summary>
		private void shutDownWidget()
		{
			m_renderingTicket = null;
			m_currentLayout = null;
			m_loadingTicket = null;
			Ticket shutDownTicket = Ticket.getUserTicket(WIDGET_SHUT_DOWN_TICKET);
			m_WidgetEngine.shutDownWidget(shutDownTicket);
			m_firstLoad = true;
			m_WS = null;
		}
		
		/// <summary>
		/// Handles softkeys. In settings, back returns to the widget state. In gallery mode,
		/// command 72 goes back to the carousel and any other command frees all states. A CommandEx
		/// carrying a hint array saves the form values and fires DOMActivate, skipping the base
		/// handler. Back pops the topmost popup, using its stored id when there is one, or shuts
		/// the widget down when no popup is shown.
		/// </summary>
		public override void commandAction(Command cmd, Displayable disp)
		{
			if (m_currentState == STATE_ID_SETTINGS && PanelController.isCmd(cmd, CID_BACK))
			{
				// go back to widget states
				PanelController.smPopState();
				return ;
			}

			if (m_galleryMode)
			{
				if (PanelController.isCmd(cmd, 72))
				{
					RallaLin.backToCarousel();
				}
				else
				{
					PanelController.smFreeAllStates();
				}
				return ;
			}
			if (cmd is CommandEx)
			{
				CommandEx cmEx = (CommandEx) cmd;
				if (cmEx.m_UserData != null && cmEx.m_UserData is Object[])
				{
					readDataFromComponents(m_currentLayout);
					Object[] stackHints = (Object[]) cmEx.m_UserData;
					Object actionNode = stackHints[HINT_ELEMENT];
					if (actionNode is com.yahoo.go.j2me.wbxml.SimpleXMLNode)
					{
						startAction((com.yahoo.go.j2me.wbxml.SimpleXMLNode) actionNode, "DOMActivate", (Object[]) stackHints[HINT_CONTEXT]);
					}
					return ;
				}
			}
			else if (PanelController.isCmd(cmd, CID_BACK))
			{
				Component comp = RallaLin.s_rallalin.peekComponent();
				if (comp != null)
				{
					Integer id = (Integer) m_messages.remove(comp);
					if (id != null) RallaLin.s_rallalin.popComponent(id.intValue());
					else RallaLin.s_rallalin.popComponent();
				}
				else
				{
					shutDownWidget();
				}
			}
			base.commandAction(cmd,disp); 
		}
		
		/// <summary>
		/// The action runs between AbstractManager.startPage and endPage for this engine. Its
		/// completion returns as TICKET_ACTION, and ticketReturned then requests a new render.
		/// </summary>
		private void startAction(com.yahoo.go.j2me.wbxml.SimpleXMLNode parent, String event_Renamed, Object[] staticCtx)
		{
			Ticket actTicket = Ticket.getUserTicket(TICKET_ACTION);
			com.yahoo.go.app.protocol.AbstractManager.startPage(m_WidgetEngine);
			m_WidgetEngine.performAction(actTicket, parent, event_Renamed, staticCtx);
			com.yahoo.go.app.protocol.AbstractManager.endPage();
		}
		
		public override void back2WidgetPanel()
		{
		}
		
		public override void freePanelResources()
		{
		}
		
		public override String getCarouselImageName()
		{
			// Only a non-gallery renderer has metadata, so the gallery always uses its fixed
			// carousel icon.
			if (m_WidgetMeta != null)
			{
				String icon = m_WidgetMeta.getChildValueByName("icon", 1);
				return WidgetEngine.getWidgetImageURL(icon, m_WidgetEngine.getWUID());
			}
			else
			{
				return "yicon://carousel/gallery";
			}
		}
		
		public virtual String getHelpId()
		{
			return null;
		}
		
		public override String getDataTrackingProperty()
		{
			return m_WidgetEngine.getWUID();
		}

		public override String getDataTrackingWidgetId()
		{
			return m_WidgetEngine.getWUID();
		}
		
		public override String getOneSearchContext()
		{
			return null;
		}
		
		public override short getPlacementID()
		{
			return 0;
		}
		/// <summary>
		/// At most one render is outstanding. Further requests are dropped until TICKET_RENDER_PAGE
		/// clears the ticket.
		/// </summary>
		private void startRendering()
		{
			if (m_renderingTicket == null)
			{
				m_renderingTicket = Ticket.getUserTicket(TICKET_RENDER_PAGE);
				m_WidgetEngine.renderPage(m_renderingTicket, this);
			}
		}
		
		private com.yahoo.go.skinui.Layout createEmptyWiLayout()
		{
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
            l.addBoldText("No widgets are available...");
            l.setCommandListener(this);
			l.setLayoutListener(this);
			l.setCommands(PanelController.id2cmd(new int[] { CID_BACK }));
			return l;
		}
		
		/// <summary>
		/// Lists the installable packages found two levels down: children of n, then their list
		/// elements, then each package entry inside those lists. Each entry shows its icon as image
		/// 0 followed by its name, and keeps its package node as its attribute, which
		/// componentAction installs. A package that throws while being built is skipped. If no
		/// entry was added, the empty-list layout is returned instead.
		/// </summary>
		private com.yahoo.go.skinui.Layout createScreenWiList(com.yahoo.go.j2me.wbxml.SimpleXMLNode n)
		{
			if (n == null)
			{
				return createEmptyWiLayout();
			}
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			com.yahoo.go.j2me.wbxml.SimpleXMLNode child = n.getFirstChild();
			bool nonEmpty = false;
			while (child != null)
			{
				if (child.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE)
				{
					com.yahoo.go.j2me.wbxml.SimpleXMLNode packages = child.getFirstChild();
					while (packages != null)
					{
						if (packages.m_type == com.yahoo.go.j2me.wbxml.SimpleXMLNode.NODE && "list".Equals(packages.m_name))
						{
							com.yahoo.go.j2me.wbxml.SimpleXMLNode package = packages.getFirstChild();
							while (package != null)
							{
								try
								{
									String name = package.getChildValueByName("name", 1);
									String icon = package.getChildValueByName("icon", 1);
									String id = package.getChildValueByName("id", 1);
									ImageHolder img = IconManager.getImageHolder(WidgetEngine.getWidgetImageURL(icon, id), ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
									String s = "\u001BI:0\u001B" + name;
									FTIControl fti = new FTIControl(s, new Object[] { img }, 0, - 1, 1025);
									fti.setAttribute(package);
									l.addChild(fti);
									l.addChild(new SpacerControl(1));
									nonEmpty = true;
								}
								catch (System.Exception)
								{
								}

								package = package.m_next;
							}
						}
						packages = packages.m_next;
					}
				}
				child = child.m_next;
			}
			
			if (!nonEmpty)
			{
				return createEmptyWiLayout();
			}
			l.setCommandListener(this);
			l.setLayoutListener(this);
			l.setCommands(PanelController.id2cmd(new int[] { CID_BACK }));
			return l;
		}

		/// <summary>
		/// Returns the cached list layout when there is one. Otherwise it asks the engine for the
		/// widget list once per pending ticket. On the first load the stored list is removed first,
		/// so a fresh one is fetched. A list returned at once is turned into the screen. A null
		/// result shows a loading page until TICKET_GALLERY_LOAD_LIST clears the ticket and
		/// updateContent calls this method again.
		/// </summary>
		public virtual Component getStateContentGallery(Object[] currentUsi, Object data)
		{
			if (m_currentLayout != null)
			{
				return m_currentLayout;
			}
			if (m_loadingWListTicket == null)
			{
				m_loadingWListTicket = Ticket.getUserTicket(TICKET_GALLERY_LOAD_LIST);
				if (m_firstLoad)
				{
					m_currentLayout = null;
					m_WidgetEngine.removeWidgetList();
					m_firstLoad = false;
				}
				com.yahoo.go.j2me.wbxml.SimpleXMLNode n = m_WidgetEngine.getWidgetList(m_loadingWListTicket, null, null);
				if (n == null)
				{
					com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
					l.addHeadingText("Loading widget page....");
					l.setCommandListener(this);
					addBackToCarousel(l);
					return l;
				}
				// widget list has been obtained => continue
				m_loadingWListTicket = null;
				m_currentLayout = createScreenWiList(n);
				return m_currentLayout;
			}
			else
			{
				com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
				l.addHeadingText("Loading widget page....");
				l.setCommandListener(this);
				addBackToCarousel(l);
				return l;
			}
		}

		/// <summary>
		/// Normal mode goes through a chain: the first call starts a page load and shows a loading
		/// page. The TICKET_LOAD_PAGE return requests a render. The TICKET_RENDER_PAGE return
		/// stores the rendered layout, and the next call returns it. Later calls made before that
		/// point only show the loading page.
		/// </summary>
		public override Component getStateContent(Object[] currentUsi, Object data)
		{
			if (m_currentState == STATE_ID_SETTINGS)
			{
				return createLayoutSettings();
			}
			if (m_galleryMode)
			{
				return getStateContentGallery(currentUsi, data);
			}
			if (m_currentLayout != null)
			{
				return m_currentLayout;
			}
			if (m_loadingTicket == null && m_firstLoad)
			{
				m_loadingTicket = Ticket.getUserTicket(TICKET_LOAD_PAGE);
				com.yahoo.go.app.protocol.AbstractManager.startPage(m_WidgetEngine);
				m_WidgetEngine.loadNewPage(m_loadingTicket, m_WidgetEngine.getCurrentPage());
				com.yahoo.go.app.protocol.AbstractManager.endPage();
				m_firstLoad = false;
			}
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			l.addHeadingText("Loading widget page....");
			l.setCommandListener(this);
			addBackToCarousel(l);
			return l;
		}
		
		/// <summary>
		/// Metadata is checked first, so an installed widget keeps its own name as its title on the
		/// settings screen as well. Only the gallery shows the settings title.
		/// </summary>
		public override String getTitle()
		{
			if (m_WidgetMeta != null)
			{
				String nameTag = m_WidgetMeta.getChildValueByName("name", 1);
				return nameTag;
			}
			else if (m_currentState == STATE_ID_SETTINGS)
			{
				return Str.t[1220];
			}
			return "Widget Gallery";
		}
		
		public override bool isManagerInstanceUsed(com.yahoo.go.app.protocol.AbstractManager manager)
		{
			return false;
		}
		
		public virtual bool isPanelMode()
		{
			return m_currentState == 0;
		}
		
		/// <summary>
		/// On entering the widget state, the gallery resets so that its list is fetched again. A
		/// normal widget is shut down and reloaded unless the user is coming back from its settings
		/// screen, in which case the running page is kept.
		/// </summary>
		public override void enteringState(Object[] currentUsi, Object data, Object[] previousUsi, int returnValue, Object returnData, int stateAction, int flags, bool visible)
		{
			if (STATE_ID_WIDGET == PanelController.smGetUSIStateId(currentUsi))
			{
				if (m_galleryMode)
				{
					m_firstLoad = true;
					m_currentLayout = null;
				}
				else
				{
					if (PanelController.smGetUSIStateId(previousUsi) != STATE_ID_SETTINGS)
					{
						shutDownWidget();
					}
				}	
			}
		}
		
		/// <summary>
		/// Shows a layout as a popup above the current screen with this renderer as its listener
		/// and a back command. The id from pushComponent is remembered in m_messages so that back
		/// or an activation can pop that popup.
		/// </summary>
		private void showPopup(com.yahoo.go.skinui.Layout l)
		{
			l.setLayoutListener(this);
			l.setCommandListener(this);
			l.setKeyListener(this);
			addBackToCarousel(l);
			int id = RallaLin.s_rallalin.pushComponent((Component) l, 1);
			m_messages.put(l, new Integer(id));
		}
		
		/// <summary>
		/// Dispatches finished engine jobs by ticket state. Gallery mode handles only install and
		/// list tickets and returns before the widget cases.
		/// </summary>
		public virtual void ticketReturned(Ticket ticket, int errorCode, String string_Renamed)
		{
			// widget engine notifies via this procedure page is loaded (or press OK when something's wrong)
			int state = Ticket.getTicketStateID(ticket);
			if (m_galleryMode)
			{
				switch (state)
				{
					
					case TICKET_GALLERY_INSTALL: 
						if (progress != null) DialogBox.Cancel();
						progress = null;
						// The install result is shown only when this panel is active and not in
						// panel mode, although the progress dialog is cancelled in every case.
						if (isActivePanel() && !isPanelMode())
							if (errorCode == RallaLinProtocol.ERRCODE_NONE)
							{
								DialogBox.Show((ILayoutListener) null, "Widget Installed!", 1);
							}
							else
							{
								DialogBox.Show((ILayoutListener) null, "Widget Installation Failed!", 1);
							}
						break;
					
					case TICKET_GALLERY_LOAD_LIST: 
						{
							m_loadingWListTicket = null;
							if (errorCode == RallaLinProtocol.ERRCODE_NONE)
							{
								RallaLin.s_rallalin.updateContent();
							}
							else
							{
								RallaLin.backToCarousel();
							}
							break;
						}
					
					default:
						break;
					
				}
				return ;
			}

			switch (state)
			{
				
				case TICKET_RENDER_PAGE: 
					m_renderingTicket = null;
					onPageRendered(ticket, errorCode, string_Renamed);
					break;
				
				case TICKET_LOAD_PAGE: 
					// The old page is dropped before the render is requested, so the new page
					// replaces it once TICKET_RENDER_PAGE returns.
					m_currentLayout = null;
					m_loadingTicket = null;
					requestRendering();
					
					// this should fix issue of updating the lately loaded widget page
					RallaLin.s_rallalin.updateContent();
					break;
				
				case TICKET_ACTION: 
					requestRendering();
					break;
				
				case WIDGET_SHUT_DOWN_TICKET: 
					PanelController.smFreeAllStates();
					break;
				// Shows a popup only when the first job parameter is a Layout; any other parameter
				// is ignored.
				case TICKET_SHOW_POPUP: 
					{
						
						if (ticket.jobParams != null && ticket.jobParams.Length  > 0 )  
						{
							if (ticket.jobParams[0] is com.yahoo.go.skinui.Layout )
							{
								showPopup((com.yahoo.go.skinui.Layout) ticket.jobParams[0]);
								
								break;
							}
						}
						break;
					}
				default: 
					break;
				
			}
		}
		
		/// <summary>
		/// Wraps startRendering in the engine's page bracket, as startAction and the first load do.
		/// </summary>
		public virtual void requestRendering()
		{
			com.yahoo.go.app.protocol.AbstractManager.startPage(m_WidgetEngine);
			startRendering();
			com.yahoo.go.app.protocol.AbstractManager.endPage();
		}
		
		/// <summary>
		/// A render that finished while this panel was not active, or that failed, leaves
		/// m_currentLayout unchanged.
		/// </summary>
		private void onPageRendered(Ticket ticket, int errorCode, String string_Renamed)
		{
			if (errorCode == RallaLinProtocol.ERRCODE_NONE)
			{
				if (isActivePanel())
				{
					// pick up the rendered layout (don't care about the difference b/n the gallery/non gallery mode
					// because we should be in the correct state already (either STATE_WIDGET or STATE_WIDGET_GALLERY)
					m_currentLayout = m_WidgetEngine.getLastRenderedLayout();
					
					RallaLin.s_rallalin.updateContent();
				}
			}
		}
		
		public virtual bool onKeyPressEvent(int keyCode, int gameAction)
		{
			return false;
		}
		
		public virtual bool onPointerPressEvent(int x, int y)
		{
			return false;
		}
		
		public virtual void onHibernation(long time)
		{
		}
		
		public virtual bool onIdle(long time)
		{
			return false;
		}
		
		public virtual bool onUpdate(long time)
		{
			return false;
		}
		
		public virtual void onWakeup(long time)
		{
		}
		
		public override bool handleCallKey()
		{
			return false;
		}

		public override void leavingState(Object[] currentUsi, Object data, int stateAction, int flags)
		{
		}
		
		public override bool restoreState(Object[] usi, Object data, bool noUpdate)
		{
			if (noUpdate)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Builds the settings screen: a centred heading and an explanatory text, with strings
		/// chosen by gallery mode, followed by the shared settings items for this widget id from
		/// CarouselPanel, whose activations componentAction passes to
		/// CarouselPanel.gsComponentAction.
		/// </summary>
		private com.yahoo.go.skinui.Layout createLayoutSettings()
		{
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			l.setLayoutListener(this);
			l.setCommandListener(this);
			l.setCommands(PanelController.id2cmd(new int[] { CID_BACK }));
			//add heading
			StringBuffer s = new StringBuffer("{S:1}");
			s.append((m_galleryMode)?Str.t[1247]:Str.t[946]);
			s.append("{S0}");
			FTIControl fc = new FTIControl(s.ToString(), null, 1,SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top),768);
			fc.setHorizontalAlignment(LineEditControl.ALIGN_MIDDLE);
			l.addChild(fc);
			s = new StringBuffer((m_galleryMode)?Str.t[1246]:Str.t[945]);
			fc = new FTIControl(s.ToString(), null, 0, - 1, STATEFLAG_HIDE_ONESEARCH);
			l.addChild(fc);
			CarouselPanel.gsAppendSettingsItems(l, this.m_WidgetID);
			return l;
		}
		public override System.String getWidgetId()
		{
			return m_WidgetID;
		}
	}
	
}
