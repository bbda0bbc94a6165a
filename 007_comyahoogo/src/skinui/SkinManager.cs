/*
 * Acts as the one canvas of the application: it owns the current skin and routes painting, key,
 * pointer and command events to a content area, a status bar, a command bar, an overlay and timed
 * animations, which it keys by animation id and component instance id. Repaints are batched with
 * startUpdate and endUpdate, which count nesting and then choose between repainting one queued
 * control and the whole screen. paint() then compares the clip with the queued control, the
 * animation rectangles and the display size to decide how much to draw. Skin images and frame
 * offsets come from storage when checkForDataInJarFile() is false, falling back to the skin
 * folder, and drawBoxEx tiles frames out of one image cluster. Static helpers scale, tint and tile
 * ARGB pixel arrays, and take a drawRGB path when BBUseDrawRGBInsteadOfRegion is set.
 */
using System;

using com.yahoo.go.app;
using com.yahoo.go.net;
using com.yahoo.go.util;


using javaNet.io;
using javaNet.util;
using javax.microedition.lcdui;
using javax.microedition.lcdui.game;
using javaNet.lang;


namespace com.yahoo.go.skinui
{
	
	
	/// <summary> The Class managing all skin aspects.
	/// </summary>
	public class SkinManager:Canvas, com.yahoo.go.app.ICommandListener, javax.microedition.lcdui.CommandListener
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		/// <summary>
		/// Frame ids 1000 to 1012 double as row indices into img_1000_off (row = id - 1000), so
		/// their order must match the rows of the .off offset file; skinImageOffset only serves ids
		/// whose integer division by 1000 gives 1.
		/// </summary>
		public const int FRM_DROPDOWN_ACTIVE = 1000;
		public const int FRM_DROPDOWN_INACTIVE = 1001;
		public const int FRM_DROPDOWNLIST_UP = 1002;
		public const int FRM_DROPDOWNLIST = 1003;
		public const int FRM_POPUP = 1004;
		public const int FRM_SEARCH = 1005;
		public const int FRM_TEXT_ACTIVE = 1006;
		public const int FRM_TEXT_INACTIVE = 1007;
		public const int FRM_OPTIONSMENU = 1008;
		public const int FRM_SWITCHER = 1009;
		public const int FRM_BUTTON_ACTIVE = 1010;
		public const int FRM_BUTTON_INACTIVE = 1011;
		public const int FRM_BUTTON_SWITCHER = 1012;
		/// <summary>
		/// drawBoxEx and getFrameFillColor treat this id as a plain fill in
		/// general_Layout_SelectionFill_color and never look it up in the image cluster.
		/// </summary>
		public const int FRM_LAYOUT_SELECTION = 1111;
		/// <summary>
		/// Used by setOverlay(Component, int, int); any other anchor value leaves the overlay
		/// unchanged.
		/// </summary>
		public const int ANCHOR_TOP = 1;
		public const int ANCHOR_BOTTOM = 2;
		/// <summary>
		/// Only used as the initial capacity of the image cache in image(); the key repeat timing
		/// in keyPressed uses its own fixed values.
		/// </summary>
		private const int KEY_REPEAT_BASE_RATE = 100;
		private const System.String SKIN_DEF_FILE = "skin.dat";
		private const System.String SKIN_LANDSCAPE_DEF_FILE = "skin_l.dat";
		/// <summary>
		/// Margin in pixels kept between overlays and the screen edges, also the width of the frame
		/// drawn around an overlay; the static constructor sets it to 8.
		/// </summary>
		public static int FRAME_BORDER_WIDTH;
		public static int LETTER_LOW;
		/// <summary>
		/// Created by the static constructor, so inst() returns it from the first use on.
		/// </summary>
		private static SkinManager s_instance;
		private Component m_content;
		private Component m_status;
		/// <summary>
		/// Both are -1 until setStatusBarConstraints is first called; setFullScreen uses that
		/// sentinel to default the status bar span to the full display width.
		/// </summary>
		private static int s_statusBarStartX;
		private static int s_statusBarEndX;
		private SkinMenuBar m_commandBar;
		/// <summary>
		/// Tiled by drawBackground along the top and bottom edges; their heights also override the
		/// default status and command bar heights in adjustDimensions.
		/// </summary>
		public static javax.microedition.lcdui.Image s_backgroundImageTop;
		public static javax.microedition.lcdui.Image s_imageCommandBar;
		/// <summary>
		/// Replaced by an empty table in setSkin; loadSkin fills it with "@" keys as strings and
		/// other keys as hexadecimal Integers.
		/// </summary>
		private javaNet.util.Hashtable m_skinHash;
		private static System.String s_skinName;
		/// <summary>
		/// Orientation in effect at the last setSkin; together with s_skinName it decides whether
		/// setSkin may return early.
		/// </summary>
		private static bool s_viewMode;
		private bool m_fullScreen;
		private com.yahoo.go.app.ICommandListener m_commandListener;
		private static javax.microedition.lcdui.Image s_imMask;
		private int m_dimmedX;
		private int m_dimmedY;
		private int m_dimmedWidth;
		private int m_dimmedHeight;
		/// <summary>
		/// The single overlay painted by drawOverlay after the content; s_OverlayFrame holds its
		/// frame id, or -1 for no frame.
		/// </summary>
		private static Component s_Overlay;
		private static int s_OverlayFrame;
		/// <summary>
		/// Key timing state set by keyPressed, keyReleased and the track wheel handlers; the
		/// Counter variants use CounterTimeMillis, the others currentTimeMillis.
		/// </summary>
		public static int s_lastKeyCode;
		public static long s_lastKeyPressTime;
		public static long s_lastKeyReleaseTime;
		public static long s_lastKeyPressTimeCounter;
		public static long s_lastKeyReleaseTimeCounter;
		public static int s_lastGameAction;
		/// <summary>
		/// Graphics of the paint call in progress; paintAnim and the checkAndPaint helpers draw
		/// through it.
		/// </summary>
		private static javax.microedition.lcdui.Graphics s_graphics;
		public static bool s_openPasionPanelMode;
		/// <summary>
		/// Number of keys pressed since the last '#'; trackForCheat records only the first four of
		/// them.
		/// </summary>
		private static int s_cheatPoundHistory;
		/// <summary>
		/// The last four recorded keys, oldest first, compared by isCheat.
		/// </summary>
		private static char[] s_cheatKeyHistory;
		/// <summary>
		/// Set when the command source changes; doLoadCommands rebuilds the command set and clears
		/// it.
		/// </summary>
		private bool m_commandsInvalid;
		private static bool s_showFreeHeap;
		private static bool s_showDataTracking;
		/// <summary>
		/// Set by sizeChanged and cleared when the switch ends; while it is true paint() shows only
		/// the splash background and paintAnim draws nothing.
		/// </summary>
		public static bool s_resolutionSwitchInProgress;
		private SkinManager.ResolutionSwitchTimerTask m_resolutionSwitchTask;
		/// <summary>
		/// Makes the first paint of a resolution switch draw the splash without the logo and
		/// request one more repaint.
		/// </summary>
		private bool m_reStartPaintForResolutionSwitch;
		/// <summary>
		/// Image cache of image(), keyed by resource path.
		/// </summary>
		private static System.Collections.Hashtable m_ImgsHash;
		/// <summary>
		/// Control queued by redrawControl; paint() takes and clears it when it draws.
		/// </summary>
		private Component m_control;
		/// <summary>
		/// Set when a full redraw was requested during a batch; endUpdate checks it first and
		/// clears it.
		/// </summary>
		private bool m_doCompleteRedraw;
		/// <summary>
		/// Number of controls queued since the last repaint; endUpdate repaints one control only
		/// when it is exactly 1.
		/// </summary>
		private int m_numOfRedrawControls;
		
		/// <summary> Gets the single instance of SkinManager.
		/// 
		/// </summary>
		/// <returns> single instance of SkinManager
		/// </returns>
		public static SkinManager inst()
		{
			// Returns the instance made by the static constructor; the constructor is private, so
			// no other instance exists.
			return s_instance;
		}
		
		/// <summary>Gets an Image by its resource name. Loaded images are cached.</summary>
		/// <returns>The requested Image object.</returns>
		public static javax.microedition.lcdui.Image image(System.String name)
		{
			// The cache is created on the first call.
			if (m_ImgsHash == null)
			{
				m_ImgsHash = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(KEY_REPEAT_BASE_RATE));
			}
			
