namespace com.yahoo.go.skinui
{
	using System;
	using Image = javax.microedition.lcdui.Image;
	using Canvas = javax.microedition.lcdui.Canvas;
	using Graphics = javax.microedition.lcdui.Graphics;
	using Command = javax.microedition.lcdui.Command;
	
	/// <summary>  This class implements useful functionality that is extensively used by SkinUI.
	/// Commands manipulation, options drawing.
	/// </summary>
	public class CommandEx:Command
	{
		
		//internal consts
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		
		//SoftkeyBinding
		/// <summary>
		/// Softkey bound values.
		/// </summary>
		public const int SK_DEFAULT = - 1;
		
		/// <summary>
		/// Softkey values are stored in m_boundSK; SK_DEFAULT leaves the softkey choice open.
		/// </summary>
		public const int SK_POSITIVE = 0;
		
		public const int SK_NEGATIVE = 1;
		
		public const int SK_CENTER = 2;
		//##############################
		
		//opt flags
		public const int FLAG_HIDDEN = 1;
		
		public const int FLAG_SEPARATOR = 2;
		/// <summary>
		/// Option flags are bit values, so they can be combined in setFlags.
		/// </summary>
		public const int FLAG_NOTIFICATION = 4;
		// Commands reached by their shortcut key only, under the names some callers use.
		public const int FLAG_USER_COMMAND = FLAG_HIDDEN;
		public const int FLAG_OSK_COMMAND = FLAG_HIDDEN;
		
		//shortcuts
		public const int NO_SHORTCUT = - 99999;
		
		/// <summary>
		/// The constructor that takes a component reference stores it here.
		/// </summary>
		public Object m_UserData;
		
		//the button, soft key or link to trigger the submenu is the owner
		public Component m_owner_layout;
		
		public bool m_handleAsComponentAction = false;
		public int m_boundSK = SK_DEFAULT;
		public int m_shortCut = NO_SHORTCUT;
		public int m_flags = 0;
		public Command[] m_subMenu = null;
		
		private static Image s_optionsBgImage = null;
		private static Image s_optionsGlyphImage = null;
		private static int s_GlyphWidth = 0;
		/// <summary>
		/// One cache slot per glyph: indexes 0-9 for digits, 10 for '*', 11 for '#'; this matches
		/// the glyph strip split into 12 columns.
		/// </summary>
		private static Image[] s_vecSKImages = new Image[12];
		
		public CommandEx(System.String label, Command[] submenus, int commandType, int priority, int boundSK):base(label, commandType, priority)
		{
			m_boundSK = boundSK;
			m_subMenu = submenus;
		}
		
		public CommandEx(System.String label, int commandType, int priority, int boundSK):base(label, commandType, priority)
		{
			m_boundSK = boundSK;
		}
		
		/// <summary>
		/// The form PanelController calls; m_boundSK stays at SK_DEFAULT.
		/// </summary>
		public CommandEx(System.String label, int commandType, int priority):base(label, commandType, priority)
		{
		}
		
		public CommandEx(Command cmd, int boundSK):base(cmd.getLabel(), cmd.getCommandType(), cmd.getPriority())
		{
			m_boundSK = boundSK;
		}
		
		/// <summary>
		/// This constructor leaves m_boundSK at SK_DEFAULT.
		/// </summary>
		public CommandEx(Command cmd, Component reference, bool handleAsComponent):base(cmd.getLabel(), cmd.getCommandType(), cmd.getPriority())
		{
			m_handleAsComponentAction = handleAsComponent;
			m_UserData = reference;
		}
		
		public virtual CommandEx setShortCut(int shortcut)
		{
			m_shortCut = shortcut;
			
			// Returns this so that calls can be chained.
			return this;
		}
		
		public virtual CommandEx setFlags(int flag)
		{
			m_flags = flag;
			
			return this;
		}
		
		/// <summary>  Loads a given shortcut image. Options are cached internally because to init the options
		/// screen several calls to this methods are made. The images must be disposed outside - since
		/// they are cached
		/// </summary>
		public static Image getShortCutImage(int keyCode)
		{
			Image imgKeyCode = null;
			
			if (keyCode != NO_SHORTCUT)
			{
				int shortcut = 0;
				
				// Any key not listed falls through with shortcut 0, so it uses slot 0 and the
				// first glyph; '0' is not listed either.
				switch (keyCode)
				{
					
					case '1': 
						shortcut = 1;
						break;
					
					case '2': 
						shortcut = 2;
						break;
					
					case '3': 
						shortcut = 3;
						break;
					
					case '4': 
						shortcut = 4;
						break;
					
					case '5': 
						shortcut = 5;
						break;
					
					case '6': 
						shortcut = 6;
						break;
					
					case '7': 
						shortcut = 7;
						break;
					
					case '8': 
						shortcut = 8;
						break;
					
					case '9': 
						shortcut = 9;
						break;
					
					case '#': 
						shortcut = 11;
						break;
					
					case '*': 
						shortcut = 10;
						break;
				}
				
				// A cached image is returned as is, so callers share it and must not change it.
				if (s_vecSKImages[shortcut] != null)
				{
					return s_vecSKImages[shortcut];
				}
			
				// Image not present in the vector. Load image
				try
				{
					// Skin images to use - gets cached since so that we don t have to handle continously load skin stuff
					if (s_optionsBgImage == null)
					{
						s_optionsBgImage = SkinManager.skinImage("options_button.png");
					}
					
					if (s_optionsGlyphImage == null)
					{
						s_optionsGlyphImage = SkinManager.skinImage("options_glyphs.png");
						// The glyph strip holds 12 equal columns; the width is rounded down.
						s_GlyphWidth = s_optionsGlyphImage.getWidth() / 12;
					}
					
					// If either skin image cannot be loaded, null is returned.
					if (s_optionsBgImage != null && s_optionsGlyphImage != null)
					{
						int costumeColor;
						
						if (com.yahoo.go.util.PhoneConstants.LGWAForSeveralGraphicProblems)
						{
							costumeColor = 0xF80000;
						}
						else
						{
							costumeColor = 0xFF0000;
						}
						
						int bgw = s_optionsBgImage.getWidth();
						int bgh = s_optionsBgImage.getHeight();
						
						imgKeyCode = Image.createImage(bgw, bgh);
						Graphics shortcutImgGraph = imgKeyCode.getGraphics();
						shortcutImgGraph.setColor(costumeColor);
						// The canvas is first filled with the key colour so that areas not covered
						// by the background image turn transparent later.
						shortcutImgGraph.fillRect(0, 0, bgw, bgh);
						
						shortcutImgGraph.drawImage(s_optionsBgImage, 0, 0, Graphics.LEFT|Graphics.TOP);
						
						// Calculate de glyph appropriate offset
						int glyphh = s_optionsGlyphImage.getHeight();
						
						// The glyph is centred on the button background.
						SkinManager.drawRegion(shortcutImgGraph, s_optionsGlyphImage, s_GlyphWidth * shortcut, 0, 
							s_GlyphWidth, glyphh, 
							((bgw - s_GlyphWidth) / 2), ((bgh - glyphh) / 2));
						
						// The key colour gets full alpha so it matches the pixels filled above
						// when transImage turns them transparent.
						costumeColor |= unchecked((int) 0xff000000); // Tells the costume set that this image has main
						// pixel with 0x01 alpha value.
						imgKeyCode = SkinManager.transImage(imgKeyCode, costumeColor);
						
						// Images are cached only in caching mode 2; in any other mode each call
						// builds a new image.
						if (com.yahoo.go.util.PhoneConstants.CarouselCachingMode == 2)
						{
							s_vecSKImages[shortcut] = imgKeyCode;
						}
					}
				}
				catch (System.Exception)
				{
					// Any failure while loading or drawing makes the method return null instead of
					// throwing.
					imgKeyCode = null;
				}
			}
			return imgKeyCode;
		}
	}
}