			javax.microedition.lcdui.Image img = null;
			try
			{
				// Lookup and load happen under the table's lock, so a name is loaded at most once
				// while it stays cached. A failed load throws IOException before anything is
				// stored, so null is returned and the next call tries again.
				lock (m_ImgsHash.SyncRoot)
				{
					img = (javax.microedition.lcdui.Image) m_ImgsHash[name];
					if (img == null)
					{
						img = javax.microedition.lcdui.Image.createImage(name);
						m_ImgsHash[name] = img;
					}
				}
			}
			catch (System.IO.IOException)
			{
			}
			return img;
		}
		
		/// <summary>Gets an Image from project path.</summary>
		/// <returns>The requested Image object.</returns>
		public static javax.microedition.lcdui.Image image1(System.String path)
		{
			// Unlike image(), nothing is cached and any exception yields null, so each call
			// creates a new Image.
			Image img = null;
			try
			{
				img = Image.createImage(path);
			}
			catch (System.Exception)
			{
			}
			return img;
		}
		
		/// <summary>Gets the stored data of an image of the skin.</summary>
		/// <param name="name">the name of the image file, for instance "background.png".
		/// </param>
		/// <returns>The stored image data, or null.
		/// </returns>
		/// <seealso cref="setSkin">
		/// </seealso>
		public static byte[] skinImageByteArray(System.String name)
		{
			byte[] imag = null;
			//cut off suffix
			imag = (byte[]) com.yahoo.go.util.StorageManager.getDataObject_NE(com.yahoo.go.app.AppCfgMgr.STORE_ICON_NAME_PREFIX + name.Substring(0, (name.Length - 4) - (0)));
			return imag;
		}
		
		/// <summary>Gets an Image from the storage or the current skin folder. When no skin is set,
		/// the Image is retrieved from the default skin folder.</summary>
		/// <param name="name">the name of the image file, for instance "background.png".
		/// </param>
		/// <returns>The requested Image object.
		/// </returns>
		/// <seealso cref="setSkin">
		/// </seealso>
		public static javax.microedition.lcdui.Image skinImage(System.String name)
		{
			Image img = null;
			
			// Storage is only consulted when checkForDataInJarFile() is false; a missing record,
			// or the flag being true, falls through to the cached resource path below.
			if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
			{
				byte[] imageByte = SkinManager.skinImageByteArray(name);
				if (imageByte != null)
				{
					img = Image.createImage(imageByte, 0, imageByte.Length);
				}
			}

			if (img == null)
			{

				// The path is "/<skin>/<name>", using RallaLin.s_default_skin as the folder until
				// setSkin has stored a skin name.
				if (s_skinName != null)
				{
					img = image(("/" + s_skinName + "/") + name);
				}
				else
				{
					img = image(("/" + com.yahoo.go.app.RallaLin.s_default_skin) + "/" + name);
				}
			}
			
			return img;
		}
		
		/// <summary>Gets the image offsets of the given frame id.</summary>
		/// <returns>The requested int array.
		/// </returns>
		public static int[] skinImageOffset(int id)
		{
			// Integer division selects ids 1000 to 1999, and the cluster image and offsets are
			// loaded lazily on the first such call. The row returned is img_1000_off[id - 1000],
			// holding the five values of its .off line plus the fill colour appended by
			// loadImageCluster; other ids give null.
			if (id/FRM_DROPDOWN_ACTIVE == 1)
			{
				if (inst().img_1000 == null)
					inst().loadImageCluster(FRM_DROPDOWN_ACTIVE);
				
				return inst().img_1000_off[id - FRM_DROPDOWN_ACTIVE];
			}
			return null;
		}
		
		/// <summary> Loads the image cluster and stores its offsets </summary>
		private void  loadImageCluster(int id)
		{
			// Reads the cluster's offsets and image, from storage when allowed and otherwise from
			// "/<skin>/<id>.off" and "/<skin>/<id>.png", into img_1000_off and img_1000.
			javaNet.io.InputStream input = null;
			
			byte[] imby;
			
			if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
			{
				imby = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + id + AppCfgMgr.STORE_ICON_NAME_OFFSET_POSTFIX);
				
				if (imby != null)
				{
					input = new javaNet.io.ByteArrayInputStream(imby);
				}
			}
			
			// Stored offsets win; the resource stream is only opened when storage gave nothing.
			if (input == null)
				input = ResourceReader.getResourceAsStream("/" + s_skinName + "/" + id + ".off");
			
			System.String s = null;
			
			if (id / FRM_DROPDOWN_ACTIVE == 1)
			{
				if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
				{
					imby = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + id);
					
					if (imby != null)
					{
						img_1000 = javax.microedition.lcdui.Image.createImage(imby, 0, imby.Length);
					}
				}
				
				// The image is only read from the skin folder when storage had none; it goes
				// through image(), so it is also cached by path.
				if (img_1000 == null)
					img_1000 = image("/" + s_skinName + "/" + id + ".png");
			}
			
			javaNet.util.Vector vec = new javaNet.util.Vector(7);
			
			try
			{
				// Each line that is not empty and does not start with '#' is one comma-separated
				// row.
				while ((s = com.yahoo.go.util.Util.readLine(input)) != null)
				{
					if (s != null)
					{
						if ((s.Trim().Length == 0) || s.StartsWith("#"))
							continue;
						
						System.String[] subStr = com.yahoo.go.util.Util.split(s, ',');
						
						int width = 0;
						
						// For the frame cluster each row gets one extra slot at the end for the
						// fill colour, so a five-value line becomes an int[6] whose index 5 the
						// switch below sets.
						if (id / FRM_DROPDOWN_ACTIVE == 1)
							width = 1;
						
						int[] ip = new int[subStr.Length + width];
						
						for (int i = 0; i < subStr.Length; i++)
							ip[i] = javaNet.lang.Integer.parseInt(subStr[i]);
						
						int cl = ip.Length - 1;
						
						if (id / FRM_DROPDOWN_ACTIVE == 1)
						{
							// The first column is the frame id and picks the fill colour from
							// ResolutionSkinData; a row whose id matches no case keeps 0 in its
							// last slot.
							switch (ip[0])
							{
								
								case SkinManager.FRM_DROPDOWN_INACTIVE: 
									ip[cl] = ResolutionSkinData.component_DropDown_InactiveFill_color;
									break;
								
								
								case SkinManager.FRM_DROPDOWN_ACTIVE: 
									ip[cl] = ResolutionSkinData.component_DropDown_ActiveFill_color;
									break;
								
								
								case SkinManager.FRM_BUTTON_INACTIVE: 
									ip[cl] = ResolutionSkinData.component_Button_InactiveFill_color;
									break;
								
								
								case SkinManager.FRM_BUTTON_ACTIVE: 
									ip[cl] = ResolutionSkinData.component_Button_ActiveFill_color;
									break;
								
								
								case SkinManager.FRM_POPUP: 
									ip[cl] = ResolutionSkinData.general_Layout_popup_background_color;
									break;
								
								
								case SkinManager.FRM_DROPDOWNLIST: 
									ip[cl] = ResolutionSkinData.general_DropDown_ListLayout_background_color;
									break;
								
								
								case SkinManager.FRM_TEXT_INACTIVE: 
									ip[cl] = ResolutionSkinData.general_LEC_InactiveText_color;
									break;
								
								
								case SkinManager.FRM_TEXT_ACTIVE: 
									ip[cl] = ResolutionSkinData.general_LEC_ActiveText_color;
									break;
								
								
								case SkinManager.FRM_DROPDOWNLIST_UP: 
									ip[cl] = ResolutionSkinData.general_DropDown_ListLayoutUp_color;
									break;
								
								
								case SkinManager.FRM_SEARCH: 
									ip[cl] = ResolutionSkinData.general_Search_Background_color;
									break;
								
								
								case SkinManager.FRM_OPTIONSMENU: 
									ip[cl] = ResolutionSkinData.general_options_fill_color;
									break;
								
								
								case SkinManager.FRM_SWITCHER: 
									ip[cl] = ResolutionSkinData.general_switcher_fill_color;
									break;
								
								
								case SkinManager.FRM_BUTTON_SWITCHER: 
									ip[cl] = ResolutionSkinData.component_Switcher_Button_color;
									break;
								
								default: 
									break;
								
							} // ende switch
						} // ende if
						
						// A row with other than five values throws, and the catch below swallows
						// it, so img_1000_off keeps its previous value and the whole cluster is
						// dropped, not just that row.
						if (subStr.Length != 5)
							throw new System.Exception();
						
						vec.addElement(ip);
					}
				}
				
				input.close();
				
				// Rows keep file order, which is what lets frame id minus 1000 index them
				// directly.
				int[][] nip = new int[vec.size()][];
				
				for (int i = 0; i < vec.size(); i++)
				{
					nip[i] = (int[]) vec.elementAt(i);
				}
				
				if (id / FRM_DROPDOWN_ACTIVE == 1)
					img_1000_off = nip;
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>Gets an Image from the storage or the common image folder.</summary>
		/// <param name="name">the name of the image file, for instance "background.png".
		/// </param>
		/// <returns>The requested Image object.
		/// </returns>
		/// <seealso cref="setSkin">
		/// </seealso>
		public static javax.microedition.lcdui.Image commonImage(System.String name)
		{
			Image img = null;
			
			// Same storage-then-resource order as skinImage, but the fallback folder is
			// "/rallalin_common/" whatever the skin.
			if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
			{
				// try to get the image from storage
				//
				byte[] imby = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + name.Substring(0, (name.Length - 4) - (0)));
				
				if (imby != null)
				{
					img = javax.microedition.lcdui.Image.createImage(imby, 0, imby.Length);
				}
			}
			if (img == null)
			{
				img = image("/rallalin_common/" + name);
			}
			return img;
		}
		
		/// <summary>Adds a command without updating them.</summary>
		/// <param name="command">the command to be added.
		/// </param>
		public virtual void  addCommandWithoutUpdate(javax.microedition.lcdui.Command command)
		{
			// Only the internal list changes; updateCommands or doLoadCommands hands the list to
			// the command bar afterwards.
			m_commands.addElement(command);
		}
		
		/// <summary>Removes all commands.</summary>
		public virtual void  removeAllCommands()
		{
			// Outside full-screen mode each listed command, plus any CommandEx submenu entries, is
			// removed from the base Canvas before the list is cleared; in full-screen mode only
			// the list is cleared.
			if (m_fullScreen == false)
			{
				int n = m_commands.size();
				for (int i = 0; i < n; i++)
				{
					javax.microedition.lcdui.Command command = (javax.microedition.lcdui.Command) m_commands.elementAt(i);
					
					if (command is CommandEx)
					{
						CommandEx cmdEx = (CommandEx) command;
						
						if (cmdEx.m_subMenu != null)
						{
							for (int j = 0; j < cmdEx.m_subMenu.Length; j++)
							{
								base.removeCommand(cmdEx.m_subMenu[j]);
							}
						}
					}
					base.removeCommand(command);
				}
				m_commands.removeAllElements();
			}
			else
			{
				m_commands.removeAllElements();
			}
		}
		
		/// <summary>
		/// True when the current listener wants the action key delivered as a command: a
		/// LineEditControl, an FTIControl, or a Layout with m_bUseCSKAsCommand set. Because
		/// &amp;&amp; binds tighter than ||, the flag is only read for a Layout.
		/// </summary>
		private bool checkSendCommandOnActionKey()
		{
			return m_commandListener is LineEditControl || m_commandListener is FTIControl || m_commandListener is Layout && ((Layout) m_commandListener).m_bUseCSKAsCommand;
		}
		
		/// <summary>Specifies what shall happen upon the execution of a command that was added.</summary>
		/// <param name="cmd">the command whose existence or execution has prompted the call of this method.
		/// </param>
		/// <param name="dsp">the Displayable upon which the command was executed.
		/// </param>
		/// <seealso cref="Command">
		/// </seealso>
		public virtual void  commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable dsp)
		{
			// Platform commands arrive here because setCommandListener registers this object with
			// the base Canvas. RallaLin gets the first chance, and only commands it leaves
			// unprocessed continue.
			bool processed = false;
			
			processed = com.yahoo.go.app.RallaLin.s_rallalin.processCommandAction(cmd, dsp);
			
			if (processed == false)
			{
				if (com.yahoo.go.util.PhoneConstants.AddAllCommandsToMenu)
				{
					// With AddAllCommandsToMenu, an ITEM command becomes a centre-softkey press
					// and release, so the focused component handles it like the physical key;
					// listeners matched by checkSendCommandOnActionKey still receive the command
					// itself.
					if ((cmd.getCommandType() == Command.ITEM) && (!checkSendCommandOnActionKey()))
					{
						// send key pressed instead
						keyPressed(com.yahoo.go.util.PhoneConstants.Softkey_Center);
						keyReleased(com.yahoo.go.util.PhoneConstants.Softkey_Center);
					}
					else
					{
						m_commandListener.commandAction(cmd, dsp);
					}
				}
				else
				{
					m_commandListener.commandAction(cmd, dsp);
				}
			}
		
		}
		
		/// <summary>Sets the command listener.</summary>
		/// <param name="commandListener">the new command listener.
		/// </param>
		public virtual void  setCommandListener(ICommandListener commandListener)
		{
			// The base Canvas reports to this object, which forwards to the stored application
			// listener after RallaLin has seen the command.
			base.setCommandListener(this);
			m_commandListener = commandListener;
		}
		
		/// <summary>
		/// Outside full-screen mode or without a command bar nothing is pushed, because no bar
		/// shows the commands.
		/// </summary>
		private void  updateCommands()
		{
			if ((m_fullScreen == true) && (m_commandBar != null))
			{
				m_commandBar.enableMenu(m_commands, m_commandListener);
			}
		}
		
		/// <summary>Checks for is full screen.</summary>
		/// <returns> true, if is full screen
		/// </returns>
		public virtual bool isFullScreen()
		{
			return m_fullScreen;
		}
		
		private javax.microedition.lcdui.Image img_1000 = null;
		private int[][] img_1000_off = null;
		private IKeyListener m_keyListener = null;
		private javaNet.util.Vector m_commands = new javaNet.util.Vector();
		private bool m_bDimmed = false;
		private int[] m_hardContentRect = null; // x,y,width,height, if not null. This overrides values of contentRect
		private int[] m_hardOffContentRect = null; // x,y,width,height, if not null. The keep-out area
		private int m_UpdateCount = 0;
		private System.Object m_repaintSyncObj = new System.Object();
		private System.Object m_repaintAnimations = new System.Object();
		private Component s_exclusiveAnimComp = null;
		private javaNet.util.TimerTask m_keyRepeater = null;
		private javaNet.util.TimerTask m_sleepTimerTask = null;
		private javaNet.util.Timer m_sleepTimer = null;
		public bool m_stoppedUDP = false;
		public bool m_isShown = true;
		private bool m_checkOrientationInShowNotifiy = false;
		public bool m_doNotRepaint = false;
		public System.Object m_SleepTimerSynchronize = new System.Object();
		private javax.microedition.lcdui.Image m_logoForResolutionSwitch = null;
		private javaNet.util.Vector m_vecAnimElems = new javaNet.util.Vector(5, 3);
		private javaNet.util.Hashtable m_animationsTable = new javaNet.util.Hashtable();
		private System.Object m_repaintControl = new System.Object();
		private int m_no_draw_y = 0;
		private int m_no_draw_height = 0;
		private bool m_bbRegistered = false;
		
		/// <summary>Constructor of the class.</summary>
		private SkinManager()
		{
		}
		
		/// <summary>Paints an animation.</summary>
		/// <param name="id">the unique identifier of the animation.
		/// </param>
		/// <param name="comp">the component whose animation it is.
		/// </param>
		/// <returns> null.
		/// </returns>
		public virtual int[] paintAnim(int id, Component comp)
		{
			if (!s_resolutionSwitchInProgress)
			{
				comp.paintAnim(id, s_graphics);
			}
			return null;
		}
		
		/// <summary>Sets the full screen mode.</summary>
		/// <param name="fullScreen">a boolean value specifying if the display is to be full screen mode (true) or not (false).
		/// </param>
		public virtual void  setFullScreen(bool fullScreen)
		{
			// Only a real mode change moves commands: they are removed from the base Canvas, its
			// listener is cleared and the list goes to the command bar. The base mode and the
			// layout are updated on every call.
			if (m_fullScreen != fullScreen)
			{
				m_fullScreen = fullScreen;

				for (int i = 0; i < m_commands.size(); i++)
				{
					javax.microedition.lcdui.Command command = (javax.microedition.lcdui.Command) m_commands.elementAt(i);
					
					base.removeCommand(command);
				}
				
				base.setCommandListener(null);
				
				if (m_commandBar != null)
				{
					m_commandBar.enableMenu(m_commands, m_commandListener);
				}
			}
			base.setFullScreenMode(fullScreen);

			// The first call sets the status bar span to the full width unless
			// setStatusBarConstraints was called before.
			if (s_statusBarStartX == -1)
			{
				setStatusBarConstraints(0, ResolutionSkinData.Display_Width);
			}

			adjustDimensions(true, true, true, true);

		}
		
		/// <summary>Starts an update of the device's display.</summary>
		public virtual void  startUpdate()
		{
			// Opens a batch: while m_UpdateCount is above zero, redrawControl and redrawScreen
			// only record what to repaint. Calls nest, and each needs a matching endUpdate.
			lock (this.m_repaintSyncObj)
			{
				m_UpdateCount += 1;
			}
		}

		/// <summary>Ends an update of the device's display.</summary>
		public virtual void  endUpdate()
		{
			// The counter never goes below zero, and only the outermost endUpdate continues to the
			// repaint below.
			lock (this.m_repaintSyncObj)
			{
				if (m_UpdateCount >= 1)
					m_UpdateCount -= 1;
				
				if (m_UpdateCount != 0)
					return ;
			}

			try
			{
				// Picks the repaint recorded during the batch: a requested full redraw wins,
				// exactly one queued control repaints only its rectangle, and more than one
				// repaints the screen. For example, a batch that queues control A and then control
				// B leaves m_control at B and the count at 2, so the whole screen is repainted.
				if (m_doCompleteRedraw == true)
				{
					redrawScreen();
				}
				else
				{
					if (m_numOfRedrawControls == 1)
					{
						// redraw
						lock (this.m_repaintControl)
						{
							if (m_control == null)
								return ;
						}

						redrawControl();
					}
					else
					{
						if (m_numOfRedrawControls > 1)
						{
							redrawScreen();
						}
					}
				}
			}
			finally
			{
				// Reset even when the queued control was already painted and cleared, so the next
				// batch starts empty.
				m_numOfRedrawControls = 0;
				m_doCompleteRedraw = false;
			}
		}
		
		/// <summary>Redraws an animation.</summary>
		/// <param name="coordinates_anim">the rectangle [x, y, width, height] where to redraw.
		/// </param>
		public virtual void  redrawAnim(int[] coordinates_anim)
		{
			// While the menu is open, an animation lying completely inside the menu's rectangle is
			// skipped because the menu covers it; one that only partly overlaps is still
			// repainted.
			if ((m_commandBar != null) && com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
			{
				int[] coordinates_menu = m_commandBar.getMenuCoordinates();
				if (coordinates_menu != null)
				{
					if (checkRegion(coordinates_menu, coordinates_anim) == true)
					{
						return ;
					}
				}
			}
			
			repaint(coordinates_anim[0], coordinates_anim[1], coordinates_anim[2], coordinates_anim[3]);
		}
		
		/// <summary>Redraws a component.</summary>
		/// <param name="component">the component to be redrawn.
		/// </param>
		public virtual void  redrawControl(Component component)
		{
			// A null component only marks the next endUpdate for a full redraw and repaints
			// nothing now. The same component queued twice counts once; paint() clears m_control
			// when it takes it, so a later request is accepted again.
			lock (this.m_repaintControl)
			{
				if (component == null)
				{
					m_doCompleteRedraw = true;
					return ;
				}
				else
				{
					if (m_control == component)
					{
						return ;
					}
				}
				
				m_control = component;
			} // synchronized
			// Inside a batch the request is only counted; endUpdate decides later between one
			// control and the whole screen.
			lock (this.m_repaintSyncObj)
			{
				m_numOfRedrawControls++;
				if (m_UpdateCount != 0)
					return ;
			} // synchronized
			redrawControl();
		}
		
		/// <summary>
		/// Repaints the queued control's rectangle. When commands were marked invalid and reloading
		/// them changed a visible label, the command bar is queued too, and also the status bar
		/// when bit 1 of its style is set.
		/// </summary>
		private void  redrawControl()
		{
			// do the redraw
			Component redrawObject = null;
			lock (this.m_repaintControl)
			{
				if (m_control == null)
					return ;
				redrawObject = m_control;
			}
			
			// m_doNotRepaint is true while animations are paused; the repaint is then skipped, but
			// the queued count is still cleared below.
			if (m_doNotRepaint == false)
			{
				repaint(redrawObject.m_x, redrawObject.m_y, redrawObject.m_width, redrawObject.m_height);

				// also redraw menu and satusbar if necessary
				// not necessary to remember the invalidated stste of the menu here, as this method is only called
				// on menus commandset (which is one altogether for a formular) change
				if (m_commandsInvalid == true)
				{
					if (loadCommands() == true)
					{
						if (m_commandBar != null)
						{
							redrawControl(m_commandBar);
							
							StatusBar st = (StatusBar) getStatus();
							if ((st != null) && ((st.getStyle() & 1) != 0))
							{
								redrawControl(getStatus());
							}
						}
					}
				}
			}
			
			m_numOfRedrawControls = 0;
		}
		
		/// <summary>Redraws the whole screen.</summary>
		public virtual void  redrawScreen()
		{
			// Inside a batch the full redraw is only flagged for endUpdate. Commands are reloaded
			// before the repaint so the command bar paints the current set.
			lock (this.m_repaintSyncObj)
			{
				if (m_UpdateCount != 0)
				{
					m_doCompleteRedraw = true;
					return ;
				}
			} // synchronized
			if (m_commandsInvalid == true)
			{
				loadCommands();
			}
			if (m_doNotRepaint == false)
			{
				repaint();
			}
		}
		
		/// <summary>Gets the content component.</summary>
		/// <returns>the content component.
		/// </returns>
		public virtual Component getContent()
		{
			return m_content;
		}
		public virtual SkinMenuBar getCommandBar()
		{
			return m_commandBar;
		}
		/// <summary>Sets the content component.</summary>
		/// <param name="content">the content component.
		/// </param>
		public virtual void  setContent(Component content)
		{
			// Only the content is resized, so it fills the space between status bar and command
			// bar, or the keep-out rectangle while one is set.
			m_content = content;
			adjustDimensions(false, false, true, false);
		}
		
		/// <summary>Sets the status component.</summary>
		/// <param name="status">the new status component.
		/// </param>
		public virtual void  setStatus(Component status)
		{
			// Setting the same component again does nothing. The old status bar's animations are
			// unregistered first so their timers stop. With HideStatusBar set, the new component
			// is not stored and m_status keeps its previous value.
			if (m_status == status)
			{
				return ;
			}
			if (m_status != null)
			{
				unregisterAnimations(m_status);
			}
			
			if (!com.yahoo.go.util.PhoneConstants.HideStatusBar)
			{
				m_status = status;
			}
			
			if ((m_status != null) && (m_status is StatusBar))
			{
				((StatusBar) m_status).startClock();
			}
			
			adjustDimensions(true, false, true, false);
			
			// The data-tracking and free-heap displays are restarted on the new bar; m_status is
			// cast to StatusBar without a check, so it must be one when either flag is set.
			if (m_status != null)
			{
				if (s_showDataTracking)
				{
					((StatusBar) SkinManager.inst().m_status).startDataTrackingInfo();
				}
				if (s_showFreeHeap)
				{
					((StatusBar) SkinManager.inst().m_status).startMemory();
				}
			}
		}
		
		
		/// <summary>Gets the status component.</summary>
		/// <returns> the status component.
		/// </returns>
		public virtual Component getStatus()
		{
			return m_status;
		}
		
		/// <summary>Sets the command bar.</summary>
		/// <param name="commandBar">the new command bar.
		/// </param>
		public virtual void  setCommandBar(SkinMenuBar commandBar)
		{
			// Resizes the content, which loses the bar's height, and places the bar at the bottom
			// of the display.
			m_commandBar = commandBar;
			adjustDimensions(false, false, true, true);
		}
		
		/// <summary>Registers an animation to this class.</summary>
		/// <param name="id">the unique identifier of the animation.
		/// </param>
		/// <param name="component">the component whose animation it is.
		/// </param>
		/// <param name="period">the period between two animation frames.
		/// </param>
		public virtual void  registerAnimation(int id, Component component, long period)
		{
			// The key packs the animation id into the high 32 bits and the component's instance id
			// into the low ones: id 3 on instance 7 gives 0x0000000300000007. unregisterAnimations
			// relies on this to find all animations of a component by masking the low half.
			long id_comp = ((long) id) << 32;
			id_comp |= component.getInstanceID();
			
			EventTask anim_task = null;

			lock (this.m_repaintAnimations)
			{
				// A second registration of the same pair is ignored, so the first period stays in
				// effect.
				if (m_animationsTable.containsKey(new javaNet.lang.Long(id_comp)))
				{
					return ;
				}

				// The task carries the id and component; the table entry holds component, id and
				// task so painting and cancelling can reach each of them.
				object[] tmp = new object[2];
				tmp[0] = new javaNet.lang.Integer(id);
				tmp[1] = component;
				anim_task = new EventTask(0, tmp, m_doNotRepaint);

				object[] el = new object[3];
				el[0] = component;
				el[1] = new javaNet.lang.Integer(id);
				el[2] = anim_task;
				
				m_animationsTable.put(new javaNet.lang.Long(id_comp), el);
			}

			// Scheduled outside the lock with no initial delay, repeating every period
			// milliseconds.
			UITimerThread.schedule(anim_task, 0, period);
		}
		
		/// <summary>Unregisters an animation.</summary>
		/// <param name="id">the unique identifier of the animation.
		/// </param>
		/// <param name="component">the component whose animation it is.
		/// </param>
		/// <returns> true (if successful).
		/// </returns>
		public virtual bool unregisterAnimation(int id, Component component)
		{
			
			// Uses the key layout of registerAnimation; returns false when the pair is not
			// registered, otherwise removes it and cancels its task.
			long id_comp = ((long) id) << 32;
			id_comp |= component.getInstanceID();

			lock (this.m_repaintAnimations)
			{
				object[] tmp = (object[]) m_animationsTable.remove(new javaNet.lang.Long(id_comp));
				
				if (tmp == null)
				{
					return false;
				}
				
				EventTask animTask = (EventTask) tmp[2];
				
				if (animTask != null)
				{
					animTask.cancel();
				}
			}

			return true;
		}


		/// <summary>Unregisters all animations belonging to a specific component.</summary>
		/// <param name="component">the component whose animations are to be unregistered.
		/// </param>
		public virtual void  unregisterAnimations(Component component)
		{
			// Compares each key's low 32 bits with the instance id, so every animation id of that
			// component is removed and its task cancelled.
			long component_id = component.getInstanceID();

			lock (this.m_repaintAnimations)
			{
				javaNet.util.Enumeration keyEnum = m_animationsTable.keys();
				
				// Collect all keys first, so that removing elements
				// does not disturb the enumeration.
				javaNet.util.Vector tmpKeys = new javaNet.util.Vector();
				
				while (keyEnum.hasMoreElements())
				{
					tmpKeys.addElement(keyEnum.nextElement());
				}
				keyEnum = tmpKeys.elements();
				
				while (keyEnum.hasMoreElements())
				{
					javaNet.lang.Long it = (javaNet.lang.Long) keyEnum.nextElement();
					
					if ((it.longValue() & 0x00000000FFFFFFFFL) == component_id)
					{
						object[] tmp = (object[]) m_animationsTable.remove(it);
						
						if (tmp != null)
						{
							EventTask animTask = (EventTask) tmp[2];
							
							if (animTask != null)
							{
								animTask.cancel();
							}
						}
					}
				}
			}
		}
		
		
		/// <summary>Unregisters all animations.</summary>
		public virtual void  unregisterAllAnimations()
		{
			// Cancels each task before the table is cleared, so no timer keeps firing for a
			// removed entry.
			lock (this.m_repaintAnimations)
			{
				javaNet.util.Enumeration keyEnum = m_animationsTable.keys();
				
				while (keyEnum.hasMoreElements())
				{
					javaNet.lang.Long key = (javaNet.lang.Long) keyEnum.nextElement();
					EventTask animTask = (EventTask) ((object[]) m_animationsTable.get(key))[2];
					
					if (animTask != null)
					{
						animTask.cancel();
					}
				}
				
				m_animationsTable.clear();

			} // synchronized
		}
		
		/// <summary>Pauses all animations.</summary>
		/// <param name="pause">a boolean indicating whether the animations should be paused or not.
		/// </param>
		public virtual void  pauseAllAnimations(bool pause)
		{
			// m_doNotRepaint also stops redrawScreen and redrawControl from repainting, and
			// paint() calls this with false whenever it runs while paused, so the first paint
			// resumes the animations.
			lock (this.m_repaintAnimations)
			{
				m_doNotRepaint = pause;
				
				javaNet.util.Enumeration keyEnum = m_animationsTable.keys();
				
				while (keyEnum.hasMoreElements())
				{
					javaNet.lang.Long key = (javaNet.lang.Long) keyEnum.nextElement();
					EventTask animTask = (EventTask) ((object[]) m_animationsTable.get(key))[2];
					
					if (animTask != null)
					{
						animTask.setPause(pause);
					}
				}

			} // synchronized
		}
		
		/// <summary>
		/// When the last key's game action was FIRE and the listener wants commands on the action
		/// key, the first ITEM command in the list is executed in place of the key and true is
		/// returned.
		/// </summary>
		private bool scheduleCommandInteadOfActionKey()
		{
			if ((s_lastGameAction == Canvas.FIRE) && checkSendCommandOnActionKey())
			{
				int size = m_commands.size();
				for (int i = 0; i < size; i++)
				{
					if (((javax.microedition.lcdui.Command) m_commands.elementAt(i)).getCommandType() == Command.ITEM)
					{
						commandAction((javax.microedition.lcdui.Command) m_commands.elementAt(i), this);
						return true;
					}
				}
			}
			return false;
		}
		
		
		/// <summary> returns true if the last four keys typed match the given sequence </summary>
		public static bool isCheat(char a, char b, char c, char d)
		{
			// All four characters must match s_cheatKeyHistory in order, oldest key first.
			if (a != s_cheatKeyHistory[0])
				return false;
			
			if (b != s_cheatKeyHistory[1])
				return false;
			
			if (c != s_cheatKeyHistory[2])
				return false;
			
			if (d != s_cheatKeyHistory[3])
				return false;
			
			return true;
		}
		
		
		/// <summary> if a hidden cheat function applies, do it</summary>
		public static void  trackForCheat(int keycode)
		{
			// A '*' arrives with s_cheatPoundHistory equal to 4 only when exactly four keys
			// followed a '#', so a sequence is '#', four keys, then '*'. For example
			// '#','1','2','3','4','*' leaves the history {'1','2','3','4'} when the '*' is
			// checked.
			if (keycode == (int) '*' && s_cheatPoundHistory == 4)
			{
				if (isCheat('4', '1', '1', '6'))
				{
					UITimerThread.s_lastActivity = javaNet.lang.System.currentTimeMillis() - 24 * 60 * 60 * 1000;
					return ;
				}
				else if (isCheat('4', '1', '6', '7'))
				{
					RallaLin.REMOTE_MODE = 1;
					return ;
				}
				else if (isCheat('4', '1', '6', '8'))
				{
					RallaLin.REMOTE_MODE = 2;
					return ;
				}
				else if (isCheat('7', '7', '7', '7'))
				{
					return ;
				}
				else if (isCheat('8', '8', '8', '8'))
				{
					return ;
				}
				else if (isCheat('8', '5', '8', '4'))
				{
					if (SkinManager.inst().m_status != null)
					{
						if (s_showDataTracking == false)
						{
							((StatusBar) SkinManager.inst().m_status).startDataTrackingInfo();
						}
						else
						{
							((StatusBar) SkinManager.inst().m_status).stopDataTrackingInfo();
						}
					}
					
					s_showDataTracking = !s_showDataTracking;
					return ;
				}
				else if (isCheat('7', '7', '8', '8'))
				{
					ErrorManager.getInstance().showHttpErrors();
					return ;
				}
				else if (isCheat('7', '7', '6', '6'))
				{
					ErrorManager.getInstance().showLogs();
					return ;
				}
				else if (isCheat('3', '5', '7', '9'))
				{
					ErrorManager.getInstance().showRMSStatistic();
					return ;
				}
				else if (isCheat('7', '1', '9', '3'))
				{
					if (RallaLin.s_navContent != null)
					{
						RallaLin.s_navContent.toggleJobDetails();
					}
					return ;
				}
				else if (isCheat('2', '3', '4', '5'))
				{
					HttpWorker.s_simulatePoolBusy = !HttpWorker.s_simulatePoolBusy;
					
					return ;
				}
				else if (isCheat('1', '3', '3', '7'))
				{
					try
					{
						StorageManager.reset(true, true, false);
					}
					catch (System.Exception)
					{
					}
					RallaLin.s_rallalin.exitApp();
				}
				else if (isCheat('1', '3', '4', '0'))
				{
					return ;
				}
				else if (isCheat('1', '3', '4', '4'))
				{
					return ;
				}
				else if (isCheat('1', '3', '4', '5'))
				{
					return ;
				}
				else if (isCheat('1', '3', '4', '7'))
				{
					RallaLin.s_rallalin.enablePushEmail(true);
					return ;
				}
				else if (isCheat('1', '3', '4', '8'))
				{
					return ;
				}
			}
			
			// '#' resets the count; every other key, including a '*' that matched nothing,
			// increments it, and only the first four keys after a '#' are shifted into the
			// history, so later keys leave a recorded sequence unchanged.
			if (keycode == (int) '#')
			{
				s_cheatPoundHistory = 0;
				return ;
			}
			else
			{
				s_cheatPoundHistory += 1;
				if (s_cheatPoundHistory > 4)
				{
					return ;
				}
			}
			
			// Shifts the four-slot history left by one and appends the key code as a char.
			for (int i = 0; i < 3; i++)
			{
				s_cheatKeyHistory[i] = s_cheatKeyHistory[i + 1];
			}
			s_cheatKeyHistory[3] = (char) keycode;
		}
		public static void  printEntries()
		{
		}

		/// <summary>
		/// True for keys that Util maps to a 0-based index from 0 to 9.
		/// </summary>
		private bool checkMenuKey(int i)
		{
			int idx = com.yahoo.go.util.Util.getIdxFromKey0Based(i);
			if (idx >= 0 && idx < 10)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>Specifies a function for key press events.</summary>
		/// <param name="i">the key code of the key that has just been pressed.
		/// </param>
		public override void  keyPressed(int i)
		{		
			// A soft-accept key pressed again within 300 ms of the last release is dropped as a
			// bounce.
			if (i == SkinMenuBar.KEY_SOFT_ACCEPT)
			{
				if (s_lastKeyCode == i)
				{
					if (javaNet.lang.System.currentTimeMillis() - s_lastKeyReleaseTime <= 300)
					{
						return ;
					}
				}
			}
			
			// Timestamps, game action and key code are shared statics that keyReleased,
			// KeyRepeater and myKeyRepeated read later.
			s_lastKeyPressTime = javaNet.lang.System.currentTimeMillis();
			s_lastKeyPressTimeCounter = javaNet.lang.System.CounterTimeMillis();
			s_lastGameAction = getGameAction(i);
			s_lastKeyCode = i;
			
			if (RallaLin.REMOTE_MODE == 1)
			{
				RemoteNotification.notifyKeyPressed(i);
			}
			
			// While hibernated every key is consumed; only a FIRE action wakes the application,
			// and even that key is not passed on.
			if (UITimerThread.isHibernated())
			{
				if (s_lastGameAction == Canvas.FIRE)
				{
					// awakes RALLALIN
					UITimerThread.doProcessWakeup();
				}
				return ;
			}
			
			// Every key that gets this far counts as user activity for UITimerThread.
			UITimerThread.s_lastActivity = javaNet.lang.System.currentTimeMillis();
			
			if (com.yahoo.go.util.PhoneConstants.BBScrollPanelByAlt)
			{
				if (getCommandBar() != null)
				{
					SkinMenuBar.isMenuActive();
				}
				PanelController.smGetActiveWidgetInstance();
			}
			
			if (com.yahoo.go.util.PhoneConstants.BBMenuStyle)
			{
				// In BBMenuStyle loadCommands never loads, so commands are loaded here when the
				// centre softkey, FIRE or a menu key is pressed and the game action lies outside
				// the range Canvas.LEFT to Canvas.DOWN.
				if (!(s_lastGameAction <= Canvas.DOWN && s_lastGameAction >= Canvas.LEFT) && (i == com.yahoo.go.util.PhoneConstants.Softkey_Center || s_lastGameAction == Canvas.FIRE || checkMenuKey(i)))
				{
					doLoadCommands();
				}
			}
			
			trackForCheat(s_lastKeyCode);

			// the QA recorder (app/qa) records the keys while a test case asks it to
			com.yahoo.go.app.qa.QaAutoManager qa = com.yahoo.go.app.qa.QaAutoManager.inst;
			bool qaRecording = qa != null && qa._recording;
			if (qaRecording)
				qa.beforeRecordKey(i);

			if (com.yahoo.go.util.PhoneConstants.InvertSoftKeys)
			{
				// InvertSoftKeys maps the negated softkey codes onto the codes SkinMenuBar
				// expects; the key listener below still receives the unmapped s_lastKeyCode.
				if (i == - SkinMenuBar.KEY_SOFT_1)
					i = SkinMenuBar.KEY_SOFT_1;
				
				if (i == - SkinMenuBar.KEY_SOFT_2)
					i = SkinMenuBar.KEY_SOFT_2;
				
				if (i == - SkinMenuBar.KEY_SOFT_CENTER)
					i = SkinMenuBar.KEY_SOFT_CENTER;
			}
			
			bool processed = false;
				
			// if any command is processed already proceed
			{
				// Dispatch stops at the first handler that consumes the key: the command bar in
				// full-screen mode, then the key listener, then the delete and call key features,
				// and finally the focused component.
				if (processed == false && m_commandBar != null && m_fullScreen == true)
				{
					processed = m_commandBar.onKeyPressed(i, s_lastGameAction);
				}
				if (processed == false && m_keyListener != null)
				{
					processed = m_keyListener.onKeyPressEvent(s_lastKeyCode, s_lastGameAction);
				}
				if (processed == false)
				{
					// The batch lets the focused component trigger several redraws that endUpdate
					// merges into one repaint.
					inst().startUpdate();
					try
					{
						if (com.yahoo.go.util.PhoneConstants.UseDelKeySpecialFeatures)
						{
							if (m_commandListener != null && i == SkinMenuBar.KEY_DEL)
							{
								m_commandListener.handleDeleteKey();
							}
						}
						
						if (com.yahoo.go.util.PhoneConstants.UseCallKeySpecialFeatures)
						{
							if (i == SkinMenuBar.KEY_CALL)
							{
								processed = callKeyPressed();
							}
						}
						
						if (processed == false)
						{
							if (Component.s_currentFocus != null)
							{
								processed = Component.s_currentFocus.keyPressed(i, s_lastGameAction);
							}
						}

					}
					finally
					{
						inst().endUpdate();
					}
				}
			}
			
			if (qaRecording)
				qa.recordKey(i);

			// Without native key repeat a KeyRepeater stub is scheduled after 300 ms and then
			// every 100 ms; a new press cancels the previous one, and keyReleased and hideNotify
			// cancel it too.
			if (com.yahoo.go.util.PhoneConstants.NativeKeyRepeat == false)
			{
				if (m_keyRepeater != null)
				{
					m_keyRepeater.cancel();
				}
				
				m_keyRepeater = new KeyRepeater(true);
				
				javaNet.util.Timer t = UITimerThread.getTimer();

				if (t != null)
				{
					t.schedule(m_keyRepeater, 300, 100);
				}
			}
		}
		
		
		/// <summary> Handles the call key.</summary>
		public virtual bool callKeyPressed()
		{
			// Asks the command listener first and RallaLin only when the listener declined; with
			// no listener the key stays unprocessed.
			bool processed = false;
			
			if (m_commandListener != null)
			{
				processed = m_commandListener.handleCallKey();
				
				if (processed == false)
				{
					processed = RallaLin.s_rallalin.handleCallKey();
				}
			}
			return processed;
		}
		
		
		/// <summary>Specifies a function for repeated key press events (i.e. the user has pressed and held a key).</summary>
		/// <param name="i">the key code of the key being repeated.
		/// </param>
		public override void  keyRepeated(int i)
		{
			// Platform repeats are only used with NativeKeyRepeat; otherwise KeyRepeater calls
			// myKeyRepeated itself.
			if (PhoneConstants.NativeKeyRepeat)
			{
				myKeyRepeated(i);
			}
		}
		
		
		/// <summary>Specifies a function for repeated key press events (i.e. the user has pressed and held a key).</summary>
		/// <param name="i">the key code of the key being repeated.
		/// </param>
		public virtual void  myKeyRepeated(int i)
		{
			// Repeats go to the key listener, then the command bar, then the focused component,
			// stopping at the first that consumes them; the key listener receives the code of the
			// last press rather than i.
			if (UITimerThread.isHibernated())
			{
				return ;
			}
			
			UITimerThread.s_lastActivity = javaNet.lang.System.currentTimeMillis();
			
			if (m_keyListener != null)
			{
				if (m_keyListener.onKeyPressEvent(s_lastKeyCode, s_lastGameAction))
				{
					return ;
				}
			}
			
			if (m_commandBar != null)
			{
				if (m_commandBar.onKeyRepeated(i, s_lastGameAction))
				{
					return ;
				}
			}
			
			if (Component.s_currentFocus != null)
			{
				Component.s_currentFocus.keyRepeated(i, s_lastGameAction);
			}
			
		}
		
		
		
		/// <summary> remove key repeater that has been scheduled by keyPressed at last step.</summary>
		public virtual void  removeScheduledKeyRepeater()
		{
			// Only matters without native repeat, because only then does keyPressed schedule a
			// repeater.
			if (!PhoneConstants.NativeKeyRepeat)
			{
				if (m_keyRepeater != null)
				{
					m_keyRepeater.cancel();
					m_keyRepeater = null;
				}
			}
		}
		
		/// <summary>Specifies a function for key release events.</summary>
		/// <param name="i">the key code of the key that has just been released.
		/// </param>
		public override void  keyReleased(int i)
		{
			// The release time feeds the soft-accept bounce check in keyPressed. The repeater is
			// cancelled before the hibernation check, so it stops even while hibernated.
			s_lastKeyReleaseTime = javaNet.lang.System.currentTimeMillis();
			s_lastKeyReleaseTimeCounter = javaNet.lang.System.CounterTimeMillis();
			/* cancel the timer because the timer will be scheduled again by next keyrepeated */
			removeScheduledKeyRepeater();
			
			if (UITimerThread.isHibernated())
				return ;
			
			startUpdate();
			try
			{
				// In full-screen mode the command bar gets the release first; if it consumes it,
				// the focused component does not see it.
				if (m_commandBar != null)
				{
					if (m_fullScreen == true)
					{
						if (m_commandBar.onKeyReleased(i, s_lastGameAction) == true)
						{
							endUpdate();
							return ;
						}
					}
				}
				
				if (com.yahoo.go.skinui.Component.s_currentFocus != null)
				{
					com.yahoo.go.skinui.Component.s_currentFocus.keyReleased(i, s_lastGameAction);
				}

			}
			finally
			{
				endUpdate();
			}
		}
		
		
		/// <summary>Checks if the supplied key code is a letter.</summary>
		/// <param name="keyCode">the key code of the the key to be checked.
		/// </param>
		/// <returns>a boolean value specifying if the supplied key code is a letter (true) or not (false).
		/// </returns>
		public static bool isLetter(int keyCode)
		{
			// Any positive code that is not a control character counts, so digits, letters and
			// punctuation qualify while negative softkey codes do not: 'a' (97) gives true, -6
			// gives false.
			return keyCode > 0 && (System.Char.IsControl((System.Char) keyCode) == false);
		}
		
		
		
		/// <summary>Gets the game action associated with a given key code.</summary>
		/// <param name="keyCode">the keyCode for which a game action is to be found.
		/// </param>
		/// <returns>the game action associated with the given key code in this Canvas, or 0 if none
		/// </returns>
		public override int  getGameAction(int keyCode)
		{
			// Digits and printable characters never map to a game action, so '2' or '8' cannot act
			// as UP or DOWN here; other codes go to the platform, except the configured delete and
			// call keys.
			int gameAction = 0;
			switch (keyCode)
			{
				
				case '0': 
				case '1': 
				case '2': 
				case '3': 
				case '4': 
				case '5': 
				case '6': 
				case '7': 
				case '8': 
				case '9': 
					gameAction = 0;
					break;
				
				default: 
					if (isLetter(keyCode))
					{
						gameAction = 0;
					}
					else
					{
						try
						{
							if (keyCode != com.yahoo.go.util.PhoneConstants.Delkey && keyCode != com.yahoo.go.util.PhoneConstants.Callkey)
							{
								gameAction = base.getGameAction(keyCode);
							}
						}
						catch (System.ArgumentException)
						{
							// Codes the base class rejects map to no game action.
							gameAction = 0;
						}
						
						if (com.yahoo.go.util.PhoneConstants.BBMapCenterKeyToFire)
						{
							// When BBMapCenterKeyToFire is set, a centre softkey the platform left
							// unmapped is treated as FIRE.
							if (gameAction == 0 && keyCode == com.yahoo.go.util.PhoneConstants.Softkey_Center)
							{
								// center key on 8320 is not always a gameactionkey 2
								gameAction = Canvas.FIRE;
							}
						}
					}
					break;
				
			}
			return gameAction;
		}
		
		/// <summary>
		/// A special colour of 0 means unset and yields the fallback, so pure black cannot serve as
		/// a special colour.
		/// </summary>
		public virtual int getSkinColor(int fallback, int special)
		{
			if (special == 0)
				return fallback;
			return special;
		}
		
		/// <summary>Sets the skin of the device.
		/// 
		/// </summary>
		/// <param name="skinName">the name of the skin folder.
		/// </param>
		public virtual void  setSkin(System.String skinName)
		{
			// Returns early when both skin name and orientation are unchanged. Otherwise it
			// reloads the skin data for the current orientation, calls FTIControl.initFTI, reloads
			// the top and command bar background images and lays out every component again.
			lock (this)
			{
				// don't reload if skin attributes are in effect right now
				if (Util.isEqual(skinName, s_skinName) && s_viewMode == ResolutionSkinData.Display_Landscape)
					return ;
				
				// Modes 
				s_viewMode = ResolutionSkinData.Display_Landscape;
				
				m_skinHash = new javaNet.util.Hashtable();
				
				s_backgroundImageTop = null;
				s_imageCommandBar = null;
				
				s_skinName = skinName;
				
				ResolutionSkinData.inst().readSkinData2(ResolutionSkinData.Display_Landscape);
				
				FTIControl.initFTI();
				
				s_backgroundImageTop = getSkinImage(ResolutionSkinData.background_top);
				
				// The command bar image stays null when the skin declares the bar invisible, which
				// makes adjustDimensions fall back to the bar's preferred height.
				if (ResolutionSkinData.InvisibleCommandBar == false)
				{
					s_imageCommandBar = getSkinImage(ResolutionSkinData.background_bottom);
				}
				
				adjustDimensions(true, true, true, true);
			}
		}
		
		/// <summary>Sets the status bar constraints.</summary>
		/// <param name="startX">the start x.
		/// </param>
		/// <param name="endX">the end x.
		/// </param>
		public virtual void  setStatusBarConstraints(int startX, int endX)
		{
			// Only stores the span; it takes effect at the next adjustDimensions call with
			// adjustStatus set.
			s_statusBarEndX = endX;
			s_statusBarStartX = startX;
		}
		
		/// <summary>Adjusts the dimensions of the object depending on various factors, for instance the height of the
		/// images of the current skin. For instance, the images of the current skin might define a CommandBar to be
		/// larger than the default CommandBar, in which case the empty space within the Display has to be adjusted
		/// according to the dimensions of the CommandBar image of the current skin.</summary>
		public virtual void  adjustDimensions(bool adjustStatus, bool adjustTitle, bool adjustContent, bool adjustCommandBar)
		{
			// Does nothing until resolution data is available. Heights are computed even when the
			// matching flag is false, because the content rectangle depends on them; the flags
			// only decide which components are resized.
			if (ResolutionSkinData.dataIsAvailable())
			{
				int statusHeight = 0;
				
				if ((m_status != null) && m_fullScreen)
				{
					// The status bar only takes height in full-screen mode, and the top background
					// image's height then overrides STATUSBAR_HEIGHT.
					statusHeight = ResolutionSkinData.STATUSBAR_HEIGHT;
					
					if (s_backgroundImageTop != null)
						statusHeight = s_backgroundImageTop.getHeight();
					
					if (adjustStatus)
					{
						int icoff = 0;

						// A non-negative GPRSIconOffset is a left inset, raised to the span's
						// start if that is larger: offset 10 with start 0 and end 240 gives x 10
						// and width 230. A negative one reserves room on the right, capped by the
						// space right of the span end.
						icoff = com.yahoo.go.util.PhoneConstants.GPRSIconOffset;
						
						if (icoff >= 0)
						{
							if (s_statusBarStartX > icoff)
								icoff = s_statusBarStartX;
							
							m_status.resize(icoff, 0, (s_statusBarEndX - icoff), statusHeight);
						}
						else
						{
							if ((ResolutionSkinData.Display_Width - s_statusBarEndX) < (- icoff))
								icoff = (- ResolutionSkinData.Display_Width) + s_statusBarEndX;
							
							m_status.resize(s_statusBarStartX + com.yahoo.go.util.PhoneConstants.StatusBarIconOffset, 0, (ResolutionSkinData.Display_Width + icoff) - com.yahoo.go.util.PhoneConstants.StatusBarIconOffset, statusHeight);
						}
					}
				}
				
				int commandBarHeight = 0;
				
				// The command bar takes no height in BBMenuStyle, or in landscape when
				// HideCMDBarOnWP is set.
				bool HideCMDBar = com.yahoo.go.util.PhoneConstants.BBMenuStyle || (com.yahoo.go.util.PhoneConstants.HideCMDBarOnWP && ResolutionSkinData.Display_Landscape);
				
				if ((m_commandBar != null) && m_fullScreen && !HideCMDBar)
				{
					// As with the status bar, the background image's height overrides the
					// preferred height; the bar sits at the bottom of getDisplayHeight(false).
					commandBarHeight = m_commandBar.getPreferredHeight();
					
					if (s_imageCommandBar != null)
						commandBarHeight = s_imageCommandBar.getHeight();
					
					if (adjustCommandBar)
					{
						m_commandBar.resize(0, ResolutionSkinData.getDisplayHeight(false) - commandBarHeight, ResolutionSkinData.Display_Width, commandBarHeight);
					}
				}
				
				// Content starts below the status bar plus NAV_CONTENT_V_DISPLACEMENT and ends
				// above the command bar: display height 320, status 20, displacement 2 and bar 30
				// give y 22 and height 268. A keep-out rectangle replaces this calculation
				// entirely.
				int contentPane = statusHeight == 0?0:statusHeight + ResolutionSkinData.NAV_CONTENT_V_DISPLACEMENT;
				
				if (adjustContent && m_content != null)
				{
					if (m_hardContentRect == null)
					{
						m_content.resize(0, contentPane, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height - contentPane - commandBarHeight);
					}
					else
					{
						m_content.resize(m_hardContentRect[0], m_hardContentRect[1], m_hardContentRect[2], m_hardContentRect[3]);
					}
				} // ende if
			}
		}

		/// <summary>Gets the image with the specified name of the current skin.</summary>
		/// <param name="name">the name of the image file including its extension, without the preceding path.
		/// </param>
		/// <returns> the requested image.
		/// </returns>
		public virtual Image getSkinImage(System.String name)
		{
			// Bypasses the image cache and reads "/<skin>/<name>" after storage; any failure, a
			// short name included, returns null.
			try
			{
				Image img = null;
				
				if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
				{
					byte[] imageByte = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + name.Substring(0, (name.Length - 4) - (0)));
					if (imageByte != null)
					{
						img = Image.createImage(imageByte, 0, imageByte.Length);
					}
				}
				
				if (img == null)
					img = Image.createImage("/" + s_skinName + "/" + name);
				
				return img;
			}
			catch (System.Exception)
			{
			}
			return null;
		}
		
		/// <summary>Fills the status bar background area and draws its bottom lines.</summary>
		/// <param name="g">the graphics context
		/// </param>
		private void  drawStatusBackgroundLanscape(javax.microedition.lcdui.Graphics g)
		{
			// Fills the status area inset by one pixel on each side, then draws a dark line
			// directly under it and a white line one pixel lower, both ending at the status span's
			// end.
			int statusBarheight = getStatus().m_height;
			
			javax.microedition.lcdui.Image img = null;

			if (img == null)
			{
				g.fillRect(1, 0, ResolutionSkinData.Display_Width - 2, getStatus().m_height);
			}
			else
			{
				g.drawImage(img, 1, 0, Graphics.TOP | Graphics.LEFT);
			}

			g.setColor(getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_dark));
			g.drawLine(0, statusBarheight, s_statusBarEndX, statusBarheight);
			
			g.setColor(0xFFFFFF);
			g.drawLine(1, statusBarheight + 1, s_statusBarEndX - 1, statusBarheight + 1);
		}
		
		/// <summary>
		/// With a no-draw band set, the background is painted only above and below it, so the
		/// band's pixels stay untouched: band y 100, height 50 clips to rows 0 to 98 and then from
		/// row 150 down, after which the full clip is restored.
		/// </summary>
		private void  paintBackground(javax.microedition.lcdui.Graphics g)
		{
			if (m_no_draw_height != 0)
			{
				g.translate(- g.getTranslateX(), - g.getTranslateY());
				g.setClip(0, 0, ResolutionSkinData.Display_Width, m_no_draw_y - 1);
				drawBackground(g);
				g.setClip(0, m_no_draw_y + m_no_draw_height, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
				drawBackground(g);
				g.setClip(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
			}
			else
			{
				drawBackground(g);
			}
		}
		
		/// <summary>
		/// With skin images the screen is filled black when RallaLin.flickrInFullscreen() is true
		/// and no loading screen runs, otherwise with the background colour; the top image is then
		/// tiled along y 0 and the command bar image along the bottom edge.
		/// </summary>
		private void  drawBackground(javax.microedition.lcdui.Graphics g)
		{
			if ((s_backgroundImageTop != null) || (ResolutionSkinData.Display_Landscape && (s_imageCommandBar != null)))
			{
				bool doFlickrInFullscreen = RallaLin.flickrInFullscreen() && (!PanelController.loadingScreenRunning());
				
				if (doFlickrInFullscreen)
				{
					g.setColor(0x000000);
				}
				else
				{
					g.setColor(ResolutionSkinData.graphics_background); // behind the gradient, usually the content color
				}
				
				g.fillRect(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
				
				// helper variables
				int opening, offset, i;

				if (getStatus() != null && s_backgroundImageTop != null)
				{
					// topImage implementation
					opening = ResolutionSkinData.Display_Width;
					offset = s_backgroundImageTop.getWidth();
					// Tiles start at x 0 and step by the image width until the display width is
					// covered, so the last tile may run past the right edge and be clipped.
					for (i = 0; i < opening; i += offset)
					{
						g.drawImage(s_backgroundImageTop, i, 0, Graphics.TOP | Graphics.LEFT);
					}
				}

				bool HideCMDBar = com.yahoo.go.util.PhoneConstants.BBMenuStyle || (com.yahoo.go.util.PhoneConstants.HideCMDBarOnWP && ResolutionSkinData.Display_Landscape);
				if ((!HideCMDBar) && getCommandBar() != null && s_imageCommandBar != null)
				{
					opening = ResolutionSkinData.Display_Width;
					offset = s_imageCommandBar.getWidth();
					for (i = 0; i < opening; i += offset)
					{
						g.drawImage(s_imageCommandBar, i, ResolutionSkinData.Display_Height - s_imageCommandBar.getHeight(), Graphics.TOP | Graphics.LEFT);
					}
				}
				
				// reset color
				g.setColor(0xFFFFFF);
				return ;
			}
			
			try
			{
				// Without skin images the whole screen gets a plain fill, white if the background
				// colour cannot be set.
				g.setColor(ResolutionSkinData.graphics_background);
			}
			catch (System.Exception)
			{
				g.setColor(0xFFFFFF);
				
			}
			
			g.fillRect(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
		}

		
		/// <summary>
		/// Moves the origin to the overlay's corner and, unless the frame is -1, draws the frame
		/// FRAME_BORDER_WIDTH pixels outside the overlay before painting it.
		/// </summary>
		private static void  drawOverlay(javax.microedition.lcdui.Graphics g)
		{
			if (SkinManager.s_Overlay != null)
			{
				g.translate(SkinManager.s_Overlay.m_x - g.getTranslateX(), SkinManager.s_Overlay.m_y - g.getTranslateY());
				
				if (s_OverlayFrame != - 1)
				{
					drawBoxEx(g, - FRAME_BORDER_WIDTH, - FRAME_BORDER_WIDTH, SkinManager.s_Overlay.m_width + 2 * FRAME_BORDER_WIDTH, SkinManager.s_Overlay.m_height + 2 * FRAME_BORDER_WIDTH, s_OverlayFrame);
				}
				
				SkinManager.s_Overlay.paint(g);
			}
		}
		
		
		/// <summary>Paints the display.</summary>
		/// <param name="screen">the graphics context to which we want to draw.
		/// </param>
		public override void  paint(javax.microedition.lcdui.Graphics screen)
		{
			if (PhoneConstants.BB_RegisterTBAsynchron && !m_bbRegistered)
			{
				m_bbRegistered = true;
			}
			
			try
			{
				// During a resolution switch only the splash background is drawn. The first paint
				// after sizeChanged draws it without a logo and requests another repaint; later
				// paints show the logo until the switch thread clears the flag.
				if (s_resolutionSwitchInProgress)
				{
					if (m_reStartPaintForResolutionSwitch)
					{
						m_reStartPaintForResolutionSwitch = false;
						SplashScreen.inst().paintBackground(screen, getWidth(), getHeight(), null, true);
						repaint();
					}
					else
					{
						SplashScreen.inst().paintBackground(screen, getWidth(), getHeight(), m_logoForResolutionSwitch, false);
					}
					
					return ;
				}
				
				if (RallaLin.s_statusBar is StatusBarWM)
				{
					((StatusBarWM) RallaLin.s_statusBar).updateTitle();
				}
				
				// Any paint that runs while animations are paused resumes them.
				if (m_doNotRepaint)
				{
					pauseAllAnimations(false);
				}
				
				// Stored so that paintAnim and the checkAndPaint helpers draw into this call's
				// graphics.
				s_graphics = screen;
				
				// get clip area
				int[] clip = new int[4];
				clip[0] = s_graphics.getClipX();
				clip[1] = s_graphics.getClipY();
				clip[2] = s_graphics.getClipWidth();
				clip[3] = s_graphics.getClipHeight();
				
				// compare if clip area is full screen
				bool fullScreen = false;
				// A clip of exactly 0,0,1,1 skips all drawing. Any other clip is widened to the
				// display, and its original rectangle picks the mode: full screen, one queued
				// control, one animation, or a general region.
				if (clip[0] != 0 || clip[1] != 0 || clip[2] != 1 || clip[3] != 1)
				{
					s_graphics.setClip(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
					
					fullScreen = false;
					
					// compare if clip area is control
					Component control = null;
					// The queued control is taken and cleared here whether or not this paint uses
					// it, so redrawControl can queue it again.
					lock (this.m_repaintControl)
					{
						control = m_control;
						m_control = null;
					}
					
					// A display-sized clip paints everything, because the checkAndPaint helpers
					// then skip their region tests.
					if (clip[0] == 0 && clip[1] == 0 && clip[2] == ResolutionSkinData.Display_Width && clip[3] == ResolutionSkinData.Display_Height)
					{
						s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
						fullScreen = true;
						if (com.yahoo.go.util.PhoneConstants.CallSeriallyWorkaround)
						{
							RallaLin.doCallSerially();
						}
					}
					else
					{
						// general component redraw
						if (control != null && clip[0] == control.m_x && clip[1] == control.m_y && clip[2] == control.m_width && clip[3] == control.m_height)
						{
							
							// The clip equals the rectangle queued by redrawControl, so only that
							// control, its background and whatever must lie on top of it are
							// painted before returning.
							s_graphics.setClip(clip[0], clip[1], clip[2], clip[3]);
							
							// When the control is the top stacked layout a page switch is in
							// progress and its area is cleared to white instead of the skin
							// background; when it is the command bar menu the area is only
							// cleared, because the menu is painted at the end.
							bool pageSwitching = RallaLin.s_navContent.hasStackedLayouts() && control == RallaLin.s_navContent.peekComponent();
							bool menu = false;
							bool status = false;
							bool menuIsShown = m_commandBar != null && com.yahoo.go.skinui.SkinMenuBar.isMenuActive();
							
							if (!pageSwitching)
							{
								if (m_commandBar != null)
								{
									menu = m_commandBar.menuEquals(control);
								}
								if (m_status != null)
								{
									status = m_status.Equals(control);
								}
							}
							
							if (pageSwitching)
							{
								s_graphics.setColor(0xffffff);
								s_graphics.translate(clip[0] - s_graphics.getTranslateX(), clip[1] - s_graphics.getTranslateY());
								s_graphics.fillRect(0, 0, clip[2], clip[3]);
							}
							else if (menu)
							{
								int tmp_col = ResolutionSkinData.graphics_background;
								s_graphics.setColor(tmp_col);
								s_graphics.translate(clip[0] - s_graphics.getTranslateX(), clip[1] - s_graphics.getTranslateY());
								s_graphics.fillRect(0, 0, clip[2], clip[3]);
							}
							else
							{
								s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
								paintBackground(s_graphics);
							}
							
							s_graphics.translate(clip[0] - s_graphics.getTranslateX(), clip[1] - s_graphics.getTranslateY());
							if (!menu)
								control.paint(screen);
							
							s_graphics.translate(clip[0] - s_graphics.getTranslateX(), clip[1] - s_graphics.getTranslateY());
							// Under an open menu the control is dimmed, except the status bar in
							// landscape with CarouselAlignmentLandscape 1, which stays bright;
							// with no menu only the dimmed area's overlap with the clip is dimmed.
							if (!pageSwitching && !menu)
							{
								if (menuIsShown)
								{
									//this is because the carousel paint problem with different statusbar icons
									if (!status || !ResolutionSkinData.Display_Landscape || (PhoneConstants.CarouselAlignmentLandscape != 1))
									{
										dimArea(s_graphics, 0, 0, clip[2], clip[3]);
									}
								}
								else if (m_bDimmed)
								{
									int[] dimmed = intersectRegions(clip, new int[]{ m_dimmedX, m_dimmedY, m_dimmedWidth, m_dimmedHeight }) ;
									if (dimmed != null)
									{
										dimArea(s_graphics, 0, 0, dimmed[2], dimmed[3]);
									}
								}
							}
							
							// Stacked layouts and the open menu are painted again over the control
							// so it cannot cover them.
							if (!pageSwitching && RallaLin.s_navContent.hasStackedLayouts())
							{
								RallaLin.s_navContent.paintStackedLayouts(s_graphics, menuIsShown);
							}
							
							if (menuIsShown)
							{
								checkAndPaintMenu(true, clip);
							}
							
							s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
							
							s_graphics.setClip(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
							
							s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
							if (com.yahoo.go.util.PhoneConstants.CallSeriallyWorkaround)
							{
								RallaLin.doCallSerially();
							}
							return ;
						}
						
						// component in anim
						int[] animClip = checkAndPaintAnim(false, clip, true);
						
						// An exact match with a registered animation's rectangle paints only that
						// animation, then the same dimming, stacked layout and menu steps run over
						// it. With no match, or when the content area's animation declined to
						// paint, the general path below runs.
						if (animClip != null)
						{
							bool menu = m_commandBar != null && SkinMenuBar.isMenuActive();
							
							bool dimmed = false;
							if (m_bDimmed)
							{
								int[] dim = new int[]{ m_dimmedX, m_dimmedY, m_dimmedWidth, m_dimmedHeight };
								if (checkRegion(dim, clip))
								{
									dimArea(s_graphics, 0, 0, clip[2], clip[3]);
									dimmed = true;
								}
							}
							if (menu)
							{
								if (m_status != null && ResolutionSkinData.Display_Landscape && (PhoneConstants.CarouselAlignmentLandscape == 1))
								{
									// In landscape with CarouselAlignmentLandscape 1 the status
									// bar stays bright under the menu, so an animation inside it
									// is not dimmed.
									if (checkRegion(animClip, new int[]{ m_status.m_x, m_status.m_y, m_status.m_width, m_status.m_height }))
									{
										dimmed = true; //prevent
									}
								}
								if (!dimmed)
									dimArea(s_graphics, 0, 0, clip[2], clip[3]);
							}
							
							if (RallaLin.s_navContent.hasStackedLayouts() && control != RallaLin.s_navContent.peekComponent())
							{
								RallaLin.s_navContent.paintStackedLayouts(s_graphics, menu);
							}
							
							if (menu)
							{
								checkAndPaintMenu(true, clip);
							}
							
							s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
							
							if (com.yahoo.go.util.PhoneConstants.CallSeriallyWorkaround)
							{
								RallaLin.doCallSerially();
							}
							return ;
						}
					}
					
					// The background is restored for every panel: this version's carousel
					// (CarouselPanel) is a layout that paints only its own controls.
					restoreBackground(s_graphics, clip[0], clip[1], clip[2], clip[3]);
					
					// General path: after the background for the clip, status bar and content are
					// painted when they overlap the clip, or always when the whole display is
					// painted; then the overlay, and every animation overlapping the clip.
					checkAndPaintStatusBar(! fullScreen, clip);
					
					checkAndPaintContent(! fullScreen, clip);
					
					drawOverlay(s_graphics);
					
					checkAndPaintAnim(true, clip, false);
					
					s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
					
					s_graphics.setClip(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
					
					// paint the keep-out area
					if (m_hardOffContentRect != null)
					{
						// The keep-out area is painted red with a yellow outline over the content.
						s_graphics.setColor(0xFF0000);
						s_graphics.fillRect(m_hardOffContentRect[0], m_hardOffContentRect[1], m_hardOffContentRect[2], m_hardOffContentRect[3]);
						s_graphics.setColor(0xFFFF00);
						s_graphics.drawRect(m_hardOffContentRect[0], m_hardOffContentRect[1], m_hardOffContentRect[2] - 1, m_hardOffContentRect[3] - 1);
					}
					
					bool menuIsShown1 = m_commandBar != null && com.yahoo.go.skinui.SkinMenuBar.isMenuActive();
					
					// Without an open menu only the dimmed area is dimmed; stacked layouts are
					// painted on top in both cases.
					if (!menuIsShown1)
					{
						if (m_bDimmed)
						{
							s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
							dimArea(s_graphics, m_dimmedX, m_dimmedY, m_dimmedWidth, m_dimmedHeight);
						}
						
						if (RallaLin.s_navContent != null)
						{
							RallaLin.s_navContent.paintStackedLayouts(s_graphics, false);
						}
					}
					else
					{
						if (RallaLin.s_navContent != null)
						{
							RallaLin.s_navContent.paintStackedLayouts(s_graphics, false);
						}
						
						s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());

						// With the menu open everything but the command bar is dimmed, or
						// everything but the status bar at the top in landscape with
						// CarouselAlignmentLandscape 1. Display height 320 and bar height 30 give
						// a dimmed area at y 0, height 290.
						int xDimm, yDimm, heightDimm, widthDimm;
						xDimm = 0;
						yDimm = 0;
						heightDimm = ResolutionSkinData.Display_Height;
						widthDimm = ResolutionSkinData.Display_Width;

						if(ResolutionSkinData.Display_Landscape)
						{
							if(PhoneConstants.CarouselAlignmentLandscape == 1)
							{
								heightDimm -= m_status.m_height;
								yDimm += m_status.m_height;
							}
							else
							{
								heightDimm -= m_commandBar.m_height;
							}
						}
						else
						{
							heightDimm -= m_commandBar.m_height;
						}
						dimArea(s_graphics, xDimm ,yDimm, widthDimm, heightDimm);
						
					}
					
					
					// The menu is painted last so it lies over everything else.
					checkAndPaintMenu(! fullScreen, clip);
					
					s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
					
					// The caller's original clip is restored.
					s_graphics.setClip(clip[0], clip[1], clip[2], clip[3]);
				}
				
				s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
				if (PhoneConstants.CallSeriallyWorkaround)
				{
					RallaLin.doCallSerially();
				}
			}
			catch (System.ApplicationException)
			{
			}
		}
		
		
		/// <summary>
		/// Paints registered animations whose rectangle equals the clip or, when checkRegion is set
		/// and the animation's x is not -1, overlaps it. The table is first copied into the reused
		/// m_vecAnimElems, and the lock is held while painting, so registrations from other threads
		/// wait until painting ends.
		/// </summary>
		private int[] checkAndPaintAnim(bool checkRegion, int[] clip, bool returnOnFirstMatch)
		{
			lock (this.m_repaintAnimations)
			{
				m_vecAnimElems.removeAllElements();
				
				// Copy the elements first, so that the table may be changed
				// while painting the animations.
				javaNet.util.Enumeration enu = m_animationsTable.elements();
				while (enu.hasMoreElements())
				{
					m_vecAnimElems.addElement(enu.nextElement());
				}
				enu = m_vecAnimElems.elements();
				
				while (enu.hasMoreElements())
				{
					System.Object[] el = (System.Object[]) enu.nextElement();
					
					com.yahoo.go.skinui.Component component = (Component) el[0];
					int animationId = ((javaNet.lang.Integer) el[1]).intValue();
					
					int[] animationCoordinates = component.getAnimationCoordinates(animationId);
					
					if ((checkRegion && animationCoordinates[0] != - 1 && isRegionInRegion(animationCoordinates, clip)) || (clip[0] == animationCoordinates[0] && clip[1] == animationCoordinates[1] && clip[2] == animationCoordinates[2] && clip[3] == animationCoordinates[3]))
					{
						int[] animClipRegion = animationCoordinates;
						
						// A no-draw band is cut out of the animation's rectangle: animation y 80,
						// height 40 against band y 100, height 50 leaves y 80, height 20. If the
						// band covers all of it, the scan stops and null is returned.
						if (m_no_draw_height != 0)
						{
							int[] reg = subtractRegionsByY(animationCoordinates, new int[]{ 0, m_no_draw_y, ResolutionSkinData.Display_Width, m_no_draw_height });
							if (reg[3] == 0)
							{
								return null;
							}
							animClipRegion = reg;
						}
						
						// The clip is set to the remaining region and the origin moves to the
						// animation's corner, so the component draws in its own coordinates.
						s_graphics.translate(- s_graphics.getTranslateX(), - s_graphics.getTranslateY());
						s_graphics.setClip(animClipRegion[0], animClipRegion[1], animClipRegion[2], animClipRegion[3]);
						s_graphics.translate(animationCoordinates[0] - s_graphics.getTranslateX(), animationCoordinates[1] - s_graphics.getTranslateY());

						// A content-area animation that declines to paint makes the result null,
						// and paint() then falls back to its general path.
						if (!component.paintAnim(animationId, s_graphics))
						{
							if (component is NavContentArea)
							{
								animClipRegion = null;
							}
						}

						if (returnOnFirstMatch)
						{
							return animClipRegion;
						}
					}
				}
			} // synchronized

			return null;

		}
		
		/// <summary>
		/// The region tested is the open menu's rectangle or, with the menu closed, the bar's own;
		/// the bar is painted from its origin and draws any open menu itself.
		/// </summary>
		private void  checkAndPaintMenu(bool checkRegion, int[] clip)
		{
			if (m_fullScreen && m_commandBar != null)
			{
				int[] mclip;

				if (SkinMenuBar.isMenuActive())
				{
					mclip = m_commandBar.getMenuCoordinates();
				}
				else
				{
					mclip = new int[4];
					mclip[0] = m_commandBar.m_x;
					mclip[1] = m_commandBar.m_y;
					mclip[2] = m_commandBar.m_width;
					mclip[3] = m_commandBar.m_height;
				}

				if (!checkRegion || isRegionInRegion(mclip, clip))
				{
					s_graphics.translate(m_commandBar.m_x - s_graphics.getTranslateX(), m_commandBar.m_y - s_graphics.getTranslateY());
					m_commandBar.paint(s_graphics);
				}
			}
		}
		
		/// <summary>
		/// The content is painted from its own origin when it overlaps the clip, or without a test
		/// when checkRegion is false.
		/// </summary>
		private void  checkAndPaintContent(bool checkRegion, int[] clip)
		{
			
			if (m_content != null)
			{
				if (!checkRegion || isComponentInRegion(m_content, clip))
				{
					s_graphics.translate(m_content.m_x - s_graphics.getTranslateX(), m_content.m_y - s_graphics.getTranslateY());
					m_content.paint(s_graphics);
				}
			}
		}
		
		/// <summary>
		/// The status bar is only painted in full-screen mode, from its own origin.
		/// </summary>
		private void  checkAndPaintStatusBar(bool checkRegion, int[] clip)
		{
			if (m_fullScreen && (m_status != null))
			{
				if (!checkRegion || (checkRegion && isComponentInRegion(m_status, clip)))
				{
					s_graphics.translate(m_status.m_x - s_graphics.getTranslateX(), m_status.m_y - s_graphics.getTranslateY());
					m_status.paint(s_graphics);
				}
			}
		}
		
		private bool isComponentInRegion(Component component, int[] region)
		{
			int[] comp = new int[4];
			comp[0] = component.m_x;
			comp[1] = component.m_y;
			comp[2] = component.m_width;
			comp[3] = component.m_height;
			return isRegionInRegion(comp, region);
		}
		
		/// <summary>
		/// Overlap test for x, y, width, height arrays. Touching edges count in x but not in y:
		/// {0,0,10,10} and {10,0,5,5} overlap, while {0,0,10,10} and {0,10,5,5} do not.
		/// </summary>
		private bool isRegionInRegion(int[] reg1, int[] reg2)
		{
			int reg1x2, reg1y2, reg2x2, reg2y2;
			reg1x2 = reg1[0] + reg1[2];
			reg1y2 = reg1[1] + reg1[3];
			reg2x2 = reg2[0] + reg2[2];
			reg2y2 = reg2[1] + reg2[3];
			
			return (reg1[0] <= reg2x2 && reg2[0] <= reg1x2 && reg1[1] < reg2y2 && reg2[1] < reg1y2);
		}

		/// <summary>
		/// Removes reg2's vertical span from reg1 and keeps one part: reg1 unchanged when they do
		/// not overlap, all zeros when reg2 contains it, the part above reg2 when reg1 starts
		/// higher, else the part below. reg1 {0,150,240,50} minus reg2 {0,100,240,80} gives
		/// {0,180,240,20}.
		/// </summary>
		public virtual int[] subtractRegionsByY(int[] reg1, int[] reg2)
		{
			if (!isRegionInRegion(reg1, reg2))
				return reg1;
			
			if (checkRegion(reg1, reg2))
				return new int[]{ 0, 0, 0, 0 };
			
			int y = 0;
			int height = 0;
			
			if (reg1[1] < reg2[1])
			{
				y = reg1[1];
				height = System.Math.Abs(reg1[1] - reg2[1]);
			}
			else
			{
				y = reg2[1] + reg2[3];
				height = reg1[1] + reg1[3] - y;
			}
			
			int[] rtnd = new int[]{ reg1[0], y, reg1[2], height };
			return rtnd;
		}
		
		/// <summary>
		/// Returns the overlap rectangle, or null when there is none. Edges come from arithmetic
		/// rather than Min and Max: {10,10,100,100} and {50,60,100,100} become corners 10..110 and
		/// 60..160 in y, so the end is 160 - 50 = 110 and the start 10 + 50 = 60, giving
		/// {50,60,60,50}.
		/// </summary>
		public virtual int[] intersectRegions(int[] reg1, int[] reg2)
		{
			if (!isRegionInRegion(reg1, reg2))
				return null;
			
			int[] reg1C = convertCoordinates(reg1);
			int[] reg2C = convertCoordinates(reg2);
			
			int height = System.Math.Abs(reg1C[3] - reg2C[3]);
			int endY = System.Math.Max(reg1C[3], reg2C[3]) - height;
			int width = System.Math.Abs(reg1C[2] - reg2C[2]);
			int endX = System.Math.Max(reg1C[2], reg2C[2]) - width;
			
			height = System.Math.Abs(reg1C[1] - reg2C[1]);
			int beginY = System.Math.Min(reg1C[1], reg2C[1]) + height;
			width = System.Math.Abs(reg1C[0] - reg2C[0]);
			int beginX = System.Math.Min(reg1C[0], reg2C[0]) + width;
			
			int[] tmpReg = new int[4];
			tmpReg[0] = beginX;
			tmpReg[1] = beginY;
			tmpReg[2] = endX - beginX;
			tmpReg[3] = endY - beginY;
			return tmpReg;
		}
		
		/// <summary>
		/// Turns x, y, width, height into x1, y1, x2, y2 with exclusive right and bottom edges.
		/// </summary>
		private int[] convertCoordinates(int[] coordinates)
		{
			int[] conv_coords = new int[4];
			conv_coords[0] = coordinates[0];
			conv_coords[1] = coordinates[1];
			conv_coords[2] = coordinates[0] + coordinates[2];
			conv_coords[3] = coordinates[1] + coordinates[3];
			return conv_coords;
		}
		
		// checks if area2 lies within area1
		private bool checkRegion(int[] area1, int[] area2)
		{
			// True when area2 lies fully inside area1, touching edges included.
			int area1x2, area1y2, area2x2, area2y2;
			area1x2 = area1[0] + area1[2];
			area1y2 = area1[1] + area1[3];
			area2x2 = area2[0] + area2[2];
			area2y2 = area2[1] + area2[3];
			
			return (area2[0] >= area1[0] && area2x2 <= area1x2 && area2[1] >= area1[1] && area2y2 <= area1y2);
		}
		
		
		/// <summary>
		/// Fills m_skinHash from the skin definition: stored text when storage is allowed (in
		/// landscape with both orientations supported the landscape record first, falling back to
		/// the normal one), otherwise skin.dat or skin_l.dat from the skin folder.
		/// </summary>
		private void  loadSkin()
		{
			lock (this)
			{
				javaNet.io.InputStream dis;
				System.String text;
				System.Char divider;
				
				dis = null;
				
				text = null;
				
				
				divider = ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR;
				
				if (RallaLin.s_rallalin.checkForDataInJarFile() == false)
				{
					// skinName is passed in setskin
					if (com.yahoo.go.util.PhoneConstants.SupportsPortraitAndLandscape)
					{
						if (ResolutionSkinData.Display_Landscape)
						{
							text = (System.String) StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_MODE2_CONFIGURATION_NAME);
						}
						if (text == null)
						{
							text = (System.String) StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_CONFIGURATION_NAME);
						}
					}
					else
					{
						text = (System.String) StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_CONFIGURATION_NAME);
					}
					
					if (text != null)
					{
						dis = new javaNet.io.ByteArrayInputStream(new javaNet.lang.String(text).getBytes());
					}
				}
				
				if (dis == null)
				{
					System.String skinFilePath = "/" + s_skinName + "/" + SKIN_DEF_FILE;
					if (PhoneConstants.SupportsPortraitAndLandscape && ResolutionSkinData.Display_Landscape)
					{
						skinFilePath = "/" + s_skinName + "/" + SKIN_LANDSCAPE_DEF_FILE;
					}
					dis = ResourceReader.getResourceAsStream(skinFilePath);
				}
				
				System.String text1 = null;
				System.String[] cmd;
				
				try
				{
					
					
					// Each record up to OUTPUT_FIELD_SEPARATOR must split into exactly two parts
					// on DATA_SEPARATOR; others are ignored.
					while ((text1 = Util.readUntilDivider(dis, divider)) != null)
					{
						if (text1 == null || text1.Trim().Length == 0)
							continue;
						
						cmd = Util.split(text1, ConfigDataParserConstants.DATA_SEPARATOR);
						
						if (cmd.Length == 2)
						{
							System.String key = cmd[0].Trim();
							System.String val = cmd[1].Trim();
							
							// Keys starting with '@' keep their value as a string, keys starting
							// with '#' are skipped, and the rest are parsed as hexadecimal
							// Integers, so a value "FF8800" is stored as 0xFF8800.
							if (key.StartsWith("@"))
							{
								m_skinHash.put(key, val);
							}
							else if (!key.StartsWith("#"))
							{
								m_skinHash.put(key, javaNet.lang.Integer.valueOf(val, 16));
							}
						}
					} // ende
					// while
				
					if (PhoneConstants.SupportsPortraitAndLandscape)
					{
						// The logo shown during a resolution switch is loaded once and kept for
						// all later switches.
						if (m_logoForResolutionSwitch == null)
						{
							m_logoForResolutionSwitch = skinImage("logo.png");
						}
					}
					
					
				}
				catch (System.IO.IOException)
				{
				}
				finally
				{
					// An IOException ends parsing but keeps what was read; the stream is closed in
					// every case.
					if (dis != null)
					{
						try
						{
							dis.close();
						}
						catch (System.IO.IOException)
						{
						}
					}
				}
			} // synchronized
		
		}
		
		/// <summary> Returns the current command set.
		/// </summary>
		public virtual javaNet.util.Vector getCurrentCommandSet()
		{
			return m_commands;
		}
		
		/// <summary>
		/// Paints the skin background inside the rectangle only, then restores the full clip and
		/// leaves the origin at the rectangle's corner; the paint() helpers set their own
		/// translation before drawing.
		/// </summary>
		public virtual void  restoreBackground(Graphics g, int x, int y, int width, int height)
		{
			g.translate(- g.getTranslateX(), - g.getTranslateY());
			g.setClip(x, y, width, height);
			paintBackground(g);
			g.setClip(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
			g.translate(x, y);
		}
		
		/// <summary>
		/// Switching to another component only marks the commands invalid; they are reloaded at the
		/// next redraw or menu key. Passing the current listener changes nothing.
		/// </summary>
		public virtual void  setCommandFocus(Component compFocus)
		{
			if (compFocus == m_commandListener)
				return ;
			
			m_commandListener = compFocus;
			
			invalidateCommands();
		}
		
		
		public virtual void  invalidateCommands()
		{
			// doLoadCommands clears this flag, reached through loadCommands from redrawScreen and
			// redrawControl, or directly on menu keys.
			m_commandsInvalid = true;
		}
		/// <summary>
		/// Behaves exactly like setCommandFocus.
		/// </summary>
		public virtual void  updateCommandsFromComponent(Component compFocus)
		{
			if (compFocus == m_commandListener)
				return ;
			
			m_commandListener = compFocus;
			
			invalidateCommands();
		}
		
		/// <summary>
		/// In BBMenuStyle nothing is loaded here; keyPressed and onTrackWheelClick call
		/// doLoadCommands directly instead.
		/// </summary>
		public virtual bool loadCommands()
		{
			if (com.yahoo.go.util.PhoneConstants.BBMenuStyle)
			{
				return false;
			}
			return doLoadCommands();
		}
		public virtual bool doLoadCommands()
		{
			// The flag is cleared before the listener check, so an invalid set without a listener
			// is dropped rather than kept for later.
			if (!m_commandsInvalid)
			{
				return false;
			}
			
			m_commandsInvalid = false;
			
			if (m_commandListener == null)
			{
				return false;
			}
			
			// The listener must be a Component, since its commands are read through that cast;
			// RallaLin then adds its global commands.
			javax.microedition.lcdui.Command[] commands = ((Component) m_commandListener).getCommands();
			
			commands = com.yahoo.go.app.RallaLin.s_rallalin.addGlobalCommands(commands);

			javax.microedition.lcdui.Command cmd = null;
			javax.microedition.lcdui.Command cmd2 = null;
			javax.microedition.lcdui.Command cmd3 = null;
			

			// The bar's three visible slots are remembered so the result can tell whether anything
			// the user sees changed.
			if (m_commandBar != null)
			{
				cmd = m_commandBar.getCommand(0);
				cmd2 = m_commandBar.getCommand(2);
				cmd3 = m_commandBar.getCommand(1);
			}
			
			removeAllCommands();
			
			if (commands == null)
			{
				updateCommands();
				return false;
			}
			else
			{
				setCommandListener(m_commandListener);
				for (int i = 0; i < commands.Length; i++)
				{
					if (commands[i] != null)
						addCommandWithoutUpdate(commands[i]);
				}
				updateCommands();
			}
			
			// check for real changes
			
			bool noChanges = true;
			
			if (m_commandBar != null)
			{
				// Returns true only when slot 0, 1 or 2 shows a different label, which is what
				// makes redrawControl repaint the bar as well.
				noChanges = compareCommandVisually(cmd3, m_commandBar.getCommand(1)) && compareCommandVisually(cmd2, m_commandBar.getCommand(2)) && compareCommandVisually(cmd, m_commandBar.getCommand(0));
			}

			return !noChanges;
		}
		
		/// <summary>
		/// Two commands look the same when both are null, both labels are null, or the labels are
		/// equal; command type and identity are not compared.
		/// </summary>
		private bool compareCommandVisually(javax.microedition.lcdui.Command cmd1, javax.microedition.lcdui.Command cmd2)
		{
			// both null means no changes
			if (cmd1 == null && cmd2 == null)
			{
				return true;
			}
			
			// one is null but not both, means changes
			if (cmd1 == null || cmd2 == null)
			{
				return false;
			}
			
			System.String label1 = cmd1.getLabel();
			System.String label2 = cmd2.getLabel();
			
			// both labels null means no changes
			if ((label1 == null && label2 == null))
			{                                                                                  
				return true;
			}
			
			// one label is null but not both,  means changes
			if (label1 == null || label2 == null)
			{
				return false;
			}
			
			return label1.Equals(label2);
		}
		
		/// <summary>Gets the framefill color for a given imgNr.</summary>
		/// <param name="frame">the number of the frame whose color scheme is in question.
		/// </param>
		/// <returns> the color of a background
		/// </returns>
		public static int getFrameFillColor(int frame)
		{
			// The selection frame has no cluster row; every other frame returns the fill colour in
			// the last slot of its row, so the cluster must already be loaded.
			if (frame == FRM_LAYOUT_SELECTION)
			{
				return ResolutionSkinData.general_Layout_SelectionFill_color;
			}
			int returnVal = inst().img_1000_off[frame - FRM_DROPDOWN_ACTIVE][inst().img_1000_off[frame - FRM_DROPDOWN_ACTIVE].Length - 1];
			return returnVal;
		}
		public static int getFrameBorderWidth(int imgNr)
		{
			// Index 4 of the frame's row is the border width in pixels, the same value drawBoxEx
			// uses.
			int[] img_init = skinImageOffset(imgNr);
			return img_init[4];
		}
		
		/// <summary> set or reset an overlay on position anchor</summary>
		/// <param name="over">component to display or null
		/// </param>
		/// <param name="anchor">the anchor for positioning ANCHOR_TOP, ANCHOR_BOTTOM
		/// </param>
		public virtual void  setOverlay(Component over, int anchor, int frame)
		{
			// null removes the overlay. ANCHOR_BOTTOM first lays the component out 1000 pixels
			// high to learn its preferred height, then sets it above the command bar: display 320,
			// preferred 60, border 8 and bar 30 give y 222. ANCHOR_TOP sets it one border below
			// the status bar.
			if (over == null)
			{
				SkinManager.s_Overlay = null;
				return ;
			}
			
			if (anchor == ANCHOR_BOTTOM)
			{
				int cmdBarHeight = 0;
				if (m_commandBar != null)
				{
					cmdBarHeight = m_commandBar.m_height;
				}
				over.resize(FRAME_BORDER_WIDTH, 0, ResolutionSkinData.Display_Width - (2 * FRAME_BORDER_WIDTH), 1000);
				setOverlay(over, FRAME_BORDER_WIDTH, ResolutionSkinData.Display_Height - over.getPreferredHeight() - FRAME_BORDER_WIDTH - cmdBarHeight, - 1, - 1, frame);
				return ;
			}
			
			if (anchor == ANCHOR_TOP)
			{
				int statusbarHeight = 0;
				if (m_status != null)
				{
					statusbarHeight = m_status.m_height;
				}
				setOverlay(over, 0, statusbarHeight + FRAME_BORDER_WIDTH, - 1, - 1, frame);
				return ;
			}
		}
		
		
		/// <summary> set or reset an overlay</summary>
		/// <param name="over">component to display or null
		/// </param>
		/// <param name="x">x
		/// </param>
		/// <param name="y">y
		/// </param>
		/// <param name="w">w
		/// </param>
		/// <param name="h">h
		/// </param>
		public virtual void  setOverlay(Component over, int x, int y, int w, int h, int frame)
		{
			// A width of -1 means display width minus both borders and also forces x to
			// FRAME_BORDER_WIDTH; a height of -1 lays the component out 1000 pixels high and takes
			// its preferred height. Only one overlay exists, so a new call replaces the old one.
			if (over == null)
			{
				SkinManager.s_Overlay = null;
				return ;
			}
			
			// Set optional parameter w default value
			if (w == - 1)
			{
				w = ResolutionSkinData.Display_Width - (2 * FRAME_BORDER_WIDTH);
				x = FRAME_BORDER_WIDTH;
			}
			
			// Set optional parameter h default value
			if (h == - 1)
			{
				// Set maximum height
				over.resize(x, y, w, 1000);
				// And determine required height
				h = over.getPreferredHeight();
			}
			
			over.resize(x, y, w, h);
			SkinManager.s_Overlay = over;
			
			s_OverlayFrame = frame;
		
		}
		
		/// <summary>
		/// With the menu open every point counts as dimmed; otherwise the point must lie in the
		/// dimming rectangle, edges included.
		/// </summary>
		public virtual bool isDimmed(int x, int y)
		{
			
			if (m_commandBar != null && SkinMenuBar.isMenuActive())
			{
				return true;
			}

			if (!m_bDimmed)
			{
				return false;
			}
			
			if (x < m_dimmedX)
			{
				return false;
			}
			if (x > m_dimmedX + m_dimmedWidth)
			{
				return false;
			}
			if (y < m_dimmedY)
			{
				return false;
			}
			if (y > m_dimmedY + m_dimmedHeight)
			{
				return false;
			}

			return true;
		}
		
		public virtual void  setDimmingArea(int x, int y, int w, int h)
		{
			// Width and height both 0 turn dimming off; any other size turns it on.
			m_dimmedX = x;
			m_dimmedY = y;
			m_dimmedHeight = h;
			m_dimmedWidth = w;

			bool bOldDimmed = m_bDimmed;
			
			m_bDimmed = (w != 0 || h != 0);
			
			if ((!m_bDimmed) && (bOldDimmed != m_bDimmed))
			{
				// Need to redraw whole screen, because this can be caused by mouse up outside of menu, while menu fadeout
				// is still in progress. We just want to avoid the cut of our commandbar in corners
				
				lock (this.m_repaintControl)
				{
					m_doCompleteRedraw = true;
				}
			}
		}
		
		public virtual void  setKeyListener(IKeyListener listener)
		{
			// The listener sees key presses and repeats before the focused component, and pointer
			// presses before it as well.
			m_keyListener = listener;
		}
		
		public virtual IKeyListener getKeyListener()
		{
			return m_keyListener;
		}
		
		/// <summary>
		/// Runnable that sizeChanged hands to RallaLin.callSeriallyWorkaround; its run starts a
		/// separate thread that performs the orientation switch.
		/// </summary>
		internal class ResolutionSwitchTimerTask : IThreadRunnable
		{
			private void  InitBlock(SkinManager enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private SkinManager enclosingInstance;
			public SkinManager Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			public ResolutionSwitchTimerTask(SkinManager enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			public virtual void  run()
			{
				// Priority 3 and a thread log entry are set before the start; the thread removes
				// its log entry when done.
				SupportClass.ThreadClass th2 = new ResolutionSwitchThread(this, "ResSwitch");
				th2.setPriority(3);
				RallaLin.logThreadActivity(th2, true);
				th2.Start();
			}
			
			private class ResolutionSwitchThread : SupportClass.ThreadClass
			{
				private void  InitBlock(SkinManager.ResolutionSwitchTimerTask enclosingInstance)
				{
					this.enclosingInstance = enclosingInstance;
				}
				private SkinManager.ResolutionSwitchTimerTask enclosingInstance;
				public SkinManager.ResolutionSwitchTimerTask Enclosing_Instance
				{
					get
					{
						return enclosingInstance;
					}
					
				}
				internal ResolutionSwitchThread(SkinManager.ResolutionSwitchTimerTask enclosingInstance, System.String Param1):base(Param1)
				{
					InitBlock(enclosingInstance);
				}
				public override void  run()
				{
					try
					{
						// The carousel's animations are removed for good; all others are only
						// paused and resumed in the finally block.
						if (PanelController.smGetActiveWidgetId().Equals("rallalin-carousel"))
						{
							Enclosing_Instance.Enclosing_Instance.unregisterAllAnimations();
						}
						else
						{
							Enclosing_Instance.Enclosing_Instance.pauseAllAnimations(true);
						}
						
						// Remembers the selection to restore after the reload: the first
						// selectable item when it is a line edit, or a dropdown whose header is
						// one, otherwise the selected index.
						int curInd = - 1;
						// remember focus
						if (RallaLin.s_navContent != null)
						{
							Component comp = RallaLin.s_navContent.getContent();
							if (comp != null && (comp is Layout))
							{
								Layout l = (Layout) comp;
								Component item = l.elementAt(l.getNextSelectableItem(0));
								
								if (item != null && (item is LineEditControl || (item is DropDownControl2 && ((DropDownControl2) item).getDropDownHeader() is LineEditControl)))
								{
									curInd = l.getNextSelectableItem(0);
								}
								else
								{
									curInd = l.getSelectedIndex();
								}
							}
						}
						
						// Loads resolution data for the opposite of the current orientation, then
						// lets RallaLin rebuild for it.
						ResolutionSkinData.inst().readResolutionData2(! ResolutionSkinData.Display_Landscape);
						RallaLin.s_rallalin.initializeResolutionData(false);
						// The selection is restored inside an update batch, so the redraws of
						// selectItem merge into one repaint.
						if (curInd > - 1)
						{
							SkinManager.inst().startUpdate();
							try
							{
								Component comp = RallaLin.s_navContent.getContent();
								if (comp != null && (comp is Layout))
								{
									Layout l = (Layout) comp;
									Component item = l.elementAt(l.getNextSelectableItem(0));
									if (item != null)
									{
										if (item is LineEditControl || (item is DropDownControl2 && ((DropDownControl2) item).getDropDownHeader() is LineEditControl))
										{
											curInd = l.getNextSelectableItem(0);
										}
									}
									((Layout) comp).selectItem(curInd);
								}
							}
							finally
							{
								SkinManager.inst().endUpdate();
							}
						}
					}
					catch (System.Exception)
					{
					}
					finally
					{
						// Runs even after a failure: the in-progress flag is cleared so paint()
						// stops showing the splash, animations resume and the screen is repainted.
						SkinManager.s_resolutionSwitchInProgress = false;
						if (!PanelController.smGetActiveWidgetId().Equals("rallalin-carousel"))
						{
							Enclosing_Instance.Enclosing_Instance.pauseAllAnimations(false);
						}
						Enclosing_Instance.Enclosing_Instance.repaint();
						RallaLin.logThreadActivity(SupportClass.ThreadClass.Current(), false);
					}
				}
			}
		}
		
		public override void  sizeChanged(int w, int h)
		{
			// Before resolution data exists nothing happens. While the splash screen is active,
			// only a call with the current width during a switch ends it; other calls are ignored.
			if (!ResolutionSkinData.dataIsAvailable())
			{
				return ;
			}
			
			// Awful, but nothing else works on Motorola RAZR with dual screens
			if (SplashScreen.s_splashScreenIsActive)
			{
				if (ResolutionSkinData.Display_Width == w && s_resolutionSwitchInProgress)
				{
					SplashScreen.quit();
				}
				else
				{
					return ;
				}
			}
			
			// Set before the base call so that paint() shows the splash until the switch has
			// finished.
			s_resolutionSwitchInProgress = true;

			base.sizeChanged(w, h);

			// Only a width change counts as a rotation; a height-only change just repaints.
			if (ResolutionSkinData.Display_Width != w)
			{

				// With both orientations supported the switch task is created once and reused, and
				// the flag stays set until its thread finishes.
				if (PhoneConstants.SupportsPortraitAndLandscape)
				{
					// create the timer
					if (m_resolutionSwitchTask == null)
					{
						m_resolutionSwitchTask = new ResolutionSwitchTimerTask(this);
					}
					// restart the timer
					m_reStartPaintForResolutionSwitch = true; // to play the splashscreen after new loading
					RallaLin.callSeriallyWorkaround(m_resolutionSwitchTask);
					return ;
				}
				else
				{
					//Orientation is wrong for rallalin
					s_resolutionSwitchInProgress = false;
					// Without landscape support the splash screen is shown through startMode(1500)
					// if the canvas is visible; otherwise showNotify repeats the size check when
					// it reappears.
					if (m_isShown)
					{
						SplashScreen.inst().startMode(1500);
					}
					else
					{
						m_checkOrientationInShowNotifiy = true;
					}
				}

				s_resolutionSwitchInProgress = false;
			}
			else
			{
				s_resolutionSwitchInProgress = false;
				repaint();
			}
		}
		
		public static void  dimArea(javax.microedition.lcdui.Graphics g, int x, int y, int width, int height)
		{
			// Fills with a fixed ARGB colour whose alpha byte 0x7F makes it about half
			// transparent.
			fillAlphaRect(g, 0x7FE7EEF2, x, y, width, height);
		}
		
		public virtual bool onTrackWheelClick()
		{
			// With the menu open the click acts as a centre-softkey press on the bar, and false is
			// returned.
			if (m_commandBar != null)
			{
				if (SkinMenuBar.isMenuActive())
				{
					s_lastKeyPressTime = javaNet.lang.System.currentTimeMillis();
					s_lastKeyPressTimeCounter = javaNet.lang.System.CounterTimeMillis();
					s_lastGameAction = getGameAction(PhoneConstants.Softkey_Center);
					s_lastKeyCode = PhoneConstants.Softkey_Center;
					m_commandBar.onKeyPressed(PhoneConstants.Softkey_Center, getGameAction(PhoneConstants.Softkey_Center));
					return false;
				}
			}
			// Commands are loaded first because BBMenuStyle loads them lazily. The click becomes a
			// centre press and release when ITEM commands are the only ones besides BACK, CANCEL
			// and HELP, or when a dropdown has focus.
			doLoadCommands();
			javax.microedition.lcdui.Command[] okcmd = new javax.microedition.lcdui.Command[1];
			bool ok_style = getOkCommand(okcmd);
			
			bool processed = false;
			if (okcmd[0] != null && (!ok_style))
			{
				processed = true;
			}

			if (Component.s_currentFocus is DropDownControl2 || (Component.s_currentFocus is Layout && ((Layout) Component.s_currentFocus).getSelectedItem() is DropDownControl2))
			{
				processed = true;
			}
			
			if (processed)
			{
				bool handled = false;
				if (!handled)
				{
					keyPressed(PhoneConstants.Softkey_Center);
					keyReleased(PhoneConstants.Softkey_Center);
				}
			}
			else if (handleTrackWheelClick())
			{
				processed = true;
			}
			
			// When neither path took the click, the command bar menu is opened and the method
			// returns true.
			if (!processed)
			{
				if (m_commandBar != null)
				{
					m_commandBar.showMenu(true);
				}
			}
			
			return !processed;
		}
		
		public virtual bool handleCallKey()
		{
			// Part of ICommandListener; this object itself never handles the call key.
			return false;
		}
		
		public virtual void  handleDeleteKey()
		{
			// do nothing by default
		}
		
		public virtual bool handleTrackWheelClick()
		{
			// Delegates to the command listener, which must not be null here.
			return m_commandListener.handleTrackWheelClick();
		}

		private bool getOkCommand(javax.microedition.lcdui.Command[] okcmd)
		{
			// Scans the bar's command set, or this object's when there is no bar: BACK, CANCEL and
			// HELP are ignored, the last ITEM command is returned through okcmd[0], and any other
			// type makes the result true.
			bool moreCmds = false;
			javax.microedition.lcdui.Command ok = null;
			
			lock (this)
			{
				javaNet.util.Vector vec;
				if (m_commandBar != null)
					vec = m_commandBar.getCurrentCommandSet();
				else
					vec = getCurrentCommandSet();
				if (vec != null)
				{
					for (int i = 0; i < vec.size(); i++)
					{
						switch (((javax.microedition.lcdui.Command) vec.elementAt(i)).getCommandType())
						{
							
							case Command.BACK: 
							case Command.CANCEL: 
							case Command.HELP: 
							{
							//ignore those commands
								break;
							}
							
							case Command.ITEM: 
							{
								ok = (javax.microedition.lcdui.Command) vec.elementAt(i);
								break;
							}
							
							default: 
							{
								moreCmds = true;
								break;
							}
							
						}
					}
				}
			}
			// and return by reference:
			okcmd[0] = ok;
			return moreCmds;
		}

		public virtual void  onLongTrackWheelClick()
		{
			// With the menu open it acts like a centre press. Otherwise a focused component
			// flagged m_LongWheelClick runs the ITEM command directly, and every other case falls
			// back to a short click.
			if (m_commandBar != null)
			{
				if (SkinMenuBar.isMenuActive())
				{
					s_lastKeyPressTime = javaNet.lang.System.currentTimeMillis();
					s_lastKeyPressTimeCounter = javaNet.lang.System.CounterTimeMillis();
					s_lastGameAction = getGameAction(PhoneConstants.Softkey_Center);
					s_lastKeyCode = PhoneConstants.Softkey_Center;
					m_commandBar.onKeyPressed(PhoneConstants.Softkey_Center, getGameAction(PhoneConstants.Softkey_Center));
					return ;
				}
			}
			
			javax.microedition.lcdui.Command[] okcmd = new javax.microedition.lcdui.Command[1];
			getOkCommand(okcmd);
			if (Component.s_currentFocus != null)
			{
				if (Component.s_currentFocus.m_LongWheelClick)
				{
					if (okcmd[0] != null)
					{
						commandAction(okcmd[0], this);
						return ;
					}
				}
			}

			onTrackWheelClick();
		}
		
		public override void  showNotify()
		{
			// Undoes hideNotify: a rotation noticed while hidden is processed now, the sleep timer
			// is cancelled, and YUDP is restarted if the sleep task stopped it and push email is
			// enabled.
			m_isShown = true;
			
			// Check if we processed a rotation while being hidden and repaint
			if (m_checkOrientationInShowNotifiy)
			{
				sizeChanged(getWidth(), getHeight());
				m_checkOrientationInShowNotifiy = false;
			}
			
			if (!m_doNotRepaint)
			{
				repaint();
			}
			
			// kill old service timer
			if (m_sleepTimer != null)
			{
				m_sleepTimer.cancel();
			}
			
			// Shares m_SleepTimerSynchronize with SleepTimerTask, so a restart here cannot
			// interleave with its pause; the flag is cleared even when the restart throws.
			lock (this.m_SleepTimerSynchronize)
			{
				if (m_stoppedUDP == true)
				{
					try
					{
						if (RallaLin.s_rallalin.isPushEmailEnabled() == true)
						{
							YUDP.startUDP();
						}
					}
					catch (com.yahoo.go.net.YHttpException)
					{
					}
					catch (System.IO.IOException)
					{
					}
					
					m_stoppedUDP = false;
				} // ende if
			} // ende sync
			
			base.showNotify();
		}
		
		public override void  hideNotify()
		{
			// Stops key repeat and clears the last key code, then schedules SleepTimerTask on a
			// new Timer to pause YUDP after 60000 ms if the canvas is still hidden.
			removeScheduledKeyRepeater();
			s_lastKeyCode = 0; // loop escape
			m_isShown = false;
			
			if (m_sleepTimer != null)
			{
				m_sleepTimer.cancel();
				m_sleepTimer = null;
			}
			
			m_sleepTimer = new javaNet.util.Timer();
			m_sleepTimerTask = new SleepTimerTask(this);

			try
			{
				m_sleepTimer.schedule(m_sleepTimerTask, 60000);
			}
			catch (System.Exception)
			{
			}
			
			base.hideNotify();
		}
		
		public virtual void  markExclusiveAnimComp(Component comp)
		{
			s_exclusiveAnimComp = comp;
		}

		public virtual Component getExclusiveAnimComp()
		{
			return s_exclusiveAnimComp;
		}


		public virtual void  doExclusiveServicePaint()
		{
			// Forces pending repaints to complete at once unless NoServiceRepaintsCall is set.
			if (!PhoneConstants.NoServiceRepaintsCall)
			{
				serviceRepaints();
			}
		}
		
		private IKeyListener m_OneSearchHandler;
		
		
		
		public virtual void  setOneSearchHandler(IKeyListener handler)
		{
			m_OneSearchHandler = handler;
		}
		
		
		public override void  pointerDragged(int x, int y)
		{
		
			// Pointer events only count when HasPointerDevice is set; in the emulator 56 is added
			// to y before routing.
			if (PhoneConstants.HasPointerDevice)
			{
				//compensation for emulator difference
				if (RallaLin.s_isEmulator)
				{
					y += 56;
				}
				
				// Routing order: open menu, top stacked layout, focused component when the point
				// lies inside it, then the content area when y lies in its vertical span.
				if (m_commandBar != null && com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
				{
					m_commandBar.pointerDragged(x, y);
					return ;
				}
				else if (RallaLin.s_navContent.peekComponent() != null)
				{
					RallaLin.s_navContent.peekComponent().pointerDragged(x, y);
					return ;
				}
				else if (Component.s_currentFocus != null && y >= Component.s_currentFocus.m_y && y <= (Component.s_currentFocus.m_y + Component.s_currentFocus.m_height) && x > Component.s_currentFocus.m_x && x < (Component.s_currentFocus.m_x + Component.s_currentFocus.m_width))
				{
					Component.s_currentFocus.pointerDragged(x, y);
					return ;
				}
				else if (m_content != null)
				{
					if (y >= m_content.m_origY && y <= (m_content.m_origY + m_content.m_height))
					{
						m_content.pointerDragged(x, y);
					}
				}
			}
		}
		
		public override void  pointerPressed(int x, int y)
		{
			

			if (PhoneConstants.HasPointerDevice)
			{
				//compensation for emulator difference
				if (RallaLin.s_isEmulator)
				{
					y += 56;
				}
				
				// Presses in the command bar's rows are split into thirds of the bar width: with
				// width 240, x below 80 is softkey 1, below 160 the centre softkey, and the rest
				// softkey 2. This test comes before the open-menu test.
				if (m_commandBar != null)
				{
					if (y >= ResolutionSkinData.Display_Height - m_commandBar.m_height)
					{
						int widthThird = m_commandBar.m_width / 3;
						if (x < widthThird)
						{
							keyPressed(SkinMenuBar.KEY_SOFT_1);
							return ;
						}
						else if (x < widthThird * 2)
						{
							keyPressed(SkinMenuBar.KEY_SOFT_CENTER);
							return ;
						}
						else
						{
							keyPressed(SkinMenuBar.KEY_SOFT_2);
							return ;
						}
					}
					else if (com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
					{
						m_commandBar.pointerPressed(x, y);
						return ;
					}
				}
				
				// Outside the bar the order is top stacked layout, key listener, focused
				// component, then the content area.
				if (RallaLin.s_navContent.peekComponent() != null)
				{
					RallaLin.s_navContent.peekComponent().pointerPressed(x, y);
					return ;
				}
				else if (m_keyListener != null && m_keyListener.onPointerPressEvent(x, y))
				{
					return ;
				}
				else if (Component.s_currentFocus != null && y >= Component.s_currentFocus.m_y && y <= (Component.s_currentFocus.m_y + Component.s_currentFocus.m_height) && x > Component.s_currentFocus.m_x && x < (Component.s_currentFocus.m_x + Component.s_currentFocus.m_width))
				{
					Component.s_currentFocus.pointerPressed(x, y);
					return ;
				}
				else if (m_content != null)
				{
					if (y >= m_content.m_origY && y <= (m_content.m_origY + m_content.m_height))
					{
						m_content.pointerPressed(x, y);
					}
				}
			}
		}
		
		public override void  pointerReleased(int x, int y)
		{
			if (PhoneConstants.HasPointerDevice)
			{
				// The whole release is one update batch so the handlers' repaints merge; the
				// returns inside still reach endUpdate in the finally block.
				startUpdate();
				try
				{
					//compensation for emulator difference
					if (RallaLin.s_isEmulator)
					{
						y += 56;
					}
					
					if (m_commandBar != null)
					{
						// With the menu open the bar receives every release. Otherwise a release
						// in the bar's rows sends a key release only for the left third and is
						// consumed in the other two.
						if (com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
						{
							m_commandBar.pointerReleased(x, y);
							return ;
						}
						else if (y >= ResolutionSkinData.Display_Height - m_commandBar.m_height)
						{
							int widthThird = m_commandBar.m_width / 3;
							if (x < widthThird)
							{
								keyReleased(SkinMenuBar.KEY_SOFT_1);
							}
							return ;
						}
					}
					if (RallaLin.s_navContent.peekComponent() != null)
					{
						RallaLin.s_navContent.peekComponent().pointerReleased(x, y);
						return ;
					}
					else if (m_commandBar != null && y >= ResolutionSkinData.Display_Height - m_commandBar.m_height)
					{
						if (com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
						{
							m_commandBar.pointerReleased(x, y);
							return ;
						}
					}
					else if (Component.s_currentFocus != null && y >= Component.s_currentFocus.m_y && y <= (Component.s_currentFocus.m_y + Component.s_currentFocus.m_height) && x > Component.s_currentFocus.m_x && x < (Component.s_currentFocus.m_x + Component.s_currentFocus.m_width))
					{
						Component.s_currentFocus.pointerReleased(x, y);
						return ;
					}
					else if (m_content != null)
					{
						if (y >= m_content.m_origY && y <= (m_content.m_origY + m_content.m_height))
						{
							m_content.pointerReleased(x, y);
							return ;
						}
					}
				}
				finally
				{
					endUpdate();
				}
			}
		}
		
		/// <summary> Important: if clearKeepOutArea was called afterwards, all coordinates set by external objects will be lost!</summary>
		public virtual void  setKeepOutArea(int rX, int rY, int rWidth, int rHeight)
		{			
			// Requires m_content. The keep-out rectangle is first clamped to the content's
			// vertical span, and the content is then confined to the larger free part above or
			// below it.
			if (rY < m_content.m_y)
			{
				rHeight -= (m_content.m_y - rY);
				rY = m_content.m_y;
			}
			
			if ((rY + rHeight) > (m_content.m_y + m_content.m_height))
			{
				rHeight = (m_content.m_y + m_content.m_height) - rY;
			}
			
			int yToContentStart = rY - m_content.m_y;
			int heigthToContentEnd = (m_content.m_y + m_content.m_height) - (rY + rHeight);
			
			
			// When neither part has any rows the call changes nothing.
			if (yToContentStart <= 0 && heigthToContentEnd <= 0)   // no space left for the content
			{                                                      
				return ;
			}

			
			
			Component component;
			
			m_hardOffContentRect = new int[]{ rX, rY, rWidth, rHeight } ;
			// Ties go to the part above. Content y 20, height 280 and keep-out y 200, height 120:
			// the keep-out is clamped to height 100, leaving 180 rows above and 0 below, so the
			// content becomes y 20, height 180.
			if (yToContentStart >= heigthToContentEnd)       // bigger area above the keep-out area
			{                                                
				m_hardContentRect = new int[]{ m_content.m_x, m_content.m_y, m_content.m_width, yToContentStart } ;
			}
			else
			{
				m_hardContentRect = new int[]{ m_content.m_x, rY + rHeight, m_content.m_width, heigthToContentEnd } ;
			}
			
			if (m_content != null)
			{
				adjustDimensions(false, false, true, false);
				// Re-selecting the current item lets the layout react to its smaller area before
				// the screen is redrawn.
				component = RallaLin.s_navContent.getContent();
				
				if (component != null && component is Layout)
				{
					Layout layout = (Layout) component;
					layout.selectItem(layout.getSelectedIndex());
				}
				
				redrawScreen();
			} // ende
			// if
		
		}
		
		public virtual void  clearKeepOutArea()
		{
			// Hides the Sip first when it is visible, then drops both rectangles, restores the
			// normal content size and reloads commands with the redraw.
			onClearKeepOutArea();
			m_hardContentRect = null;
			m_hardOffContentRect = null;
			
			if (m_content != null)
			{
				adjustDimensions(false, false, true, false);
				invalidateCommands();
				redrawScreen();
			} // ende
			// if
		}
		
		public virtual bool isKeepOutAreaActive()
		{
			return (m_hardContentRect != null);
		}
		
		private void  onClearKeepOutArea()
		{
			bool visible;
			Sip.GetVisibleState(out visible);
			
			if (visible == true)
			{
				ShowSip(false);
			}
		}

		public bool _bInsideSipChanged = false;

		public override void OnSipChanged(bool bVizible, int x, int y, int w, int h)
		{
			// Guards against re-entry: a call made while one is running returns at once.
			if (_bInsideSipChanged)
				return;

			try
			{
				_bInsideSipChanged = true;

				// The keep-out area is only set while the platform text box is visible too; every
				// other change clears it.
				if (bVizible && javax.microedition.lcdui.Display.getDisplay(null).TextBox.Visible)
				{
					setKeepOutArea(x, y, w, h);
					RallaLin.s_rallalin.onSIPEvent(0);
				}
				else
				{
					clearKeepOutArea();
				}
			}
			finally
			{
				_bInsideSipChanged = false;
			}
		}

		public virtual void  setNoDrawArea(int y, int height)
		{
			// Height 0 turns the band off; otherwise paintBackground and checkAndPaintAnim leave
			// the band's rows untouched.
			m_no_draw_y = y;
			m_no_draw_height = height;
		}
		
		public virtual int getNoDrawArea_Y()
		{
			return m_no_draw_y;
		}
		
		public virtual int getNoDrawArea_Height()
		{
			return m_no_draw_height;
		}
		
		public static System.String getSkinName(bool landscape)
		{
			// Returns fixed resource paths in the rallalin_uid folder, independent of the current
			// skin.
			System.String result = null;
			
			if (landscape)
			{
				result = "/rallalin_uid/skin_l.dat";
			}
			else
			{
				result = "/rallalin_uid/skin.dat";
			}
			
			return result;
		}
		
		public virtual com.yahoo.go.app.ICommandListener getCommandListener()
		{
			return m_commandListener;
		}
		
		private static int getImageSourceColor(int[] imageArray, int x, int y, int imageWidth)
		{
			// Samples at fixed-point coordinates with 16 fractional bits, blending the four
			// neighbours; x 0x18000 lies halfway between columns 1 and 2. Weights are sums, the
			// top-left getting (1 - fx) + (1 - fy). Colour averages only over neighbours with
			// non-zero alpha, while alpha averages over all four, so transparent neighbours fade
			// the result instead of tinting it.
			int x1 = x & 65535;
			int y1 = y & 65535;
			int x2 = (65535 - x1);
			int y2 = (65535 - y1);
			int sx = x >> 16, sx2 = ((x + 65535) >> 16);
			int sy = (y >> 16) * imageWidth, sy2 = ((y + 65535) >> 16) * imageWidth;
			
			int c0 = imageArray[sy + sx];
			int c1 = imageArray[sy + sx2];
			int c2 = imageArray[sy2 + sx];
			int c3 = imageArray[sy2 + sx2];
			
			int r = 0, g = 0, b = 0, a = 0, ta = 0, oa = 0, tmp;
			
			tmp = c0 >> 24 & 255;
			int w = x2 + y2;
			if (tmp != 0)
			{
				a += tmp * w;
				r += (c0 >> 16 & 255) * w;
				g += (c0 >> 8 & 255) * w;
				b += (c0 & 255) * w;
				ta += w;
			}
			else
			{
				oa += w;
			}
			tmp = c1 >> 24 & 255;
			w = x1 + y2;
			if (tmp != 0)
			{
				a += tmp * w;
				r += (c1 >> 16 & 255) * w;
				g += (c1 >> 8 & 255) * w;
				b += (c1 & 255) * w;
				ta += w;
			}
			else
			{
				oa += w;
			}
			tmp = c2 >> 24 & 255;
			w = x2 + y1;
			if (tmp != 0)
			{
				a += tmp * w;
				r += (c2 >> 16 & 255) * w;
				g += (c2 >> 8 & 255) * w;
				b += (c2 & 255) * w;
				ta += w;
			}
			else
			{
				oa += w;
			}
			tmp = c3 >> 24 & 255;
			w = x1 + y1;
			if (tmp != 0)
			{
				a += tmp * w;
				r += (c3 >> 16 & 255) * w;
				g += (c3 >> 8 & 255) * w;
				b += (c3 & 255) * w;
				ta += w;
			}
			else
			{
				oa += w;
			}
			
			// With all four neighbours transparent the result is 0.
			if (ta == 0)
				return 0;
			
			a /= (ta + oa);
			r /= ta;
			g /= ta;
			b /= ta;
			return (a << 24) | (r << 16) | (g << 8) | b;
		}
		
		public static int[] scaleImageArray(int[] imageArray, int imageWidth, int imageHeight, int newWidth, int newHeight)
		{
			// Nearest-neighbour scaling with 16.16 fixed-point steps; a zero or negative target
			// size yields an empty array. dx = (imageWidth << 16) / newWidth, so scaling 100 to 50
			// pixels steps 2.0 source columns, the right side counting back from the last column
			// plus one half.
			if (newWidth <= 0 || newHeight <= 0)
				return new int[0];
			
			int[] imageArrayNew = new int[newWidth * newHeight];
			int dx = ((imageWidth << 16) / newWidth);
			int dy = ((imageHeight << 16) / newHeight);
			
			int y1 = 0;
			
			int height = newWidth - 1;
			int ynw = (newHeight - 1) * newWidth;
			int nw = newWidth;
			int cy = 0;
			
			int wh = (((imageWidth - 1) << 16) + 32767);
			
			int hh = (((imageHeight - 1) << 16) + 32767);
			// y1 walks down from the top row and ynw up from the bottom row, and each pass writes
			// both rows, each from its left and right end at once.
			while (y1 < ynw)
			{
				int width = 0;
				int y3 = height;
				int cx = 0;
				int cxEnd = wh;
				
				int inwy = (cy >> 16) * imageWidth, ihhimwh =
				                                              (hh >> 16) * imageWidth;
				
				for (; width < y3; width++, y3--)
				{
					int cxx = cx >> 16;
					int c3X = cxEnd >> 16;
					
					// don't interpolate in this mode
					imageArrayNew[y1 + width] = imageArray[inwy + cxx];
					imageArrayNew[y1 + y3] = imageArray[inwy + c3X];
					imageArrayNew[ynw + width] = imageArray[ihhimwh + cxx];
					imageArrayNew[ynw + y3] = imageArray[ihhimwh + c3X];
					cx += dx;
					cxEnd -= dx;
				}
				
				// An odd width leaves one middle column that the paired loop did not reach.
				if (width == y3)
				{
					int c3Widthx = cx >> 16;
					
					imageArrayNew[y1 + width] = imageArray[inwy + c3Widthx];
					imageArrayNew[ynw + width] = imageArray[ihhimwh + c3Widthx];
				}
				cy += dy;
				hh -= dy;
				y1 += nw;
				ynw -= nw;
			}
			
			// for last [1] pixel
			if (y1 == ynw)
			{
				// An odd height leaves one middle row, filled the same way from its own source
				// row.
				int width = 0;
				int height2 = height;
				int cx = 0;
				int cxEnd = wh;
				int inwy = (cy >> 16) * imageWidth;
				
				for (; width < height2; width++, height2--)
				{
					int cxx = cx >> 16;
					int c3X = cxEnd >> 16;
					
					// don't interpolate in this mode
					imageArrayNew[y1 + width] = imageArray[inwy + cxx];
					imageArrayNew[y1 + height2] = imageArray[inwy + c3X];
					
					cx += dx;
					cxEnd -= dx;
				}
				if (width == height2)
				{
					int cxx = cx >> 16;
					imageArrayNew[y1 + width] = imageArray[inwy + cxx];
					
				}
			}
			return (imageArrayNew);
		}
		
		public static Image scaleImage(Image image, int newWidth, int newHeight)
		{
			// Reads every pixel as ARGB, scales the array and builds a new image that keeps the
			// alpha channel.
			int iw = image.getWidth();
			int ih = image.getHeight();
			int[] pixels = new int[iw * ih];
			image.getRGB(pixels, 0, iw, 0, 0, iw, ih);
			int[] newPix = scaleImageArray(pixels, iw, ih, newWidth, newHeight);
			return Image.createRGBImage(newPix, newWidth, newHeight, true);
		}
		
		public static void  transImageArray(int[] imageArray, int transColor)
		{
			// Compares whole ARGB values, so transColor must include the alpha byte: an opaque
			// magenta pixel read by getRGB is 0xFFFF00FF. Matching pixels become 0, fully
			// transparent.
			for (int i = 0, length = imageArray.Length; i < length; ++ i)
			{
				if (imageArray[i] == transColor)
				{
					imageArray[i] = 0;
				}
			}
		}
		
		public static Image transImage(Image image, int transColor)
		{
			int imageWidth = image.getWidth();
			int imageHeight = image.getHeight();
			int[] imageArray = new int[imageWidth * imageHeight];
			image.getRGB(imageArray, 0, imageWidth, 0, 0, imageWidth, imageHeight);
			transImageArray(imageArray, transColor);
			return Image.createRGBImage(imageArray, imageWidth, imageHeight, true);
		}
		
		private static void  blendImageArray(int[] imageArray, int alphaValue, int maskColor, int dontMaskColor)
		{
			// alphaValue moves into the top byte and each pixel loses its own alpha: a pixel whose
			// RGB equals maskColor keeps alpha 0, dontMaskColor becomes fully opaque and all
			// others get alphaValue. Since rgb never exceeds 0xFFFFFF, a maskColor of -1 matches
			// no pixel.
			alphaValue <<= 24;
			for (int i = 0, length = imageArray.Length; i < length; i++)
			{
				int rgb = imageArray[i] & 0xFFFFFF;
				// -1 to mask all colors
				if (maskColor != rgb)
				{
					if (dontMaskColor == rgb)
					{
						rgb |= unchecked((int) 0xFF000000);
					}
					else
					{
						rgb |= alphaValue;
					}
				}
				imageArray[i] = rgb;
			}
		}
		
		public static Image blendImage(Image image, int x_src, int y_src, int src_width, int src_height, int alphaValue, int maskColor, int dontMaskColor)
		{
			// Copies only the source rectangle, so the result is src_width by src_height.
			int[] imageArray = new int[src_width * src_height];
			image.getRGB(imageArray, 0, src_width, x_src, y_src, src_width, src_height);
			blendImageArray(imageArray, alphaValue, maskColor, dontMaskColor);
			return Image.createRGBImage(imageArray, src_width, src_height, true);
		}
		
		public static void  alphaImage(int[] source, int[] dest, int alpha)
		{
			// ANDs each pixel with alpha in the top byte and all RGB bits set: alpha 0x80 turns
			// 0xFF123456 into 0x80123456, but a pixel whose alpha is 0x7F ends with alpha 0. dest
			// must be at least as long as source.
			alpha <<= 24;
			alpha |= 0x00FFFFFF;
			for (int i = 0, length = source.Length; i < length; i++)
			{
				dest[i] = source[i] & alpha;
			}
		}
		
		public static void  drawGradient(Graphics graphics, int startColor, int endColor, int startPercent, int endPercent, int x, int y, int width, int height)
		{
			// Channels are read from the lowest byte up, so the variables named r hold bits 0 to 7
			// and b bits 16 to 23; the composition in the loop writes each back to the same
			// position.
			int c = startColor;
			int rStart = c & 0xFF;
			c >>= 8;
			int gStart = c & 0xFF;
			c >>= 8;
			int bStart = c & 0xFF;
			
			c = endColor;
			int rEnd = (c & 0xFF) - rStart;
			c >>= 8;
			int gEnd = (c & 0xFF) - gStart;
			c >>= 8;
			int bEnd = (c & 0xFF) - bStart;

			// max is the largest channel difference and becomes the number of colour bands.
			int max, tmp;
			tmp = gEnd;
			if (tmp < 0)
				tmp = - tmp;
			max = tmp;
			tmp = bEnd;
			if (tmp < 0)
				tmp = - tmp;
			if (tmp > max)
				max = tmp;
			tmp = rEnd;
			if (tmp < 0)
				tmp = - tmp;
			if (tmp > max)
				max = tmp;
			
			// If the colours differ by less than 2 in every channel, or the height is under 2, a
			// flat fill is drawn instead. The fixed end areas below can still take max to zero
			// (FTIControl's gradient fixes the whole height at endColor): then no band is drawn.
			if (max < 0x02 || height < 0x02)
			{
				graphics.setColor(startColor);
				graphics.fillRect(x, y, width, height);
				return ;
			}
			

			int steps = height;
			int yStart = y;
			int fixedYStart = - 1;
			// A start or end percentage reserves that share of the height, at least one row, for
			// the flat start or end colour, and one band fewer is drawn for each.
			if (startPercent > 0)
			{
				fixedYStart = (steps * startPercent) / 100;
				if (fixedYStart < 1)
				{
					fixedYStart = 1;
				}
				height -= fixedYStart;
				max -= 1;
			}
			
			int fixedYEnd;
			if (endPercent > 0)
			{
				fixedYEnd = (steps * endPercent) / 100;
				if (fixedYEnd < 1)
					fixedYEnd = 1;
				height -= fixedYEnd;
				max -= 1;
			}
			
			// There are never more bands than rows. yStep is the band height in 16.16 fixed point:
			// a difference of 16 in one channel over 64 rows gives 16 bands 4 rows high, each
			// changing that channel by 1.
			if (max > height)
				max = height;
			int yStep = max > 0 ? ((height << 16) / max) : 0;
			// Without a start percentage the first band's height is filled with the plain start
			// colour.
			if (fixedYStart < 0)
			{
				fixedYStart = (yStep >> 16);
			}
			graphics.setColor(startColor);
			graphics.fillRect(x, y, width, fixedYStart);
			
			y += fixedYStart;
			
			// smooth-draw start, because we're filling middle
			if (max > 0)
			{
				int yFixed = 0;
				int rDiffSum = (rEnd << 16) / max;
				int gDiffSum = (gEnd << 16) / max;
				int bDiffSum = (bEnd << 16) / max;
				// Adding 32767 makes each fixed-point value round to the nearest integer when
				// shifted; the first band already takes one colour step.
				int yFixedNext = 32767 + yStep;
				int rFixed = (rStart << 16) + 32767 + rDiffSum;
				int gFixed = (gStart << 16) + 32767 + gDiffSum;
				int bFixed = (bStart << 16) + 32767 + bDiffSum;
				
				do
				{
					
					int yStepped = (yFixedNext >> 16);
					
					// color change
					int red = bFixed & 0x00FF0000;
					int green = (gFixed >> 16) << 8;
					int blue = (rFixed >> 16);
					int col = 0x00000000;
					col |= red;
					col |= green;
					col |= blue;
					graphics.setColor(col);
					
					graphics.fillRect(x, y + yFixed, width, yStepped - yFixed);
					yFixed = yStepped;
					yFixedNext += yStep;
					rFixed += rDiffSum;
					gFixed += gDiffSum;
					bFixed += bDiffSum;
					
					max -= 1;
				}
				while (max > 0);
				
				y += yFixed;
			}
			
			// Whatever rows remain below the bands get the end colour.
			graphics.setColor(endColor);
			graphics.fillRect(x, y, width, steps - (y - yStart));
			
		}
		
		public static void  drawRegion(Graphics graphics, Image img, int src_x, int src_y, int src_width, int src_height, int x, int y)
		{
			// The drawRGB path draws in untranslated coordinates: the translation is folded into x
			// and y and restored at the end. Parts left of or above the screen are cut from the
			// source, and nothing is read when the rows miss the clip vertically.
			if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
			{
				int ox = 0;
				int oy = 0;
				
				ox = graphics.getTranslateX();
				oy = graphics.getTranslateY();
				if (ox != 0 || oy != 0)
				{
					x += ox;
					y += oy;
					graphics.translate(- ox, - oy);
				}
				if (src_width > 0 && src_height > 0)
				{
					if (x < 0)
					{
						src_x -= x;
						src_width += x;
						x = 0;
					}
					if (y < 0)
					{
						src_y -= y;
						src_height += y;
						y = 0;
					}
					if (src_width > 0 && src_height > 0)
					{
						int clip_y = graphics.getClipY();
						if (y + src_height > clip_y && y < (clip_y + graphics.getClipHeight()))
						{
							int[] img_array = new int[src_width * src_height];
							img.getRGB(img_array, 0, src_width, src_x, src_y, src_width, src_height);
							graphics.drawRGB(img_array, 0, src_width, x, y, src_width, src_height, true);
						}
					}
				}
				// restore orig translate
				if (ox != 0 || oy != 0)
				{
					graphics.translate(ox, oy);
				}
			}
			else
			{
				graphics.drawRegion(img, src_x, src_y, src_width, src_height, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
			}
		}
		
		/// <summary>
		/// Builds lines of lineWidth pixels, one per source row; image_line must hold lineWidth
		/// times the row count. A narrower line crops each row. A wider one copies the row once and
		/// then doubles it inside the line: width 16 to 100 copies 16, 16, 32 and a last 36 pixels
		/// from the line start.
		/// </summary>
		private static void  fillHLineArray(int[] image_array, int imageWidth, int imageHeight, int[] image_line, int lineWidth)
		{
			// buffered fast way
			int dest;
			int src;
			int end;
			
			if (lineWidth <= imageWidth)
			{
				dest = 0;
				src = 0;
				end = imageWidth * imageHeight;
				
				// initial line fill
				do
				{
					javaNet.lang.System.arraycopy(image_array, src, image_line, dest, lineWidth);
					dest += lineWidth;
					src += imageWidth;
				}
				while (src < end);
			}
			else
			{
				dest = 0;
				src = 0;
				end = imageWidth * imageHeight;
				
				// initial line fill
				do
				{
					int linestart = dest;
					// following copy
					int lineend = linestart + lineWidth;
					
					int fill = imageWidth;
					
					javaNet.lang.System.arraycopy(image_array, src, image_line, dest, fill);
					dest += fill;
					
					// fill until done
					for (; ((dest + fill) <= lineend); dest += fill, fill <<= 1)
					{
						javaNet.lang.System.arraycopy(image_line, linestart, image_line, dest, fill);
					}
					// fill last rest
					int fillRest = lineend - dest;
					if (fillRest > 0)
					{
						javaNet.lang.System.arraycopy(image_line, linestart, image_line, dest, fillRest);
						dest += fillRest;
					}
					src += imageWidth;
				}
				while (src < end);
			}
		}
		
		/// <summary>
		/// Repeats the whole block downwards to lineHeight rows by doubling, or crops it when it is
		/// tall enough: 8 wide, 16 high to 100 rows copies 128 pixels, then 128, 256 and a
		/// remaining 288 of 800.
		/// </summary>
		static private void  fillVLineArray(int[] image_array, int imageWidth, int imageHeight, int[] image_line, int lineHeight)
		{
			if (lineHeight <= imageHeight)
			{
				javaNet.lang.System.arraycopy(image_array, 0, image_line, 0, imageWidth * lineHeight);
			}
			else
			{
				// buffered fast way
				int dest = 0;
				int end = imageWidth * imageHeight;
				
				int max = imageWidth * lineHeight;
				javaNet.lang.System.arraycopy(image_array, 0, image_line, dest, end);
				dest = end;
				for (; dest << 1 <= max; dest <<= 1)
				{
					
					javaNet.lang.System.arraycopy(image_line, 0, image_line, dest, dest);
					
				}
				int fillRest = max - dest;
				if (fillRest > 0)
				{
					javaNet.lang.System.arraycopy(image_line, 0, image_line, dest, fillRest);
				}
			}
		}
		
		
		/// <summary>
		/// Draws one source rectangle with drawRGB after cutting off parts left of or above the
		/// screen, reusing img_array when it is large enough; the possibly new buffer is returned
		/// so later calls share it.
		/// </summary>
		private static int[] drawBoxDrawRegionForBB(Graphics graphics, int[] img_array, Image img, int src_x, int src_y, int src_width, int src_height, int x, int y)
		{
			if (x < 0)
			{
				src_x -= x;
				src_width += x;
				x = 0;
			}
			
			if (y < 0)
			{
				src_y -= y;
				src_height += y;
				y = 0;
			}

			if (src_width > 0 && src_height > 0)
			{
				int clip_y = graphics.getClipY();

				if (y + src_height > clip_y && y < (clip_y + graphics.getClipHeight()))
				{
					int needed_size = src_width * src_height;
					
					if (img_array == null || needed_size > img_array.Length)
					{
						img_array = new int[needed_size];
					}
					
					img.getRGB(img_array, 0, src_width, src_x, src_y, src_width, src_height);
					
					graphics.drawRGB(img_array, 0, src_width, x, y, src_width, src_height, true);
				}
			}

			return img_array;
		}
        
        /// <summary>
        /// Draws one horizontal edge by tiling a source strip to line_width with fillHLineArray;
        /// only the top side is clipped, and img_array and line_array must hold
        /// src_width*src_height and line_width*src_height pixels.
        /// </summary>
        private static void drawBoxDrawHLineForBB(Graphics graphics, Image img, int[] img_array, int[] line_array,
                                                  int src_x, int src_y, int src_width, int src_height, int x, int y,
                                                  int line_width)
        {
            if (y < 0)
            {
                src_y -= y;
                src_height += y;
                y = 0;

                if ( src_height <= 0 )
                {
                  return;
                }
            }

            int clip_y = graphics.getClipY();

            if (y + src_height > clip_y && y < (clip_y + graphics.getClipHeight()))
            {
                img.getRGB(img_array, 0, src_width, src_x, src_y, src_width, src_height);
                fillHLineArray(img_array, src_width, src_height, line_array, line_width);
                graphics.drawRGB(line_array, 0, line_width, x, y, line_width, src_height, true);
            }
        }
        
        /// <summary>
        /// Vertical counterpart: cuts off the part left of the screen, skips the draw when the
        /// column misses the clip, and tiles the strip down to line_height rows.
        /// </summary>
        private static void drawBoxDrawVLineForBB(Graphics graphics, Image img, int[] img_array, int[] line_array,
                                                  int src_x, int src_y, int src_width, int src_height, int x, int y,
                                                  int line_height)
        {
            if (x < 0)
            {
                src_x -= x;
                src_width += x;
                x = 0;

                if ( src_width <= 0 )
                {
                  return;
                }
            }
            
            int clip_y = graphics.getClipY();

            if (y + line_height > clip_y && y < (clip_y + graphics.getClipHeight()))
            {
                int clip_x = graphics.getClipX();
                if (x + src_width > clip_x && x < (clip_x + graphics.getClipWidth()))
                {
                    img.getRGB(img_array, 0, src_width, src_x, src_y, src_width, src_height);
                    fillVLineArray(img_array, src_width, src_height, line_array, line_height);
                    graphics.drawRGB(line_array, 0, src_width, x, y, src_width, line_height, true);
                }
            }
        }
				
        /// <summary>
        /// Draws a skin frame of the given frame number and fills its inside with the frame's fill color.
        /// </summary>
        public static void  drawBoxEx(Graphics graphics, int x, int y, int w, int h, int imgNr)
        {
            // The frame's first row is imgNr - 1000 and its second row lies half the table further
            // on: with 26 rows, frame 1004 uses rows 4 and 17. The first row's x and y locate the
            // two top corners side by side, the second row's the two bottom corners stacked.
            if (imgNr == FRM_LAYOUT_SELECTION)
            {
                graphics.setColor(ResolutionSkinData.general_Layout_SelectionFill_color);
                graphics.fillRect(x, y, w, h);
                return;
            }
            SkinManager s = SkinManager.inst();
            int[] img_init = skinImageOffset(imgNr);
            int[] img_end = skinImageOffset(imgNr + (s.img_1000_off.Length / 2));
            
            javax.microedition.lcdui.Image img = SkinManager.inst().img_1000;
            int border_width = img_init[4];
            int xb = img_init[1];
            int yb = img_init[2];
            int xe = img_end[1];
            int ye = img_end[2];

            // Edge strips are 16 pixels long: at the first row's y the bottom edge starts two
            // border widths right of its x and the top edge 16 pixels further; at the second row's
            // x the left edge starts two border widths below its y and the right edge 16 pixels
            // further.
            int middle_x = 16;
            int middle_y = 16;
            
            if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
            {
                int ox = 0;
                int oy = 0;

                ox = graphics.getTranslateX();
                oy = graphics.getTranslateY();
                // As in drawRegion, this path works in untranslated coordinates and restores the
                // translation at the end.
                if (ox != 0 || oy != 0)
                {
                    x += ox;
                    y += oy;
                    graphics.translate(-ox, -oy);
                }
                
                // One buffer serves the four corners and grows only when a region needs more.
                int[] img_array = null; // to be minimal init'ed in drawBoxDraw...
                
                // top-left corner
                img_array = drawBoxDrawRegionForBB(graphics, img_array, img, xb, yb, border_width, border_width, x, y);

                // top-right corner
                int x_right_border = x + w - border_width; 
                
                img_array = drawBoxDrawRegionForBB(graphics, img_array, img, xb + border_width, yb, border_width, border_width, x_right_border, y);

                // bottom-left corner
                int y_bottom_border = y + h - border_width;

                img_array = drawBoxDrawRegionForBB(graphics, img_array, img, xe, ye, border_width, border_width, x, y_bottom_border);

                // bottom-right corner
                img_array = drawBoxDrawRegionForBB(graphics, img_array, img, xe, ye + border_width, border_width, border_width, x_right_border, y_bottom_border);

               
                // draw horizontal lines
                int border_w2 = border_width * 2;

                int left_line_ofs = x + border_width;
                int line_w = w - 2 * border_width;

                int img_array_size = middle_x * border_width;
                int line_buffer_size = line_w * border_width;
                
                int[] line_array = null;
                
                
                const int NO_CLIPPING_DELTA = 0;
                // A line starting left of the screen is shortened by its hidden part.
                if (left_line_ofs < NO_CLIPPING_DELTA)
				{
					line_w += left_line_ofs;
					left_line_ofs = 0;
				}
				
				if (line_w > 0)
				{
                    // top
                    int x_s = xb + border_w2;
                    int x_s_middle = x_s + middle_x;

                    int y_s = y;
                    int y_end = y + h - border_width;
                    
                    if (img_array == null || img_array_size > img_array.Length ) 
                    {
                        img_array = new int[img_array_size]; 
                    }
                    
                    line_array = new int[line_buffer_size];
                    drawBoxDrawHLineForBB(graphics, img, img_array, line_array, x_s_middle, yb, middle_x, border_width, left_line_ofs, y_s, line_w);
                    drawBoxDrawHLineForBB(graphics, img, img_array, line_array, x_s, yb, middle_x, border_width, left_line_ofs, y_end, line_w);
                }

                // draw vertical lines
                int middle_line_ofs = y + border_width;
                int middle_line_h = h - 2 * border_width;

				if (middle_line_ofs < 0)
				{
					middle_line_h = middle_line_h + middle_line_ofs;
					middle_line_ofs = 0;
				}
				

				if (middle_line_h > 0)
				{
					
					// draw lines
					int y_s = ye + border_w2;
					int y_middle = y_s + middle_y;
					int left_margin = x;
					
					int right_margin = x + w - border_width;
					
					img_array_size = middle_y * border_width;
					
					int line_buffer_size_lined = middle_line_h * border_width;
					
					if (img_array == null || img_array_size > img_array.Length)
					{
						img_array = new int[img_array_size];
					}
					if (line_array == null || line_buffer_size_lined > line_array.Length)
					{
						line_array = new int[line_buffer_size_lined];
					}
					
					drawBoxDrawVLineForBB(graphics, img, img_array, line_array, xe, y_s, border_width, middle_y, left_margin, middle_line_ofs, middle_line_h);
					drawBoxDrawVLineForBB(graphics, img, img_array, line_array, xe, y_middle, border_width, middle_y, right_margin, middle_line_ofs, middle_line_h);
					
					// The inside is filled with the colour in the last slot of the frame's first
					// row.
					if (line_w > 0 && middle_line_h > 0)
					{
						// background
						int argb = s.img_1000_off[imgNr - FRM_DROPDOWN_ACTIVE][s.img_1000_off[imgNr - FRM_DROPDOWN_ACTIVE].Length - 1];
						graphics.setColor(argb);
						graphics.fillRect(x + border_width, y + border_width, line_w, middle_line_h);
					}
				}
				
				// restore orig translate
				if (ox != 0 || oy != 0)
				{
					graphics.translate(ox, oy);
				}
			}
			else
			{
				// top-left corner
				graphics.drawRegion(img, xb, yb, border_width, border_width, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
				
				// top-right corner
				int x_right_border = x + w - border_width;
				
				graphics.drawRegion(img, xb + border_width, yb, border_width, border_width, Sprite.TRANS_NONE, x_right_border, y, Graphics.TOP | Graphics.LEFT);

				// bottom-left corner
				int y_bottom_border = y + h - border_width;
				
				graphics.drawRegion(img, xe, ye, border_width, border_width, Sprite.TRANS_NONE, x, y_bottom_border, Graphics.TOP | Graphics.LEFT);
				
				// bottom-right corner
				graphics.drawRegion(img, xe, ye + border_width, border_width, border_width, Sprite.TRANS_NONE, x_right_border, y_bottom_border, Graphics.TOP | Graphics.LEFT);
				
				int border_w2 = border_width * 2;
				
				// draw horizontal lines
				int width = w - 2 * border_width;
				
				if (width > 0)
				{
					// top
					int x_pos = x + border_width;
					int x_s = xb + border_w2;
					int x_middle = x_s + middle_x;
					int top_margin = y;
					
					int bottom_margin = y + h - border_width;
					
					int x_end = x + border_width + width;
					
					int x_end_middle = x_end - middle_x;
					
					// Edges are drawn in 16-pixel tiles while a whole tile fits, then the rest
					// from the strip's start: a 40-pixel edge gets two tiles and an 8-pixel piece.
					while (x_pos <= x_end_middle)
					{
						graphics.drawRegion(img, x_middle, yb, middle_x, border_width, Sprite.TRANS_NONE, x_pos, top_margin, Graphics.TOP | Graphics.LEFT);
						graphics.drawRegion(img, x_s, yb, middle_x, border_width, Sprite.TRANS_NONE, x_pos, bottom_margin, Graphics.TOP | Graphics.LEFT);
                        x_pos = x_pos + middle_x;
					}
					
					if (x_pos < x_end)
					{
						int rest_x = x_end - x_pos;
						graphics.drawRegion(img, x_middle, yb, rest_x, border_width, Sprite.TRANS_NONE, x_pos, top_margin, Graphics.TOP | Graphics.LEFT);
						graphics.drawRegion(img, x_s, yb, rest_x, border_width, Sprite.TRANS_NONE, x_pos, bottom_margin, Graphics.TOP | Graphics.LEFT);
					}
				}
				
				// draw vertical lines
				int height = h - 2 * border_width;
				
				if (height > 0)
				{
					
					// draw lines
					int y_s = y + border_width;
					int y_src = ye + border_w2;
					int y_middle = y_src + middle_y;
					int left_margin = x;
					
					int right_margin = x + w - border_width;
					
					int y_end = y_s + height;
					
					int y_end_middle = y_end - middle_y;
					
					while (y_s <= y_end_middle)
					{
						graphics.drawRegion(img, xe, y_src, border_width, middle_y, Sprite.TRANS_NONE, left_margin, y_s, Graphics.TOP | Graphics.LEFT);
						graphics.drawRegion(img, xe, y_middle, border_width, middle_y, Sprite.TRANS_NONE, right_margin, y_s, Graphics.TOP | Graphics.LEFT);
						
                        y_s = y_s + middle_y;
					}
					
					if (y_s < y_end)
					{
						int rest_y = y_end - y_s;
						
						graphics.drawRegion(img, xe, y_src, border_width, rest_y, Sprite.TRANS_NONE, left_margin, y_s, Graphics.TOP | Graphics.LEFT);
						graphics.drawRegion(img, xe, y_middle, border_width, rest_y, Sprite.TRANS_NONE, right_margin, y_s, Graphics.TOP | Graphics.LEFT);
					}
					
					if (width > 0 && height > 0)
					{
						// background
						int argb2 = s.img_1000_off[imgNr - FRM_DROPDOWN_ACTIVE][s.img_1000_off[imgNr - FRM_DROPDOWN_ACTIVE].Length - 1];
						graphics.setColor(argb2);
						graphics.fillRect(x + border_width, y + border_width, width, height);
					}
				}
			}



		}
		
		public static void  lineRegion(Graphics graphics, Image img, int x, int y, int width)
		{
			// Tiles img across width pixels at its full height. The drawRGB path builds one buffer
			// line with fillHLineArray; the other draws whole copies plus one partial region, so a
			// 16-pixel image over 40 pixels gives two copies and an 8-pixel slice.
			if (width <= 0)
			{
				return ;
			}
			int imgWidth = img.getWidth();
			int imgHeight = img.getHeight();
			if (imgWidth <= 0 || imgHeight <= 0)
			{
				return ;
			}
			if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
			{
				bool doDraw = true;
				int src_y = 0;
				
				int ox = 0;
				int oy = 0;
				
				
				ox = graphics.getTranslateX();
				oy = graphics.getTranslateY();
				if (ox != 0 || oy != 0)
				{
					x += ox;
					y += oy;
					graphics.translate(- ox, - oy);
				}
				if (x < 0)
				{
					width += x;
					x = 0;
					if (width <= 0)
					{
						doDraw = false;
					}
				}
				if (y < 0)
				{
					src_y -= y;
					imgHeight += y;
					y = 0;
					if (imgHeight <= 0)
					{
						doDraw = false;
					}
				}
				if (doDraw)
				{
					// colormap
					int[] img_array = new int[imgWidth * imgHeight];
					img.getRGB(img_array, 0, imgWidth, 0, src_y, imgWidth, imgHeight);
					// buffered fast way
					int[] line_array = new int[width * imgHeight];
					fillHLineArray(img_array, imgWidth, imgHeight, line_array, width);
					img_array = null;
					graphics.drawRGB(line_array, 0, width, x, y, width, imgHeight, true);
				}
				// restore orig translate
				if (ox != 0 || oy != 0)
				{
					graphics.translate(ox, oy);
				}
			}
			else
			{
				int endX = x + width;
				int subX = endX - imgWidth;
				while (x <= subX)
				{
					graphics.drawImage(img, x, y, Graphics.TOP | Graphics.LEFT);
					x += imgWidth;
				}
				if (x < endX)
				{
					graphics.drawRegion(img, 0, 0, endX - x, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
				}
			}
		}
		
		public static void  fillRegion(Graphics graphics, Image img, int x, int y, int width, int height)
		{
			// Tiles img over the rectangle. When the image spans at least a quarter of the width
			// or an eighth of the height, tiles are drawn directly; otherwise one full-width strip
			// image is built and repeated downwards. A 16 by 16 image over 240 by 320 takes the
			// strip path: one 240 by 16 strip drawn 20 times.
			if (width <= 0 || height <= 0)
			{
				return ;
			}
			int imgHeight = img.getHeight();
			int imgWidth = img.getWidth();
			if (imgWidth <= 0 || imgHeight <= 0)
			{
				return ;
			}
			// optimization is only implemented in nonBBUseDrawRGBInsteadOfRegion
			bool skipSlowStuff = false;
			// With the drawRGB device flag the strip path is always taken.
			if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
			{
				skipSlowStuff = false;
				// no optimization for this path
			}
			else if (imgWidth * 4 >= width || imgHeight * 8 >= height)
			{
				// can be optimized
				skipSlowStuff = true;
			}
			
			if (skipSlowStuff)
			{
				int startX = x;
				int endX = x + width;
				int endY = y + height;
				
				int subX = endX - imgWidth;
				int subY = endY - imgHeight;
				// left top corner
				while (y <= subY)
				{
					while (x <= subX)
					{
						graphics.drawImage(img, x, y, Graphics.TOP | Graphics.LEFT);
						x += imgWidth;
					}
					if (x < endX)
					{
						graphics.drawRegion(img, 0, 0, endX - x, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
					}
					x = startX;
					y += imgHeight;
				}
				if (y < endY)
				{
					imgHeight = endY - y;
					while (x <= subX)
					{
						graphics.drawRegion(img, 0, 0, imgWidth, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
						x += imgWidth;
					}
					if (x < endX)
					{
						graphics.drawRegion(img, 0, 0, endX - x, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
					}
				}
			}
			else
			{
				bool doDraw = true;
				int ox = 0, oy = 0;
				// On devices whose drawRGB ignores translation, and on the drawRGB path, drawing
				// uses untranslated coordinates with negative origins cut off.
				if (PhoneConstants.SEDrawRGBIgnoresTranslation || PhoneConstants.BBUseDrawRGBInsteadOfRegion)
				{
					ox = graphics.getTranslateX();
					oy = graphics.getTranslateY();
					if (ox != 0 || oy != 0)
					{
						x += ox;
						y += oy;
						graphics.translate(- ox, - oy);
					}
					if (x < 0)
					{
						width += x;
						x = 0;
						if (width <= 0)
						{
							doDraw = false;
						}
					}
					if (y < 0)
					{
						height += y;
						y = 0;
						if (height <= 0)
						{
							doDraw = false;
						}
					}
				}
				if (doDraw)
				{
					int[] img_array = new int[imgWidth * imgHeight];
					img.getRGB(img_array, 0, imgWidth, 0, 0, imgWidth, imgHeight);
					
					// buffered fast way
					int[] line_array = new int[width * imgHeight];
					fillHLineArray(img_array, imgWidth, imgHeight, line_array, width);
					img_array = null;
					Image line_img = Image.createRGBImage(line_array, width, imgHeight, true);
					if (!PhoneConstants.BBUseDrawRGBInsteadOfRegion)
					{
						line_array = null;
					}
					
					int endY = y + height;
					int subY = endY - imgHeight;
					// left top corner
					while (y <= subY)
					{
						graphics.drawImage(line_img, x, y, Graphics.TOP | Graphics.LEFT);
						y += imgHeight;
					}
					// The last strip is drawn shorter to end exactly at the rectangle's bottom.
					if (y < endY)
					{
						imgHeight = endY - y;
						if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
						{
							graphics.drawRGB(line_array, 0, 0, x, y, width, imgHeight, true);
						}
						else
						{
							graphics.drawRegion(line_img, 0, 0, width, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
						}
					}
				}
				// restore orig translate
				if (ox != 0 || oy != 0)
				{
					graphics.translate(ox, oy);
				}
			}
		}
		
		public static void  fillAlphaRect(Graphics graphics, int color, int x, int y, int width, int height)
		{
			// Fills the rectangle with an ARGB colour by building a buffer of full width and at
			// most 8 rows, then drawing it down the rectangle so the platform blends it by its
			// alpha.
			if (width <= 0 || height <= 0)
			{
				return ;
			}
			bool doDraw = true;
			int ox = 0;
			int oy = 0;
			if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
			{
				ox = graphics.getTranslateX();
				oy = graphics.getTranslateY();
				if (ox != 0 || oy != 0)
				{
					x += ox;
					y += oy;
					graphics.translate(- ox, - oy);
				}
				if (x < 0)
				{
					width += x;
					x = 0;
					if (width <= 0)
					{
						doDraw = false;
					}
				}
				if (y < 0)
				{
					height += y;
					y = 0;
					if (height <= 0)
					{
						doDraw = false;
					}
				}
			}
			if (doDraw)
			{
				int imgHeight = 8; // height of the buffer image
				if (height < imgHeight)
				{
					imgHeight = height;
				}
				int imgWidth = width;
				int i = 0;
				int length = imgWidth * imgHeight;
				int[] img_array = new int[length];
				// After the first 8 pixels the buffer fills by doubling copies: width 240 and 8
				// rows make 1920 pixels, copied as 8, 16 and so on up to 512, then a rest of 896.
				int offset = 8; // first color step
				if (length < offset)
				{
					offset = length;
				}
				do
				{
					img_array[i] = color;
					i++;
				}
				while (i < offset);
				for (; (i << 1) <= length; i <<= 1)
				{
					javaNet.lang.System.arraycopy(img_array, 0, img_array, i, i);
				}
				int lengthRest = length - i;
				if (lengthRest > 0)
				{
					javaNet.lang.System.arraycopy(img_array, 0, img_array, i, lengthRest);
				}
				Image line_img = Image.createRGBImage(img_array, width, imgHeight, true);
				if (!PhoneConstants.BBUseDrawRGBInsteadOfRegion)
				{
					img_array = null;
				}
				int endY = y + height;
				int subY = endY - imgHeight;
				// left top corner
				while (y <= subY)
				{
					graphics.drawImage(line_img, x, y, Graphics.TOP | Graphics.LEFT);
					y += imgHeight;
				}
				if (y < endY)
				{
					imgHeight = endY - y;
					if (PhoneConstants.BBUseDrawRGBInsteadOfRegion)
					{
						graphics.drawRGB(img_array, 0, 0, x, y, width, imgHeight, true);
					}
					else
					{
						graphics.drawRegion(line_img, 0, 0, width, imgHeight, Sprite.TRANS_NONE, x, y, Graphics.TOP | Graphics.LEFT);
					}
				}
			}
			// restore orig translate
			if (ox != 0 || oy != 0)
			{
				graphics.translate(ox, oy);
			}
		}
		
		static SkinManager()
		{
			// Sets the frame border to 8, creates the one instance, marks the status bar span
			// unset with -1 and empties the key history. LETTER_LOW is 31, or 48 when the system
			// property useHighAsciiCodes is "1".
			FRAME_BORDER_WIDTH = 8;
			LETTER_LOW = 31;
			s_instance = new SkinManager();
			s_statusBarStartX = -1;
			s_statusBarEndX = -1;
			s_viewMode = false;
			s_Overlay = null;
			s_graphics = null;
			s_openPasionPanelMode = true;
			s_cheatPoundHistory = 0;
			s_cheatKeyHistory = new char[4];
			s_showFreeHeap = false;
			s_showDataTracking = false;
			System.String highAscii = javaNet.lang.System.getProperty("useHighAsciiCodes");
			if (highAscii != null && highAscii.Equals("1"))
			{
				LETTER_LOW = 48;
			}
		}
		
		/// <summary>
		/// Runs once, 60000 ms after hideNotify; if the canvas is still hidden it pauses YUDP and
		/// sets m_stoppedUDP so showNotify restarts it.
		/// </summary>
		private class SleepTimerTask : javaNet.util.TimerTask
		{
			private SkinManager enclosingInstance;
			public SleepTimerTask(SkinManager enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(SkinManager enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public SkinManager Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
			}
			public override void  run()
			{
				// Holds the lock shared with showNotify, so the visibility check and the pause
				// happen together.
				lock (Enclosing_Instance.m_SleepTimerSynchronize)
				{
					if (Enclosing_Instance.m_isShown)
					{
						return ;
					}
					try
					{
						YUDP.udpPause();
						Enclosing_Instance.m_stoppedUDP = true;
					}
					catch (System.IO.IOException)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// Software key repeat in two objects: a stub created with true runs on the UI timer and,
		/// on selected ticks, hands its inner repeater to RallaLin.callSeriallyWorkaround, which
		/// then calls myKeyRepeated for the last key code.
		/// </summary>
		private class KeyRepeater : javaNet.util.TimerTask
		{
			internal const int ACC_INTERVAL = 10;
			internal int counter = 0;
			internal bool hasRun = false;
			internal bool canceled = false;
			internal SkinManager.KeyRepeater serializedRepeater = null;
			/// <summary>
			/// Shared by stub and inner repeater: 1 while an inner run is pending, so ticks are
			/// neither counted nor queued until it has run.
			/// </summary>
			internal static int s_nKeyRepeatState = 0;
			
			public KeyRepeater(bool isStub)
			{
				if (isStub)
				{
					s_nKeyRepeatState = 0;
					serializedRepeater = new SkinManager.KeyRepeater(false);
				}
			}
			
			public override void  run()
			{
				// Inner repeater: runs the repeat unless cancelled and resets the shared state so
				// the stub may queue the next one.
				if (serializedRepeater == null && !canceled)
				{
					hasRun = true;
					SkinManager.inst().myKeyRepeated(SkinManager.s_lastKeyCode);
					s_nKeyRepeatState = 0;
					return ;
				}
				
				// The stub accelerates: ticks 0 to 2 are skipped, 3 to 10 fire on multiples of 3,
				// 11 to 20 on even counts, then every tick. With the 300 ms delay and 100 ms
				// period from keyPressed, and each queued repeat running before the next tick,
				// repeats come at 600, 900 and 1200 ms, every 200 ms to 2300 ms, then every 100
				// ms.
				if (s_nKeyRepeatState == 0)
				{
					bool skip = false;
					if (counter <= 2)
					{
						skip = true;
					}
					else if (counter <= ACC_INTERVAL)
					{
						if (counter % 3 != 0)
						{
							skip = true;
						}
					}
					else if (counter <= 20 && counter % 2 != 0)
					{
						skip = true;
					}
					
					if (!skip)
					{
						s_nKeyRepeatState = 1;
						RallaLin.callSeriallyWorkaround(serializedRepeater);
					}
					counter++;
				}
			}
			
			/// <summary>
			/// Cancelling the stub stops its timer and the inner repeater; the inner one only sets
			/// canceled and reports whether it had already run.
			/// </summary>
			public override bool cancel()
			{
				if (serializedRepeater != null)
				{
					base.cancel();
					return serializedRepeater.cancel();
				}
				canceled = true;
				return hasRun;
			}
		}
	}
}
