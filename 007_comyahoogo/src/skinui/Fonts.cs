using com.yahoo.go.app;
using com.yahoo.go.util;

using javaNet.io;
using javaNet.lang;
using javaNet.util;

using javax.microedition.lcdui;
using javax.microedition.lcdui.game;

namespace com.yahoo.go.skinui
{

/// <summary> A Container-Class to get specific information about the skin-specific fonts and their colors.
/// The mechanics to find out which font to draw with, are :<br/>
/// 1. Take the ContentType of the string to be drawn. There are several standard ContentTypes, like
/// CT_NORMAL, CT_HEADER, CT_NEGATIVE... Just check the list below.<br/>
/// 2. Convert the ContentType to the corresponding FontID with the help of getSkinColor(contentType) and getSkinFont(contentType)<br/>
/// 3. Draw your text using FontID, color and create the skin-specific font using methods like getWordWrappedLines and drawSubstring.
///</summary>
public class Fonts
{
	
	private static Hashtable s_TableUni2WidthSmall = null; /* Small Font: width of a non-latin character */
	private static Hashtable s_TableUni2OffsetSmall = null; /* Small Font: x/y offset of a non-latin character */
	private static Hashtable s_TableUni2WidthMid = null; /*  Mid Font: width of a non-latin character */
	private static Hashtable s_TableUni2OffsetMid = null; /*  Mid Font: x/y offset of a non-latin character */
	private static Hashtable s_TableUni2WidthLarge = null; /*  Large Font: width of a non-latin character */
	private static Hashtable s_TableUni2OffsetLarge = null; /*  Large Font: x/y offset of a non-latin character */
	
	
	
	private static Image[] s_imFont = null; /* Keeps the fonts for regular kind of texts */
	
	/*------------------NEW NATIVE FONT STUFF--------------*/
	private static bool s_useNativeFonts = true;
	private static bool s_useNativeInput = false;
	private static bool s_useNonLatinFonts = false;
	private static int s_nativeLineSpacing = 3;
	
	/// <summary>
	/// This returns the single instance that was built when the class loaded. Its constructor
	/// forces a native-font setup.
	/// </summary>
	public static Fonts inst()
	{
		return Fonts._singleton;
	}
	
	internal const int MBOOSTER_MAX_INSTANCES = 1;
	/// <summary> An appendix that could be added, if the content of any skin-relevant string is longer than
	/// what is provided by the skin and placed in one line. Currently it is set to "..."</summary>
	public const System.String ELLIPSIS = "...";
	public const System.String INITIAL_LANGUAGE_CODE = "en";
	// default text colors
	private const int FC_ALERT = 0xCC0000;
	private const int FC_ATENUATE = 0x666666;
	private const int FC_ITEM_DATA = 0x4D4D4D;
	private const int FC_ITEM_TITLE = 0x2A61AE;
	private const int FC_HEADER = 0xFFFFFF;
	private const int FC_MODULE_ACTION = 0x0B3A87;
	private const int FC_MODULE_TITLE = 0x191919;

	private const int FC_REGULAR = 0x092379;
	
	/// <summary> font types for the new font renderer for internationalization</summary>
	public const int FT_REAL_REGULAR = 0;
	public const int FT_REAL_HEADER = 1;
	public const int FT_REAL_EMPHASIS = 2;
	public const int FT_REAL_SOFT_BOLD = 3;
	
	public const int NUM_FONT_TYPES = 4;
	// The splash screen's names for the regular and the header font, and the body text colour.
	public const int TEXT_MSUI = FT_REAL_REGULAR;
	public const int TEXT_MSUI_MEDIUM = FT_REAL_HEADER;
	public const int COLOR_BODY = CT_NORMAL;
	
	/// <summary>
	/// text color per content type, font height per font type and font type per content type
	///</summary>
	private static readonly int[] s_fontColors = new int[23];
	private static readonly int[] s_fontHeights = new int[4];
	private static readonly int[] s_fontTypes = new int[23];
	
	/// <summary> "normal" ContentType</summary>
	public const int CT_NORMAL = 0;
	public const System.String CT_NORMAL_str = "0";
	/// <summary> "header" ContentType</summary>
	public const int CT_HEADER = 1;
	public const System.String CT_HEADER_str = "1";
	/// <summary> "emphasize" ContentType</summary>
	public const int CT_EMPHASISE = 2;
	public const System.String CT_EMPHASISE_str = "2";
	/// <summary> "attenuate" ContentType</summary>
	public const int CT_ATENUATE = 3;
	public const System.String CT_ATENUATE_str = "3";
	/// <summary> "popup" ContentType</summary>
	public const int CT_POPUP = 4;
	public const System.String CT_POPUP_str = "4";
	/// <summary> "popup_header" ContentType</summary>
	public const int CT_POPUP_HEADER = 5;
	/// <summary> "menu" ContentType</summary>
	public const int CT_MENU = 6;
	/// <summary> "softkeylabel" ContentType</summary>
	public const int CT_SKLABEL = 7;
	/// <summary> "statusBar" ContentType</summary>
	public const int CT_STATUSBAR = 8;
	/// <summary> "moduleTitle" ContentType</summary>
	public const int CT_MODULE_TITLE = 9;
	/// <summary> "itemTitle" ContentType</summary>
	public const int CT_ITEM_TITLE = 10;
	/// <summary> "itemData" ContentType</summary>
	public const int CT_ITEM_DATA = 11;
	/// <summary> "viewTitle" ContentType</summary>
	public const int CT_VIEW_TITLE = 12;
	/// <summary> "alert" ContentType</summary>
	public const int CT_ALERT = 13;
	/// <summary> "moduleTitleAction" ContentType</summary>
	public const int CT_MODULE_TITLE_ACTION = 14;
	/// <summary> definition for the header description semantic type</summary>
	public const int CT_HEADER_DESCRIPTION = 15;
	/// <summary> "itemTitleEmphasise" ContentType</summary>
	public const int CT_ITEM_TITLE_EMPHASISE = 16;
	/// <summary> "negative" ContentType</summary>
	public const int CT_NEGATIVE = 17;
	/// <summary> "positive" ContentType</summary>
	public const int CT_POSITIVE = 18;
	public const int CT_EM_ATENUATE = 19;
	public const int CT_EM_ALERT = 20;
	public const int CT_EM_NEGATIVE = 21;
	public const int CT_EM_POSITIVE = 22;

	//number of Content Types needed and currently supported
	public const int NUM_CONTENT_TYPES = 23;
	
	/* internal constants */
	/* indices for index-calculation */
	private const int GREY_IDX = 0;
	private const int DKBLUE_IDX = 1;
	private const int WHITE_IDX = 2;
	private const int NUM_PRECOLORED_FONTS = 3;
	
	/* indices for additional font parameters */
	private const int LINE_SPACING_IDX = 5;
	private const int LETTER_SPACING_IDX = 6;
	
	// FONT METHOD
	public const int FONT_METHOD_DRAWING_LINES = 0;
	public const int FONT_METHOD_COLORED_PNG = 1;
	public const int FONT_METHOD_COLORED_PNG_ONLY = 2;


	// Native Font Stuff
	private static int[] s_nativeFontBaselines;
	private static int[] s_nativeFontLeadIn;
	private static javax.microedition.lcdui.Font[] s_nativeFonts;
	
	private static System.String s_language_code = INITIAL_LANGUAGE_CODE;
	
	private bool m_enableRallaLinFonts = false;
	/*------------------NEW NATIVE FONT CODE----------------*/
	
    private static Fonts _singleton = new Fonts ( ) ;

	private Fonts()
	{
		initialize(true, true);
	}

	public virtual bool nonNativeFontsReadyForInit()
	{
		bool result = true;
		System.String[] fonts = createFontIdentifier();
		for (int i = 0; i < fonts.Length; i++)
		{
			// Both sources are checked in turn. First, every font has to be in the store. If any
			// font is missing there, every font PNG has to be in the resources instead. The two
			// sources are not mixed per font.
			if (StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + fonts[i]) == null)
			{
				result = false;
				break;
			}
		} //fonts[i]
		if (result == false)
		{
			result = true;
			for (int i = 0; i < fonts.Length; i++)
			{
				if (ResourceReader.getResourceAsStream("/rallalin_uid/" + fonts[i] + ".png") == null)
				{
					result = false;
					break;
				}
			} //fonts[i]
		}
		
		return result;
	}
	/// <summary> method to initialize the skin fontsbased on their data</summary>
	public virtual void  initialize(bool useNativeFonts, bool forceCreation)
	{
		bool isFullInitialized = PhoneConstants.dataIsAvailable() && ResolutionSkinData.dataIsAvailable();
		
		// Work is only done when it is forced, when the font mode changes, or when the skin data
		// has become available since the last call. For bitmap fonts that are already loaded with
		// full data, the method returns before the state changes, which keeps the existing images.
		if (forceCreation || s_useNativeFonts != useNativeFonts || m_isFullInitialized != isFullInitialized)
		{
			// always recreate non native fonts if the variable is set
			if (!useNativeFonts && m_isFullInitialized && s_imFont != null)
			{
				return ;
			}
			s_useNativeFonts = useNativeFonts;
			m_isFullInitialized = isFullInitialized;
		}
		else
		{
			return ;
		}
		
		if (s_useNativeFonts)
		{
			initializeNativeFonts();
		}
		else
		{
			initializeRallaLinFonts();
		}
		
		// Colours and types are set after the fonts, because both depend on s_useNativeFonts, and
		// the types also depend on s_useNonLatinFonts, which setLanguageCode sets before calling
		// here.
		initializeFontColors();
		initializeFontTypes();
	}

	/// <summary> intialize the native fonts with the data stored in the skin data class</summary>
	private void  initializeNativeFonts()
	{
		s_nativeFonts = new javax.microedition.lcdui.Font[NUM_FONT_TYPES];
		s_nativeFontBaselines = new int[NUM_FONT_TYPES];
		s_nativeFontLeadIn = new int[NUM_FONT_TYPES];
		// Switching to native fonts drops all bitmap data, so a later switch back reloads
		// everything through initializeRallaLinFonts.
		s_imFont = null;
		s_mapUni2Width = null;
		s_mapUni2XOffset = null;
		s_mapUni2YOffset = null;
		s_TableUni2WidthSmall = null;
		s_TableUni2OffsetSmall = null;
		s_TableUni2WidthMid = null;
		s_TableUni2OffsetMid = null;
		s_TableUni2WidthLarge = null;
		s_TableUni2OffsetLarge = null;
		System.String[] textFonts;
		
		if (PhoneConstants.dataIsAvailable())
		{
			textFonts = 
			new System.String[]{PhoneConstants.NativeFont_Regular, 
				PhoneConstants.NativeFont_Header, 
				PhoneConstants.NativeFont_Emphasis, 
					PhoneConstants.NativeFont_SoftBold
						};
			
			// Only a positive configured spacing replaces the default of 3.
			if (PhoneConstants.NativeFont_LineSpacing > 0)
			{
				s_nativeLineSpacing = PhoneConstants.NativeFont_LineSpacing;
			}
		}
		else
		{
			textFonts = new System.String[]{
				"FACE_PROPORTIONAL|STYLE_PLAIN|SIZE_SMALL", 
				"FACE_PROPORTIONAL|STYLE_PLAIN|SIZE_SMALL", 
				"FACE_PROPORTIONAL|STYLE_BOLD|SIZE_SMALL", 
				"FACE_PROPORTIONAL|STYLE_BOLD|SIZE_SMALL"
			};
		}
		
		for (int i = 0; i < NUM_FONT_TYPES; i++)
		{
			// The spec is "FACE|STYLE|SIZE", and all three parts must be present, or the indexing
			// below throws. Unknown words fall back to proportional, plain and small.
			System.String[] fontSetupParams = Util.split(textFonts[i], '|');
			
			// FontFace
			int fontFace;
			if (fontSetupParams[0].ToUpper().Equals(WMUtils.SafeToUpper("FACE_MONOSPACE")))
			{
				fontFace = javax.microedition.lcdui.Font.FACE_MONOSPACE;
			}
			else if (fontSetupParams[0].ToUpper().Equals(WMUtils.SafeToUpper("FACE_SYSTEM")))
			{
				fontFace = javax.microedition.lcdui.Font.FACE_SYSTEM;
			}
			else
			{
				// by default FACE_PROPORTIONAL
				fontFace = javax.microedition.lcdui.Font.FACE_PROPORTIONAL;
			}
			
			// FontStyle
			int fontStyle;
			if (fontSetupParams[1].ToUpper().Equals(WMUtils.SafeToUpper("STYLE_BOLD")))
			{
				fontStyle = javax.microedition.lcdui.Font.STYLE_BOLD;
			}
			else if (fontSetupParams[1].ToUpper().Equals(WMUtils.SafeToUpper("STYLE_ITALIC")))
			{
				fontStyle = javax.microedition.lcdui.Font.STYLE_ITALIC;
			}
			else if (fontSetupParams[1].ToUpper().Equals(WMUtils.SafeToUpper("STYLE_UNDERLINED")))
			{
				fontStyle = javax.microedition.lcdui.Font.STYLE_UNDERLINED;
			}
			else
			{
				// by default STYLE_PLAIN
				fontStyle = javax.microedition.lcdui.Font.STYLE_PLAIN;
			}
			
			// FontSize
			int fontSize;
			if (fontSetupParams[2].ToUpper().Equals(WMUtils.SafeToUpper("SIZE_LARGE")))
			{
				fontSize = javax.microedition.lcdui.Font.SIZE_LARGE;
			}
			else if (fontSetupParams[2].ToUpper().Equals(WMUtils.SafeToUpper("SIZE_MEDIUM")))
			{
				fontSize = javax.microedition.lcdui.Font.SIZE_MEDIUM;
			}
			else
			{
				// by default SIZE_SMALL
				fontSize = javax.microedition.lcdui.Font.SIZE_SMALL;
			}
			
			javax.microedition.lcdui.Font font = s_nativeFonts[i] = javax.microedition.lcdui.Font.getFont(fontFace, fontStyle, fontSize);
			
			int[] lineSpacing = calcFontSpacing(font);
			// The lead-in is the empty rows above the tallest probe glyph, minus the space needed
			// above the top for accents. For example, with a top gap of 3 and an overshoot of 1,
			// the lead-in is 2. The height then drops the lead-in and the empty rows below, such
			// as 16 - 2 - 3 = 11.
			s_nativeFontLeadIn[i] = lineSpacing[0] - calcFalseTopAnchor(font);
			s_fontHeights[i] = font.getHeight() - s_nativeFontLeadIn[i] - lineSpacing[1];
			s_nativeFontBaselines[i] = calcBaseline(font) - lineSpacing[1];
		} //for
	}

	private void  initializeRallaLinFonts()
	{
		if (s_imFont != null)
			return ;
		
		System.String[] fonts = createFontIdentifier();
		
		s_nativeFonts = null;
		s_nativeFontBaselines = null;
		s_nativeFontLeadIn = null;
		s_imFont = new Image[fonts.Length * NUM_PRECOLORED_FONTS];
		// Every font gets 256 slots, indexed (fontFace << 8) + charCode, for characters up to
		// 0xFF. Slots 5 and 6 are reused for line and letter spacing, which overwrites any CSV
		// data for codes 5 and 6.
		s_mapUni2Width = new byte[fonts.Length << 8];
		s_mapUni2XOffset = new short[fonts.Length << 8];
		s_mapUni2YOffset = new short[fonts.Length << 8];
		s_TableUni2WidthSmall = new Hashtable();
		s_TableUni2OffsetSmall = new Hashtable();
		s_TableUni2WidthMid = new Hashtable();
		s_TableUni2OffsetMid = new Hashtable();
		s_TableUni2WidthLarge = new Hashtable();
		s_TableUni2OffsetLarge = new Hashtable();
		InputStream fin = null;
		
		for (int fontFace = 0; fontFace < fonts.Length; fontFace++)
		{
			int imageIndex = fontFace * NUM_PRECOLORED_FONTS;
			
			readCSVData(fontFace);
			try
			{
				/* read Png-file */
				int rlen = -1;
				int len = 0;
				byte[] rawPNG = new byte[9000];
				
				if (!RallaLin.s_rallalin.checkForDataInJarFile())
				{
					byte[] stream = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + fonts[fontFace]);
					if (stream != null)
					{
						fin = new ByteArrayInputStream(stream);
					}
				}
				
				if (fin == null)
				{
					fin = ResourceReader.getResourceAsStream("/rallalin_uid/" + fonts[fontFace] + ".png");
				}
				
				if (null == fin)
				{
					// A missing font PNG aborts the whole load. Later fonts stay null, and so does
					// s_fontHeights, while s_imFont is already non-null. Because of that, a later
					// call returns early at the null check above.
					return ;
				}
				
				do 
				{
					// input steam size is unknown, so we have to resize
					// our buffer array if it's no longer sufficient 
					if (len == rawPNG.Length)
					{
						byte[] newBuffer = new byte[rawPNG.Length * 2];
						System.Array.Copy(rawPNG, 0, newBuffer, 0, rawPNG.Length);
						rawPNG = newBuffer;
					}

					rlen = fin.read(rawPNG, len, rawPNG.Length - len);

					if (rlen > 0)
					{
						len += rlen;
					}
				}
				while (rlen >= 0);
				
				if (PhoneConstants.FontMethod == FONT_METHOD_COLORED_PNG || PhoneConstants.FontMethod == FONT_METHOD_COLORED_PNG_ONLY)
				{
					// Colourizing works on rawPNG in place. Each createImage must be called before
					// the next colourize step, because the bytes are overwritten. The dark-blue
					// image is decoded first from the original, uncoloured bytes.
					long[] crc_table = make_crc_table();
					switch (fontFace)
					{
						
						case FT_REAL_HEADER: 
							s_imFont[imageIndex + WHITE_IDX] = Image.createImage(rawPNG, 0, len);
							if (PhoneConstants.SupportsPortraitAndLandscape)
							{
								colorizeRawPNG(rawPNG, len, FC_REGULAR, crc_table);
								s_imFont[imageIndex + DKBLUE_IDX] = Image.createImage(rawPNG, 0, len);
							}
							else
							{
								s_imFont[imageIndex + DKBLUE_IDX] = s_imFont[imageIndex + WHITE_IDX];
							}
							// The header font keeps a single colour for grey. Dark blue is only
							// re-coloured to FC_REGULAR when the phone supports both orientations.
							// Otherwise all three slots share the white image.
							s_imFont[imageIndex + GREY_IDX] = s_imFont[imageIndex + WHITE_IDX];

							break;
						case FT_REAL_REGULAR:
							s_imFont[imageIndex + DKBLUE_IDX] = Image.createImage(rawPNG, 0, len);
							colorizeRawPNG(rawPNG, len, FC_HEADER, crc_table);
							s_imFont[imageIndex + WHITE_IDX] = Image.createImage(rawPNG, 0, len);
							colorizeRawPNG(rawPNG, len, FC_ATENUATE, crc_table);
							s_imFont[imageIndex + GREY_IDX] = Image.createImage(rawPNG, 0, len);

							break;
						case FT_REAL_EMPHASIS:
							s_imFont[imageIndex + DKBLUE_IDX] = Image.createImage(rawPNG, 0, len);
							colorizeRawPNG(rawPNG, len, FC_HEADER, crc_table);
							s_imFont[imageIndex + WHITE_IDX] = Image.createImage(rawPNG, 0, len);
							colorizeRawPNG(rawPNG, len, FC_ATENUATE, crc_table);
							s_imFont[imageIndex + GREY_IDX] = Image.createImage(rawPNG, 0, len);
							break;
						// Font index 3 would be soft bold, but createFontIdentifier only yields
						// three fonts, so it never reaches here.
						default: 
							break;

					}
				}
				else
				{
					s_imFont[imageIndex + WHITE_IDX] = Image.createImage(rawPNG, 0, len);
					s_imFont[imageIndex + DKBLUE_IDX] = s_imFont[imageIndex + WHITE_IDX];
					s_imFont[imageIndex + GREY_IDX] = s_imFont[imageIndex + WHITE_IDX];
				}
			}
			catch (System.IO.IOException)
			{
			}
			finally
			{
				try
				{
					if (fin != null)
					{
						fin.close();
					}
				}
				catch (System.Exception)
				{
				}
				finally
				{
					fin = null;
				}
			}
		} //fontIdentifier
		
		try
		{
			if (s_imFont != null)
			{
				// Slots are indexed as fontFace * 3 + colour index. Height is half the image minus
				// one, so a 24-pixel image gives 11. Soft bold copies regular.
				s_fontHeights[FT_REAL_EMPHASIS] = s_imFont[FT_REAL_EMPHASIS * NUM_PRECOLORED_FONTS + GREY_IDX].getHeight() / 2 - 1;
				s_fontHeights[FT_REAL_HEADER] = s_imFont[FT_REAL_HEADER * NUM_PRECOLORED_FONTS + GREY_IDX].getHeight() / 2 - 1;
				s_fontHeights[FT_REAL_REGULAR] = s_imFont[FT_REAL_REGULAR * NUM_PRECOLORED_FONTS + GREY_IDX].getHeight() / 2 - 1;
				s_fontHeights[FT_REAL_SOFT_BOLD] = s_fontHeights[FT_REAL_REGULAR];
			}
		}
		catch (System.Exception)
		{
		}
	}


	/// <summary> attention: this has to be called, otherwise the "at" and all other useful information won't be correct</summary>
	public virtual void  initializeFontColors()
	{
		if (s_useNativeFonts)
		{
			if (ResolutionSkinData.dataIsAvailable())
			{
				s_fontColors[CT_ALERT] = ResolutionSkinData.ct_alert_fontcolor;
				s_fontColors[CT_ATENUATE] = ResolutionSkinData.ct_atenuate_fontcolor;
				s_fontColors[CT_EMPHASISE] = ResolutionSkinData.ct_emphasise_fontcolor;
				s_fontColors[CT_HEADER] = ResolutionSkinData.ct_header_fontcolor;
				s_fontColors[CT_HEADER_DESCRIPTION] = ResolutionSkinData.ct_header_description_fontcolor;
				s_fontColors[CT_ITEM_DATA] = ResolutionSkinData.ct_item_data_fontcolor;
				s_fontColors[CT_ITEM_TITLE] = ResolutionSkinData.ct_item_title_fontcolor; 
				s_fontColors[CT_ITEM_TITLE_EMPHASISE] = ResolutionSkinData.ct_item_title_emphasise_fontcolor;
				s_fontColors[CT_MENU] = ResolutionSkinData.ct_menu_fontcolor;
				s_fontColors[CT_MODULE_TITLE] = ResolutionSkinData.ct_module_title_fontcolor;
				s_fontColors[CT_MODULE_TITLE_ACTION] = ResolutionSkinData.ct_module_title_action_fontcolor;
				s_fontColors[CT_NORMAL] = ResolutionSkinData.ct_normal_fontcolor;
				s_fontColors[CT_POPUP] = ResolutionSkinData.ct_popup_fontcolor;
				s_fontColors[CT_POPUP_HEADER] = ResolutionSkinData.ct_popup_header_fontcolor;
				s_fontColors[CT_SKLABEL] = ResolutionSkinData.ct_sklabel_fontcolor;
				s_fontColors[CT_STATUSBAR] = ResolutionSkinData.ct_statusbar_fontcolor;
				s_fontColors[CT_VIEW_TITLE] = ResolutionSkinData.ct_view_title_fontcolor;
				s_fontColors[CT_POSITIVE] = ResolutionSkinData.ct_normal_fontcolor;
				s_fontColors[CT_NEGATIVE] = ResolutionSkinData.ct_normal_fontcolor;
				
			}
			else
			{
				//default render for text
				s_fontColors[CT_ALERT] = FC_ALERT;
				s_fontColors[CT_ATENUATE] = FC_ATENUATE;
				s_fontColors[CT_EMPHASISE] = FC_REGULAR;
				s_fontColors[CT_HEADER] = FC_HEADER;
				s_fontColors[CT_HEADER_DESCRIPTION] = FC_HEADER;
				s_fontColors[CT_ITEM_DATA] = FC_ITEM_DATA;
				s_fontColors[CT_ITEM_TITLE] = FC_ITEM_TITLE;
				s_fontColors[CT_ITEM_TITLE_EMPHASISE] = FC_ITEM_TITLE;
				s_fontColors[CT_MENU] = FC_HEADER;
				s_fontColors[CT_MODULE_TITLE] = FC_MODULE_TITLE;
				s_fontColors[CT_MODULE_TITLE_ACTION] = FC_MODULE_ACTION;
				s_fontColors[CT_NORMAL] = FC_REGULAR;
				s_fontColors[CT_POPUP] = FC_HEADER;
				s_fontColors[CT_POPUP_HEADER] = FC_HEADER;
				s_fontColors[CT_SKLABEL] = FC_HEADER;
				s_fontColors[CT_STATUSBAR] = FC_HEADER;
				s_fontColors[CT_VIEW_TITLE] = FC_HEADER;
				s_fontColors[CT_POSITIVE] = FC_REGULAR;
				s_fontColors[CT_NEGATIVE] = FC_REGULAR;
			}
			// Str.t entries 1446 and 1447 can override the positive and negative colours. A value
			// that hex2int returns as -1 keeps the previous value.
			if (Str.t != null)
			{
				int positiveColor = Util.hex2int(Str.t[1446]);
				int negativeColor = Util.hex2int(Str.t[1447]);
				if (positiveColor != - 1)
				{
					s_fontColors[CT_POSITIVE] = positiveColor;
				}
				if (negativeColor != - 1)
				{
					s_fontColors[CT_NEGATIVE] = negativeColor;
				}
			}
		}
		else
		{
			s_fontColors[CT_ALERT] = FC_REGULAR;
			s_fontColors[CT_ATENUATE] = FC_ATENUATE;
			s_fontColors[CT_EMPHASISE] = FC_REGULAR;
			s_fontColors[CT_HEADER] = FC_HEADER;
			s_fontColors[CT_HEADER_DESCRIPTION] = FC_HEADER;
			s_fontColors[CT_ITEM_DATA] = FC_ATENUATE;
			s_fontColors[CT_ITEM_TITLE] = FC_REGULAR; 
			s_fontColors[CT_ITEM_TITLE_EMPHASISE] = FC_REGULAR;
			s_fontColors[CT_MENU] = FC_HEADER;
			s_fontColors[CT_MODULE_TITLE] = FC_ATENUATE;
			s_fontColors[CT_MODULE_TITLE_ACTION] = FC_REGULAR;
			s_fontColors[CT_NORMAL] = FC_REGULAR;
			s_fontColors[CT_POPUP] = FC_HEADER;
			s_fontColors[CT_POPUP_HEADER] = FC_HEADER;
			s_fontColors[CT_SKLABEL] = FC_HEADER;
			s_fontColors[CT_STATUSBAR] = FC_HEADER;
			s_fontColors[CT_VIEW_TITLE] = FC_HEADER;
			s_fontColors[CT_POSITIVE] = FC_REGULAR;
			s_fontColors[CT_NEGATIVE] = FC_REGULAR;
		}
		
		// calculate the emphasize stuff
		s_fontColors[CT_EM_ATENUATE] = s_fontColors[CT_ATENUATE];
		s_fontColors[CT_EM_ALERT] = s_fontColors[CT_ALERT];
		s_fontColors[CT_EM_NEGATIVE] = s_fontColors[CT_NEGATIVE];
		s_fontColors[CT_EM_POSITIVE] = s_fontColors[CT_POSITIVE];
	}

	/// <summary> attention: this has to be called, otherwise the "at" and all other useful information won't be correct</summary>
	public virtual void  initializeFontTypes()
	{
		// With native non-latin fonts, every content type uses the regular font. This avoids bold
		// and header faces, and the shown code does not say why.
		if (s_useNonLatinFonts && s_useNativeFonts)
		{
			s_fontTypes[CT_ALERT] = FT_REAL_REGULAR;
			s_fontTypes[CT_ATENUATE] = FT_REAL_REGULAR;
			s_fontTypes[CT_EMPHASISE] = FT_REAL_REGULAR;
			s_fontTypes[CT_HEADER] = FT_REAL_HEADER;
			s_fontTypes[CT_HEADER_DESCRIPTION] = FT_REAL_REGULAR;
			s_fontTypes[CT_ITEM_DATA] = FT_REAL_REGULAR;
			s_fontTypes[CT_ITEM_TITLE] = FT_REAL_REGULAR;
			s_fontTypes[CT_ITEM_TITLE_EMPHASISE] = FT_REAL_REGULAR;
			s_fontTypes[CT_MENU] = FT_REAL_REGULAR;
			s_fontTypes[CT_MODULE_TITLE] = FT_REAL_REGULAR;
			s_fontTypes[CT_MODULE_TITLE_ACTION] = FT_REAL_REGULAR;
			s_fontTypes[CT_NORMAL] = FT_REAL_REGULAR;
			s_fontTypes[CT_POPUP] = FT_REAL_REGULAR;
			s_fontTypes[CT_POPUP_HEADER] = FT_REAL_REGULAR;
			s_fontTypes[CT_SKLABEL] = FT_REAL_REGULAR;
			s_fontTypes[CT_STATUSBAR] = FT_REAL_REGULAR;
			s_fontTypes[CT_VIEW_TITLE] = FT_REAL_REGULAR;
			s_fontTypes[CT_POSITIVE] = FT_REAL_REGULAR;
			s_fontTypes[CT_NEGATIVE] = FT_REAL_REGULAR;
			
			s_fontTypes[CT_EM_ATENUATE] = FT_REAL_REGULAR;
			s_fontTypes[CT_EM_ALERT] = FT_REAL_REGULAR;
			s_fontTypes[CT_EM_NEGATIVE] = FT_REAL_REGULAR;
			s_fontTypes[CT_EM_POSITIVE] = FT_REAL_REGULAR;
			return ;
		}
		s_fontTypes[CT_ALERT] = FT_REAL_REGULAR;
		s_fontTypes[CT_ATENUATE] = FT_REAL_REGULAR;
		s_fontTypes[CT_EMPHASISE] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_HEADER] = FT_REAL_HEADER;
		s_fontTypes[CT_HEADER_DESCRIPTION] = FT_REAL_REGULAR;
		s_fontTypes[CT_ITEM_DATA] = FT_REAL_REGULAR;
		s_fontTypes[CT_ITEM_TITLE] = FT_REAL_REGULAR;
		s_fontTypes[CT_ITEM_TITLE_EMPHASISE] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_MENU] = FT_REAL_REGULAR;
		s_fontTypes[CT_MODULE_TITLE] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_MODULE_TITLE_ACTION] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_NORMAL] = FT_REAL_REGULAR;
		s_fontTypes[CT_POPUP] = FT_REAL_REGULAR;
		s_fontTypes[CT_POPUP_HEADER] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_SKLABEL] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_STATUSBAR] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_VIEW_TITLE] = FT_REAL_REGULAR;
		s_fontTypes[CT_POSITIVE] = FT_REAL_REGULAR;
		s_fontTypes[CT_NEGATIVE] = FT_REAL_REGULAR;
		
		s_fontTypes[CT_EM_ATENUATE] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_EM_ALERT] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_EM_NEGATIVE] = FT_REAL_EMPHASIS;
		s_fontTypes[CT_EM_POSITIVE] = FT_REAL_EMPHASIS;
	}
	
	private System.String[] createFontIdentifier()
	{
		System.String[] result = new System.String[3];
		result[0] = "RallaLinFontMedium";
		result[1] = "RallaLinFontSmall";
		result[2] = "RallaLinFontMediumBold";
		return result;
	}

	private void  readCSVData(int fontFace)
	{
		byte fontWidth;
		short xOffset;
		short yOffset;
		InputStream inputStream = null;
		System.String[] fonts = createFontIdentifier();

		if (!RallaLin.s_rallalin.checkForDataInJarFile())
		{
			byte[] stream = (byte[]) StorageManager.getDataObject_NE(AppCfgMgr.STORE_ICON_NAME_PREFIX + fonts[fontFace] + AppCfgMgr.STORE_ICON_NAME_OFFSET_POSTFIX);
			
			if (null != stream)
			{
				inputStream = new ByteArrayInputStream(stream);
			}
		}
		
		if (inputStream == null)
		{
			inputStream = ResourceReader.getResourceAsStream("/rallalin_uid/" + fonts[fontFace] + ".csv");
		}
		
		// fallback error case 
		if (null == inputStream)
		{
			return ;
		}
		
		int baseOffset = fontFace;
		baseOffset = baseOffset << 8;
		try
		{
			int charVal;
			System.String csvString = null;
			
			/*
			* line spacing
			*/
			s_mapUni2Width[baseOffset + LINE_SPACING_IDX] = 1;
			s_mapUni2Width[baseOffset + LETTER_SPACING_IDX] = 1;


			while ((csvString = Util.readLine(inputStream)) != null)
			{
				// Rows shorter than 5 characters or starting with '#' are skipped. Each other row
				// holds code;width;x;y. A row that fails to parse ends the whole read silently,
				// through the catch below.
				if (csvString.Length >= 5 && !(csvString.StartsWith("#")))
				{
					System.String[] csvValues = Util.split(csvString, ';');
					// get all data
					charVal = Integer.parseInt(csvValues[0]);
					// Width is parsed as a signed byte. Values up to 127 keep their meaning, and
					// negative values wrap.
					fontWidth = (byte) sbyte.Parse(csvValues[1]);
					xOffset = Short.parseShort(csvValues[2]);
					yOffset = Short.parseShort(csvValues[3]);
					
					// determine if data is
					// - latin (<=255)
					// - advanced
					if (charVal <= 255)
					{
						s_mapUni2Width[baseOffset + charVal] = fontWidth;
						s_mapUni2XOffset[baseOffset + charVal] = xOffset;
						s_mapUni2YOffset[baseOffset + charVal] = yOffset;
					}
					else // store extended data in hashtables
					{
						// The table names do not follow the font order. Header, which is
						// RallaLinFontSmall, goes into the "Small" tables, regular goes into "Mid", and
						// emphasis goes into "Large". drawSubstring and the width methods pick the
						// same pairing.
						switch (fontFace)
						{
							case FT_REAL_HEADER: 
								s_TableUni2WidthSmall.put(new Integer(charVal), (System.Object) fontWidth);
								s_TableUni2OffsetSmall.put(new Integer(charVal), new short[]{xOffset, yOffset});
								break;
							case FT_REAL_REGULAR: 
								s_TableUni2WidthMid.put(new Integer(charVal), (System.Object) fontWidth);
								s_TableUni2OffsetMid.put(new Integer(charVal), new short[]{xOffset, yOffset});
								break;
							case FT_REAL_EMPHASIS: 
								s_TableUni2WidthLarge.put(new Integer(charVal), (System.Object) fontWidth);
								s_TableUni2OffsetLarge.put(new Integer(charVal), new short[]{xOffset, yOffset});
								break;
							default: 
								break;
						}
					}
				}
			}
		}
		catch (System.Exception)
		{
		}
		finally
		{
			try
			{
				// The early return above guarantees that inputStream is non-null here.
				inputStream.close();
			}
			catch (System.Exception)
			{
			}
			finally
			{
				inputStream = null;
			}
		}
	}

	private static byte[] s_mapUni2Width = null; /* Width[x] Width of a character x  */
	private static short[] s_mapUni2XOffset = null; /* horizontal offset of character x in the font image */
	private static short[] s_mapUni2YOffset = null;
	/// <summary> allow colored font images to be used </summary>
	private static void  colorizeRawPNG(byte[] rawPNG, int len, int rgb, long[] crc_table)
	{
		// PNG Plates
		byte[] sPLTE = new byte[]{0x50, 0x4c, 0x54, 0x45}; // PLTE
		int sPLTEOffset = 6;
		
		// This stops the scan early enough that the 14 bytes from posByte up to the CRC stay
		// inside len.
		int endpos = len - sPLTE.Length - sPLTEOffset - 4;

		long crc;
		
		for (int posByte = 0; posByte < endpos; posByte++)
		{
			// Only the first three bytes of "PLTE" are matched. The length field sits 4 bytes
			// before the tag, so the first palette entry starts at posByte + 4, and the second one
			// at posByte + 7. Both get the same colour. The CRC covers the type and 6 data bytes,
			// which is 10 bytes from posByte, and is written right after. So this only gives a
			// valid PNG for a 2-entry palette.
			if (rawPNG[posByte] == sPLTE[0] && rawPNG[posByte + 1] == sPLTE[1] && rawPNG[posByte + 2] == sPLTE[2])
			{
				rawPNG[posByte + 4] = (byte)((rgb & 0xff0000)>>16);
				rawPNG[posByte + 5] = (byte)((rgb & 0x00ff00)>>8);
				rawPNG[posByte + 6] = (byte)(rgb & 0x0000ff);
				rawPNG[posByte + 7] = (byte)((rgb & 0xff0000)>>16);
				rawPNG[posByte + 8] = (byte)((rgb & 0x00ff00)>>8);
				rawPNG[posByte + 9] = (byte)(rgb & 0x0000ff);
				
				
				crc = crc_func(crc_table, rawPNG, posByte, 10); 
				
				// write the crc in big-endian byte order
				rawPNG[posByte + 10] = (byte)((crc&0xff000000L)>>24);
				rawPNG[posByte + 11] = (byte)((crc&0x00ff0000L)>>16);
				rawPNG[posByte + 12] = (byte)((crc&0x0000ff00L)>>8);
				rawPNG[posByte + 13] = (byte)(crc&0x000000ffL);
				
				// Only the first palette chunk is changed.
				return ;
			}
		}
	}

	/* the 'PNG' crc algorithm */
	private static long[] make_crc_table()
	{
		long[] crc_table = new long[256];
		
		for (int n = 0; n < 256; n++)
		{
			long c;
			c = (long) n;
			for (int k = 0; k < 8; k++)
			{
				if ((c & 1) != 0)
				{
					c = (-306674912L & 0xFFFFFFFFL) ^ (c >> 1);
				}
				else
				{
					c = c >> 1;
				}
			}
			crc_table[n] = c;
		}
		return crc_table;
	}
	
	/* the 'PNG' crc algorithm */
	private static long update_crc(long[] crc_table, long crc, byte[] buf, int offset, int len)
	{
		long c = crc;
		
		for (int n = 0; n < len; n++)
		{
			c = crc_table[(int) ((c ^ (long) ((ulong) buf[offset + n])) & 0xff)] ^ (c >> 8);
		}
		return c;
	}
	
	/* the 'PNG' crc algorithm */
	private static long crc_func(long[] crc_table, byte[] buf, int offset, int len)
	{
		return update_crc(crc_table, 0xffffffffL, buf, offset, len) ^ -1L;
	}

	public static int getHeight(int fontNr)
	{
		return s_fontHeights[fontNr];
	}


	private static char[] getNonLatinLanguageChars(System.String languageCode)
	{
		if ("zh-hant".Equals(languageCode))
		{
			char[] chars = new char[]{'最', '鄋'}; // max length
			return chars;
		}
		else if ("ko".Equals(languageCode))
		{
			char[] chars = new char[]{'가', '갣'}; // max length
			return chars;
		}
		else if ("th".Equals(languageCode))
		{
			char[] chars = new char[]{'ย', 'ง'}; // max length
			return chars;
		}
		else if ("vi".Equals(languageCode))
		{
			char[] chars = new char[]{'硙', '碃'}; // max length
			return chars;
		}
		else if ("ms".Equals(languageCode))
		{
			char[] chars = new char[]{'ത', 'ഥ'}; // max length
			return chars;
		}
		else
		{
			return null;
		}
	}

	/// <summary> Checks if the given lang code is using non-latin characters.
	/// Latin character is defined so that all chars' unicode values are <= 255 
	/// (unicode 00FF, i.e. the first 256 chars in the unicode basic multilingual plane)
	/// </summary>
	public static bool isNonLatinLanguage(System.String languageCode)
	{
		return getNonLatinLanguageChars(languageCode) != null;
	}
	
	public static bool isNonLatinFontSupportedByPhone(System.String languageCode)
	{
		char[] chars = getNonLatinLanguageChars(languageCode);
		return chars != null && isNonLatinFontSupportedByPhone(chars [ 0 ], chars [ 1 ]);
	}
	
	/** Determines if the default font can render the two given characters distinctly
	*/
	private static bool isNonLatinFontSupportedByPhone(char a, char b)
	{
		javax.microedition.lcdui.Font defaultFont = javax.microedition.lcdui.Font.getDefaultFont();
		int charWidthA = defaultFont.charWidth(a);
		int charWidthB = defaultFont.charWidth(b);
		
		// Different widths already show that the glyphs differ. Equal non-positive widths mean
		// there is nothing to draw.
		if (charWidthA != charWidthB)
		{
			return true;
		}
		
		if (charWidthA <= 0 || charWidthB <= 0)
		{
			return false;
		}
		
		//the 2 chars have the same width. Need to compare bit-wise
		int h = defaultFont.getHeight();
		Image imageA = Image.createImage(charWidthA, h);
		Image imageB = Image.createImage(charWidthB, h);
		imageA.getGraphics().drawChar(a, 0, 0, 0);
		imageB.getGraphics().drawChar(b, 0, 0, 0);
		// Only one column, at the middle of A's width, and one row, at half the height, are
		// compared. Glyphs that differ only elsewhere are reported as the same.
		int xTestPos = charWidthA / 2;
		int[] rgbArrA = new int[h];
		int[] rgbArrB = new int[h];
		imageA.getRGB(rgbArrA, 0, 1, xTestPos, 0, 1, h);
		imageB.getRGB(rgbArrB, 0, 1, xTestPos, 0, 1, h);
		
		for (int i = 0; i < h; i++)
		{
			if (rgbArrA[i] != rgbArrB[i])
			{
				return true;
			}
		}
		
		int yTestPos = h / 2;
		rgbArrA = new int[charWidthA];
		rgbArrB = new int[charWidthB];
		imageA.getRGB(rgbArrA, 0, charWidthA, 0, yTestPos, charWidthA, 1);
		imageB.getRGB(rgbArrB, 0, charWidthB, 0, yTestPos, charWidthB, 1);
		
		for (int i = 0; i < charWidthA; i++)
		{
			if (rgbArrA[i] != rgbArrB[i])
			{
				return true;
			}
		}
		
		return false;
	}
	
	public virtual void  setLanguageCode(System.String languageCode, bool forceCreation)
	{
		if (languageCode == null || languageCode.Length < 1)
			return ;
		
		// The comparison ignores case, so "EN" and "en" count as the same language and do not
		// force a rebuild.
		forceCreation = forceCreation || !(s_language_code.ToUpper().Equals(WMUtils.SafeToUpper(languageCode)));
		s_language_code = languageCode;
		
		if (isNonLatinLanguage(s_language_code))
		{
			// For a non-latin language, the rebuild is only forced when native input was not
			// already active. A repeated call for the same kind of language does nothing.
			forceCreation = forceCreation && !s_useNativeInput;
			s_useNativeInput = true;
			s_useNonLatinFonts = true;
			initialize(true, forceCreation); // use native fonts
		}
		else
		{
			// Bitmap fonts are used only if they are available, if phone data exists, and if the
			// phone does not ask for native fonts. Even then, enableRallaLinFonts must have been
			// called, otherwise native fonts are always used.
			bool useNativeFonts = (!nonNativeFontsReadyForInit()) || (!PhoneConstants.dataIsAvailable()) || PhoneConstants.UseNativeFonts;
			bool test = false;
			
			if (useNativeFonts && PhoneConstants.dataIsAvailable() && PhoneConstants.ForceRallaLinFontUsage)
			{
				// With ForceRallaLinFontUsage set, bitmap fonts are chosen only when the phone's own
				// font can tell two zh-hant characters apart.
				test = PhoneConstants.ForceRallaLinFontUsage && isNonLatinFontSupportedByPhone("zh-hant");
			}

			useNativeFonts = (useNativeFonts && !test) || !m_enableRallaLinFonts;
			
			forceCreation = forceCreation && ((s_useNativeFonts != useNativeFonts) || s_useNativeInput);
			s_useNativeInput = false;
			s_useNonLatinFonts = false;
			initialize(useNativeFonts, forceCreation); // use rallalin fonts
		}
	}
	
	/// <summary> This method calculates the top letter spacing and the bottom letter
	/// spacing of the given font (for all scripts): index 0 holds the lead-in,
	/// index 1 the linger-out.</summary>
	private int[] calcFontSpacing(Font font)
	{
		if (font == null)
		{
			font = Font.getDefaultFont();
		}
		
		int width = font.charWidth('W');
		int height = font.getHeight();
		
		Image img = Image.createImage(width, height);
		Graphics g = img.getGraphics();
		g.setFont(font);
		
		// use any red value
		g.setColor(0xFF0000);
		g.drawChar('A', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('g', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('p', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('l', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('J', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('_', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('/', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('(', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('^', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C0', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C1', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C2', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C3', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C4', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00CA', 0, 0, Graphics.TOP | Graphics.LEFT);
		char[] nonLatinChars = getNonLatinLanguageChars(s_language_code);
		if (nonLatinChars != null)
		{
			g.drawChar(nonLatinChars [ 0 ], 0, 0, Graphics.TOP | Graphics.LEFT);
			g.drawChar(nonLatinChars [ 1 ], 0, 0, Graphics.TOP | Graphics.LEFT);
		}

		int leadIn = 0;
		int lingerOut = 0;
		
		int[] rgbArr = new int[width * height];
		img.getRGB(rgbArr, 0, width, 0, 0, width, height);
		// Pixels are scanned row-major, and the first red pixel gives the top gap. Using i / width
		// with i counted from 1 rounds down, so a hit at the end of a row counts one row lower.
		for (int i = 1; i <= rgbArr.Length; i++)
		{
			// The probe draws in red, so only opaque pure red counts as ink. Anti-aliased pixels
			// are ignored.
			if (rgbArr[i - 1] == unchecked((int) 0xFFFF0000))
			{
				leadIn = (i / width);
				break;
			}
		}
		
		for (int i = rgbArr.Length - 1; i > 0; i--)
		{
			if (rgbArr[i] == unchecked((int) 0xFFFF0000))
			{
				// The bottom gap is counted from the end. For example, with width 8 and the last
				// red pixel at index 8 from the end, (length - i) / width gives 1.
				lingerOut = ((rgbArr.Length - i) / width);
				break;
			}
		}
		
		int[] ret = new int[2];
		ret[0] = leadIn;
		ret[1] = lingerOut;
		return ret;
	}

	private int calcBaseline(Font font)
	{
		if (font == null)
		{
			font = Font.getDefaultFont();
		}
		
		int width = font.charWidth('W');
		int height = font.getHeight();
		
		Image img = Image.createImage(width, height);
		Graphics g = img.getGraphics();
		g.setFont(font);
		
		// use any red value
		g.setColor(0xFF0000);
		g.drawChar('A', 0, 0, Graphics.TOP | Graphics.LEFT);
		// using characters with round bottom borders
		g.drawChar('o', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('e', 0, 0, Graphics.TOP | Graphics.LEFT);
		g.drawChar('s', 0, 0, Graphics.TOP | Graphics.LEFT);

		int[] rgbArr = new int[width * height];
		img.getRGB(rgbArr, 0, width, 0, 0, width, height);
		
		for (int i = rgbArr.Length - 1; i > 0; i--)
		{
			if (rgbArr[i] == unchecked((int) 0xFFFF0000))
			{
				return ((rgbArr.Length - i) / width);
			}
		}
		
		return 0;
	}
	
	/// <summary>this is the position of the baseline, based on the letter "A". These
	/// letter has no ascent. so the size of Font less this number and minus
	/// the "lingerout" gives you the height of the font without overshots.</summary>
	private int calcFalseTopAnchor(Font font)
	{
		if (font == null)
		{
			font = Font.getDefaultFont();
		}
		
		int ADDITIONAL_HEIGHT = 10;
		int width = font.charWidth('W');
		// The glyphs are drawn 10 pixels lower so that any ink above the nominal top becomes
		// visible. A negative value means an overshoot, which is returned as a positive number of
		// rows.
		int height = font.getHeight() + ADDITIONAL_HEIGHT; // we don't know how high the glyphs get
		
		Image img = Image.createImage(width, height);
		Graphics g = img.getGraphics();
		g.setFont(font);
		g.setColor(0xFF0000); // use any red value
		// non-ascent characters
		g.drawChar('A', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('l', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('/', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('(', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('^', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C0', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C1', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C2', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C3', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00C4', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		g.drawChar('\u00CA', 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		
		char[] nonLatinChars = getNonLatinLanguageChars(s_language_code);
		if (nonLatinChars != null)
		{
			g.drawChar(nonLatinChars [ 0 ], 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
			g.drawChar(nonLatinChars [ 1 ], 0, ADDITIONAL_HEIGHT, Graphics.TOP | Graphics.LEFT);
		}

		int leadIn = 0;
		
		int[] rgbArr = new int[width * height];
		img.getRGB(rgbArr, 0, width, 0, 0, width, height);
		for (int i = 1; i <= rgbArr.Length; i++)
		{
			if (rgbArr[i - 1] == unchecked((int) 0xFFFF0000))
			{
				leadIn = (i / width) - ADDITIONAL_HEIGHT;
				break;
			}
		}
		
		if (leadIn < 0)
		{
			return leadIn * - 1;
		}
		
		return 0;
	}

	/*
	* check if a character is a latin character (255) or not
	*/
	public static bool isLatinChar(char c)
	{
		return (c <= 0xFF);
	}
	
	public static int getYOffsetCorrection(int fontNr)
	{
		return 0;
	}

	public static int getBaseLine(int fontNr)
	{
		if (s_useNonLatinFonts)
		{
			return 0;
		}
		
		if (s_useNativeFonts)
		{
			return s_nativeFontBaselines [ fontNr ];
		}

		// For bitmap fonts, s_nativeFontBaselines is null, since initializeRallaLinFonts clears it, so
		// the glyphs are brought to the upper border.
		return 0;
	}

	/// <summary> This method is only here on behalf of the legacy font code and should
	/// be reviewed with any new improvements.</summary>
	public static int getLineSpacing(int fontNr)
	{
		if (s_useNativeFonts)
		{
			// return the native line spacing
			if (PlatformDetection.IsSmartphone())
				return 1;
			return 2;
		}
		else
		{
			// Soft bold has no glyph data of its own and borrows row 0, the regular font's row, in
			// s_mapUni2Width. Each font owns a 256-entry block there, so the index is (fontNr <<
			// 8) + LINE_SPACING_IDX, for example (2 << 8) + 5 = 517 for emphasis.
			return Fonts.s_mapUni2Width[(((fontNr == Fonts.FT_REAL_SOFT_BOLD) ? 0 : fontNr) << 8) + LINE_SPACING_IDX];
		}
	}

	public static int getLetterSpacing(int fontNr)
	{
		if (s_useNativeFonts)
		{
			// native letter spacing
			return 1;
		}
		else
		{
			return Fonts.s_mapUni2Width[(((fontNr == Fonts.FT_REAL_SOFT_BOLD) ? 0 : fontNr) << 8) + LETTER_SPACING_IDX];
		}
	}
	
	/// <summary> New Method to retrieve the Font for the Native Font Methods<br/>
	/// The Fontstyles are :
	/// FT_REAL_REGULAR, FT_REAL_HEADER, FT_REAL_EMPHASIS, FT_REAL_SOFT_BOLD</summary>
	private static javax.microedition.lcdui.Font getSpecificNativeFont(int fontFace)
	{
		return s_nativeFonts[fontFace];
	}

/// <summary> Method to draw a string with the skins font system as a whole
/// This method applies to legacy components
/// </summary>
/// <param name="sText">the text which should be drawn</param>
/// <param name="fontFace">the id of the font</param>
/// <param name="rgbColor">the color of the text</param>
/// <param name="x">the x position</param>
/// <param name="y">the y position</param>
/// <param name="g">the graphics object</param>
	public static void drawString(System.String sText, int fontFace, int rgbColor, int x, int y, Graphics g)
	{
		lock(typeof(Fonts)) {
			drawSubstring(sText, 0, sText.Length, fontFace, rgbColor, x, y, g, 0);
		}
	}

	/// <summary> Method to draw a substring with the skins font system as a whole.</summary>
	/// <param name="fullText">text containing the specified substring</param>
	/// <param name="tStart">start index (beginning index) of the substring</param>
	/// <param name="tEnd">end index (exclusive index) of the substring (NOTE this method differs from String.substring() !!!)</param>
	/// <param name="fontFace">specifies the font configuration to be used to draw the text</param>
	/// <param name="rgbColor">specifies the color of the text which should be draw, as you can get from the contentType</param>
	/// <param name="x">x-coordinate of the text's origin (top left corner)</param>
	/// <param name="y">y-coordinate of the text's origin (top left corner)</param>
	/// <param name="g">the graphics object</param>
	/// <param name="posForEllipsis">x position of the ellipsis, or 0 for none</param>
	public static void drawSubstring(System.String fullText, int tStart, int tEnd, int fontFace, int rgbColor, int x, int y, Graphics g, int posForEllipsis)
	{
		
		lock(typeof(Fonts)) {
			// The index picks one of the three pre-coloured images per font: 0 = GREY_IDX, 1 =
			// DKBLUE_IDX, 2 = WHITE_IDX. A colour of 0 is treated like FC_ATENUATE and drawn with
			// the grey image.
			int index; // 0=grau;1=dunkelblau;2=weiss
			if (rgbColor == FC_HEADER)
			{
				index = 2;
				rgbColor = FC_HEADER;
			}
			else if (rgbColor == 0 || rgbColor == FC_ATENUATE)
			{
				index = 0;
				rgbColor = FC_ATENUATE;
			}
			else
			{
				index = 1;
			}
			
			if (s_useNativeFonts)
			{
				try
				{
					g.setFont(getSpecificNativeFont(fontFace));
					g.setColor(rgbColor);
					// The native lead-in is subtracted, so the first row of ink lands at y, the
					// same as with bitmap fonts.
					g.drawSubstring(fullText, tStart, tEnd - tStart, x, y - s_nativeFontLeadIn[fontFace], Graphics.TOP | Graphics.LEFT);
					
					// ellipsis if necessary
					if (posForEllipsis > 0)
					{
						g.drawString(ELLIPSIS, posForEllipsis, y - s_nativeFontLeadIn[fontFace], Graphics.TOP | Graphics.LEFT);
					}
				}
				catch (System.Exception)
				{
				}
				return ;
			}
			
			// Soft bold reuses the regular font's images and tables. It is drawn a second time one
			// pixel to the right in drawGlyph and drawLineGlyph, and it gets one extra pixel of
			// letter spacing below.
			int fontNr = (fontFace == Fonts.FT_REAL_SOFT_BOLD)?0:fontFace;
			
			int curOffset = fontNr << 8;
			int touchingPosition = 0;
			int textLineSpacing = s_mapUni2Width[curOffset + LETTER_SPACING_IDX];

			if (fontFace == Fonts.FT_REAL_SOFT_BOLD)
			{
				textLineSpacing++;
			}
			
			Hashtable currentTableWidth;
			Hashtable currentTableOffset;
			if (fontNr == Fonts.FT_REAL_HEADER)
			{
				currentTableWidth = s_TableUni2WidthSmall;
				currentTableOffset = s_TableUni2OffsetSmall;
			}
			else if (fontNr == Fonts.FT_REAL_EMPHASIS)
			{
				currentTableWidth = s_TableUni2WidthLarge;
				currentTableOffset = s_TableUni2OffsetLarge;
			}
			else
			{
				currentTableWidth = s_TableUni2WidthMid;
				currentTableOffset = s_TableUni2OffsetMid;
			}
			
			Image fontImage = s_imFont[index + fontNr * NUM_PRECOLORED_FONTS];
			// Only the top half of the font image is used as glyph height. The same halving is
			// done when s_fontHeights is set in initializeRallaLinFonts.
			int height = fontImage.getHeight() / 2;
			int currentWidth;
			char ch;
			int unicodeOffsetPosition;
			sbyte currentOffsetBuffer;
			short[] currentOffsetPosition;
			
			for (int i = tStart; i < tEnd; i++)
			{
				ch = fullText[i];
				unicodeOffsetPosition = ch;
				
				/* latin char */
				if (unicodeOffsetPosition <= 255)
				{
					unicodeOffsetPosition += curOffset;
					currentWidth = s_mapUni2Width[unicodeOffsetPosition];
					
					// space char
					if (ch == ' ' || ch == '\u00A0')
					{
						touchingPosition += currentWidth;
						continue;
					}

					short tableXOffset = s_mapUni2XOffset[unicodeOffsetPosition];
					short tableYOffset = s_mapUni2YOffset[unicodeOffsetPosition];
					
					// Latin characters with width 0 have no glyph in the CSV. They take no space,
					// not even letter spacing, when drawn. getCharWidth still adds letter spacing
					// for them when measuring, so widths can come out larger than what is drawn.
					if (currentWidth != 0)
					{
						// A failing drawGlyph stops the rest of the string and the ellipsis.
						if (!drawGlyph(fontFace, rgbColor, fontImage, currentWidth, tableXOffset, tableYOffset, height, touchingPosition, x, y, g))
							return ;
						
						touchingPosition += currentWidth + textLineSpacing;
					}
					continue;
				}
				
				/* non-latin char */
				Integer h = new Integer(unicodeOffsetPosition);
				System.Object widthValue = currentTableWidth.get(h);
				// The tables hold boxed bytes from readCSVData. A missing or non-byte entry reads
				// as width 0, and such a character is skipped without moving the pen.
				currentOffsetBuffer = (widthValue is byte) ? (sbyte) (byte) widthValue : (sbyte) 0;
				currentOffsetPosition = (short[]) currentTableOffset.get(h);
				
				if (currentOffsetBuffer != 0 && currentOffsetPosition != null)
				{
					currentWidth = (byte) currentOffsetBuffer;
					
					short nonTableXOffset = currentOffsetPosition[0];
					short nonTableYOffset = currentOffsetPosition[1];
					
					if (currentWidth != 0)
					{
						if (!drawGlyph(fontFace, rgbColor, fontImage, currentWidth, nonTableXOffset, nonTableYOffset, height, touchingPosition, x, y, g))
							return ;
						
						touchingPosition += currentWidth + textLineSpacing;
					}
				}
			}
			if (posForEllipsis > 0)
			{
				// 46 is the code of '.', so the ellipsis is drawn as three dot glyphs from this
				// font's latin table.
				int ellipsisPos = 46 + curOffset;
				short tableXOffset = s_mapUni2XOffset[ellipsisPos];
				short tableYOffset = s_mapUni2YOffset[ellipsisPos];
				currentWidth = s_mapUni2Width[ellipsisPos]; // '.' character
				for (int ii = 0; ii < 3; ii++)
				{
					if (!drawGlyph(fontFace, rgbColor, fontImage, currentWidth, tableXOffset, tableYOffset, height, touchingPosition, x, y, g))
						return ;
					touchingPosition += currentWidth + textLineSpacing;
				}
			}
		}
	} 

	/*
	* test for color and draw the glyph
	*/
	private static bool drawGlyph(int fontFace, int rgbColor, Image fontImage, int width, short xOffset, short yOffset, int height, int position, int x, int y, Graphics graphics)
	{
		lock(typeof(Fonts)) {
			
			try
			{
				if (PhoneConstants.FontMethod == Fonts.FONT_METHOD_COLORED_PNG)
				{
					// In coloured-PNG mode, only the three pre-coloured colours use the image
					// directly. Any other colour on regular, emphasis or soft bold is painted
					// pixel row by pixel row in that colour. The header font always uses its
					// image.
					if (((fontFace == Fonts.FT_REAL_EMPHASIS || fontFace == Fonts.FT_REAL_REGULAR || fontFace == Fonts.FT_REAL_SOFT_BOLD) && (rgbColor != Fonts.FC_REGULAR && rgbColor != Fonts.FC_HEADER && rgbColor != Fonts.FC_ATENUATE)))
					{
						drawLineGlyph(fontFace, rgbColor, fontImage, width, xOffset, yOffset, height, position, x, y, graphics);
						return true;
					}
				}
				else if (PhoneConstants.FontMethod == Fonts.FONT_METHOD_DRAWING_LINES)
				{
					// In line-drawing mode, only FC_REGULAR uses the image, because the image is
					// the uncoloured source. Every other colour is painted row by row.
					if (((fontFace == Fonts.FT_REAL_EMPHASIS || fontFace == Fonts.FT_REAL_REGULAR || fontFace == Fonts.FT_REAL_SOFT_BOLD)))
					{
						if (rgbColor != Fonts.FC_REGULAR)
						{
							drawLineGlyph(fontFace, rgbColor, fontImage, width, xOffset, yOffset, height, position, x, y, graphics);
							return true;
						}
					}
				}

				/* dump glyph*/
				graphics.drawRegion(fontImage, (int) xOffset, (int) yOffset, width, height, Sprite.TRANS_NONE, x + position, y, Graphics.TOP | Graphics.LEFT);
				
				/* simulated bold */
				if (fontFace == Fonts.FT_REAL_SOFT_BOLD)
				{
					graphics.drawRegion(fontImage, (int) xOffset, (int) yOffset, width, height, Sprite.TRANS_NONE, x + position + 1, y, Graphics.TOP | Graphics.LEFT);
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}
	}

	/*
	* Draw characters line by line :-/
	*/
	private static void  drawLineGlyph(int fontFace, int rgbColor, Image fontImage, int width, short xOffset, short yOffset, int height, int position, int x, int y, Graphics graphics)
	{
		int rightAnschlag;
		int joinAnschlag;
		int rowBeginning = 0;
		int rowEnd = 0;
		
		int[] pixels = new int[width * height];
		fontImage.getRGB(pixels, 0, width, (int) xOffset, (int) yOffset, width, height);
		
		graphics.setColor(rgbColor);
		
		for (int i = 0; i < height; i++)
		{
			rowBeginning = i * width;
			rowEnd = rowBeginning + width;
			for (rightAnschlag = rowBeginning; rightAnschlag < rowEnd; rightAnschlag++)
			{
				// Any pixel whose RGB is not black counts as ink, and alpha is ignored. Runs of
				// ink in a row are merged into one fillRect. The soft bold rect is one pixel wider
				// and shifted by 1, so it overlaps by a column.
				if ((pixels[rightAnschlag] & 0xFFFFFF) != 0)
				{
					joinAnschlag = rightAnschlag;
					for (; joinAnschlag + 1 < rowEnd && (pixels[joinAnschlag + 1] & 0xFFFFFF) != 0; joinAnschlag++)
					{
					}
					graphics.fillRect(x + position + (rightAnschlag - rowBeginning), y + i, joinAnschlag - rightAnschlag + 1, 1);
					if (fontFace == Fonts.FT_REAL_SOFT_BOLD)
					{
						/* fill second rect */
						graphics.fillRect(1 + x + position + (rightAnschlag - rowBeginning), y + i, joinAnschlag - rightAnschlag + 2, 1);
					}
					
					// The loop's increment then moves past the run's last pixel.
					rightAnschlag = joinAnschlag;
				}
			}
		}
	}
	
	/// <summary> Method to return the width of the text by the help of the FontID.</summary>
	/// <param name="sText">the text</param>
	/// <param name="fontNr">the id of the font</param>
	/// <returns> the width of the String</returns>
	public static int getWidth(System.String sText, int fontNr)
	{

		return getSubWidth(sText, 0, sText.Length, fontNr);
	} 

	/// <summary> Method to return the width of a substring by the help of the FontID.</summary>
	/// <param name="fullText">text containing the specified substring</param>
	/// <param name="tStart">start index (beginning index) of the substr</param>
	/// <param name="tEnd">end index (exclusive index) of the substring (NOTE this method differs from String.substring() !!!)</param>
	/// <param name="fontNr">the id of the font, the width should be calculated with</param>
	/// <returns> the width of the specified substring</returns>
	public static int getSubWidth(System.String fullText, int tStart, int tEnd, int fontNr)
	{
		if (s_useNativeFonts)
		{
			return getSpecificNativeFont(fontNr).substringWidth(fullText, tStart, tEnd - tStart);
		}
		else
		{
			int curOffset = fontNr << 8;
			Hashtable currentTableWidth;
			if (fontNr == Fonts.FT_REAL_HEADER)
			{
				currentTableWidth = s_TableUni2WidthSmall;
			}
			else if (fontNr == Fonts.FT_REAL_EMPHASIS)
			{
				currentTableWidth = s_TableUni2WidthLarge;
			}
			else
			{
				// Regular and soft bold measure with block 0. Index 3 has no latin block of its
				// own.
				curOffset = 0;
				currentTableWidth = s_TableUni2WidthMid;
			}
			
			return getSubWidth(fullText, tStart, tEnd, curOffset, currentTableWidth, fontNr);
		}
	}
	
	private static int getCharWidth(int curOffset, Hashtable currentTableWidth, int letterSpacing, char ch)
	{
		int width = 0;
		int unicodeOffsetPosition = ch;
		
		/* latin char */
		if (unicodeOffsetPosition <= 255)
		{
			unicodeOffsetPosition += curOffset;
			width = s_mapUni2Width[unicodeOffsetPosition];
			
			// space char
			if (ch == ' ' || ch == '\u00A0')
			{
				return width;
			}
			
			return width + letterSpacing;
		}
		
		/* non-latin char */
		System.Object widthValue = currentTableWidth.get(new Integer(unicodeOffsetPosition));
		sbyte currentWidthBuffer = (widthValue is byte) ? (sbyte) (byte) widthValue : (sbyte) 0;
		
		int intResult;
		if (currentWidthBuffer != 0)
		{
			intResult = currentWidthBuffer;
		}
		else
		{
			intResult = 0;
		}
		
		width = intResult;
		return width + letterSpacing;
	}

	/*
	* This does the "actual work" for getShortenEnd(), but only for
	* non-native fonts.
	*/
	private static int shortenStringRallaLinFonts(System.String fullText, int tStart, int tEnd, int maxWidth, int fontNr)
	{
		int curOffset = fontNr << 8;
		Hashtable currentTableWidth;
		if (fontNr == FT_REAL_HEADER)
		{
			currentTableWidth = Fonts.s_TableUni2WidthSmall;
		}
		else if (fontNr == FT_REAL_EMPHASIS)
		{
			currentTableWidth = Fonts.s_TableUni2WidthLarge;
		}
		else
		{
			curOffset = 0;
			currentTableWidth = Fonts.s_TableUni2WidthMid;
		}
		
		int ellispisStringWidth = getWidth(ELLIPSIS, fontNr);
		
		// If the full "..." does not fit, one dot is tried. If even that does not fit, nothing
		// fits and tStart is returned.
		if ((maxWidth - ellispisStringWidth) <= 0)
		{
			ellispisStringWidth = ellispisStringWidth / 3;
			if ((maxWidth - ellispisStringWidth) <= 0)
			{
				return tStart;
			}
		}
		
		int textLineSpacing = s_mapUni2Width[curOffset + LETTER_SPACING_IDX];
		int currentCalculatedStringWidth = 0;
		int ellipsisPos = tEnd;
		
		if (fontNr == FT_REAL_SOFT_BOLD)
		{
			textLineSpacing++;
		}
		
		for (int i = tStart; i < tEnd; i++)
		{
			currentCalculatedStringWidth += getCharWidth(curOffset, currentTableWidth, textLineSpacing, fullText[i]);
			
			// The ellipsis position is kept at the last character before the text plus ellipsis
			// first went over the width, and it never moves later. It is only returned once the
			// text alone overflows. Otherwise the whole text fits and tEnd is returned.
			if (currentCalculatedStringWidth + ellispisStringWidth > maxWidth)
			{
				ellipsisPos = System.Math.Min(ellipsisPos, (i == 0)?i:i - 1);
			}
			
			if (currentCalculatedStringWidth > maxWidth)
			{
				return ellipsisPos;
			}
		}
		return tEnd;
	}
	
	private static int getSubWidth(System.String fullText, int tStart, int tEnd, int curOffset, Hashtable currentTableWidth, int fontNr)
	{
		int lSpacing = s_mapUni2Width[curOffset + LETTER_SPACING_IDX];
		int width = 0;
		
		if (fontNr == FT_REAL_SOFT_BOLD)
		{
			lSpacing++;
		}
		
		for (int i = tStart; i < tEnd; i++)
		{
			width += getCharWidth(curOffset, currentTableWidth, lSpacing, fullText[i]);
		}

		return width;
	}

	private static int shortenStringNative(System.String fullText, int tStart, int tEnd, int width, int fontNr)
	{
		if (s_useNativeFonts)
		{
			javax.microedition.lcdui.Font font = getSpecificNativeFont(fontNr);
			int totalWidth = font.substringWidth(fullText, tStart, tEnd - tStart);
			
			// everything fits
			if (totalWidth <= width)
			{
				return tEnd;
			}
			
			int headWidth = font.charWidth(fullText[tStart]);
			int ellipsisWidth = font.stringWidth(ELLIPSIS);
			
			if (width <= ellipsisWidth)
			{
				ellipsisWidth = ellipsisWidth / 3;
				if (width <= ellipsisWidth)
				{
					return tStart;
				}
			}
			
			width -= ellipsisWidth;
			
			/* The general idea of this algorithm is to move the left and
			* right border closer, until they join with the condition:
			* s[left] < width < s[right].
			*/
			
			int left = tStart;
			int right = tEnd - 1;
			
			while (headWidth < width && totalWidth > width)
			{
				if (right - left > 1)
				{
					// Linear interpolation guesses where the width limit falls between left and
					// right, assuming an even character width. The bounds are then narrowed around
					// that guess, like a secant search.
					int distAvg = left + ((width - headWidth) * (right - left) / (totalWidth - headWidth));
					
					int leftWidth = font.charWidth(fullText[left]);
					// The width of the head up to and including distAvg, taken from the known head
					// width. The left character is removed to avoid counting it twice.
					int leftPlusDistAvgWidth = headWidth + font.substringWidth(fullText, left, (distAvg + 1) - left) - leftWidth;
					
					if (leftPlusDistAvgWidth < width)
					{
						if (right - distAvg > 1)
						{
							headWidth = leftPlusDistAvgWidth + font.substringWidth(fullText, distAvg, 2) - font.charWidth(fullText[distAvg]);
							left = distAvg + 1;
						}
						else
						{
							return distAvg;
						}
					}
					else if (leftPlusDistAvgWidth > width)
					{
						/* [left..distAvg] is too long */
						if (distAvg > tStart)
						{
							right = distAvg - 1;
							totalWidth = leftPlusDistAvgWidth - font.substringWidth(fullText, right, 2) + font.charWidth(fullText[right]);
						}
						else
						{
							return tEnd;
						}
					}
					else
						return distAvg;
				}
				else
					return left;
			} // while len(s[left..mid]) > width
			
			int bestRight = right;
			
			if (headWidth > width)
			{
				// The head already overflows, so the result steps back one character before left,
				// and no earlier than 0.
				bestRight = left == 0?left:left - 1;
			}
			else if (headWidth == width)
			{
				bestRight = left;
			}
			return bestRight;
		}
		return tEnd;
	}
	
	public static System.String getShortenString(System.String sText, int width, int fontNr)
	{
		// A non-positive width means no limit, and the text is returned unchanged.
		if (width <= 0)
		{
			return sText;
		}
		
		int end;
		if (s_useNativeFonts)
		{
			end = shortenStringNative(sText, 0, sText.Length, width, fontNr);
		}
		else
		{
			end = shortenStringRallaLinFonts(sText, 0, sText.Length, width, fontNr);
		}
		
		if (end < 1)
		{
			return "";
		}
		
		if (end < sText.Length)
		{
			// remove trailing ' '
			while (end > 0 && sText[end - 1] == ' ')
			{
				--end;
			}
			return new StringBuffer((javaNet.lang.String) sText.Substring(0, (end) - (0))).append(ELLIPSIS).ToString();
		}
		else
		{
			return sText;
		} 
	}
	
	public static int getShortenEnd(System.String fullText, int tStart, int tEnd, int width, int fontNr)
	{
		if (width <= 0)
		{
			return tEnd;
		}
		
		int end;
		if (s_useNativeFonts)
		{
			end = shortenStringNative(fullText, tStart, tEnd, width, fontNr);
		}
		else
		{
			end = shortenStringRallaLinFonts(fullText, tStart, tEnd, width, fontNr);
		}
		
		/* skip trailing spaces before the drawable end */
		if (end > 0 && end < tEnd)
		{
			// Spaces just before the cut are excluded, so the ellipsis follows the last word
			// directly.
			while (end > 0 && fullText[end - 1] == ' ')
			{
				--end;
			}
		}
		
		return end; 
	}
	

	/// <summary> Splits the text into lines that fit into the given width,
	/// breaking at spaces and newlines.</summary>
	public static System.String[] getWordWrappedLines(System.String sText, int width, int fontNr)
	{
		if (sText == null)
		{
			System.String[] rslt = new System.String[1];
			rslt[0] = "";
			return rslt;
		}
		
		int len = sText.Length;
		if (len == 0 || width < 1)
		{
			System.String[] rslt = new System.String[1];
			rslt[0] = sText;
			return rslt;
		}
		
		int space_pos = sText.IndexOf('\n');
		
		// Text that fits and has no newline is returned as one line without further scanning.
		if ((Fonts.getWidth(sText, fontNr) <= width) && (space_pos == - 1))
		{
			System.String[] rslt = new System.String[1];
			rslt[0] = sText;
			return rslt;
		}
		
		// always override -1 coming from indexOf('\n')
		space_pos = 0;
		
		int s;
		int e = 0;
		int es = len - 1;
		int start = 0;
		int end = 0;
		int bestEnd = 0;
		int count = 0;
		
		Vector vcLines = new Vector(3, 2);
		
		bool pHit = false;
		do
		{
			pHit = false;
			// get next break after current start
			s = start;
			for (; s < len; s++)
			{
				char chAct = sText[s];
				// A break comes at a space, at a newline, or at the last index, so the final word
				// is still measured.
				if (chAct == ' ' || chAct == '\n' || s == es)
				{
					if (chAct == '\n')
						pHit = true;
					space_pos = s;
					break;
				}
			}
			++(count);
			
			System.String line = sText.Substring(end, (space_pos) - (end));
			if (Fonts.getWidth(line, fontNr) > width)
			{
				// A first word that is too wide on its own is cut by character. Characters are
				// added until the width is reached, then the cut goes back two, one for the loop
				// overshoot and one for the character that broke the limit, keeping at least one character.
				if (count == 1)
				{
					line = "";
					for (e = end + 1; e < len && Fonts.getWidth(line, fontNr) < width; e++)
						line = sText.Substring(end, (e) - (end));
					vcLines.addElement(sText.Substring(end, System.Math.Max(e - 2, end + 1) - (end)));
					end = System.Math.Max(e - 2, end + 1);
					start = end;
					bestEnd = end;
				}
				else
				{
					// Otherwise the line ends at the last word break that fit, and the space at
					// bestEnd is skipped.
					vcLines.addElement(sText.Substring(end, (bestEnd) - (end)));
					end = bestEnd + 1;
					start = end;
					bestEnd = end;
				}
				count = 0;
			}
			else if (pHit)
			{
				count = 0;
				vcLines.addElement(line);
				end = space_pos + 1;
				start = end;
				bestEnd = end;
			}
			else
			{
				// The word fits, so the break point is remembered and scanning goes on with the
				// next word on the same line.
				bestEnd = space_pos;
				start = space_pos + 1;
			}
		}
		while (start < len);
		// The rest after the last break always becomes the final line, even when it is empty.
		vcLines.addElement(sText.Substring(end, (len) - (end)));
		
		if (vcLines.size() > 0)
		{
			System.String[] result = new System.String[vcLines.size()];
			vcLines.CopyTo(result);
			return result;
		}
		
		return null;
	}

	public static int getSkinFont(int contentType)
	{
		// Content types outside 0 to 22 fall back to CT_NORMAL instead of throwing.
		if (contentType > - 1 && contentType < NUM_CONTENT_TYPES)
		{
			return Fonts.s_fontTypes[contentType];
		}
		else
		{
			return Fonts.s_fontTypes[CT_NORMAL];
		}
	}
	
	public static int getSkinColor(int contentType)
	{
		if (contentType > - 1 && contentType < NUM_CONTENT_TYPES)
		{
			return Fonts.s_fontColors[contentType];
		}
		else
		{
			return Fonts.s_fontColors[CT_NORMAL];
		}
	}
	
	public virtual void  enableRallaLinFonts()
	{
		m_enableRallaLinFonts = true;
	}

	public static bool useNativeFonts()
	{
		return s_useNativeFonts;
	}
	
	
	/// <summary>you really don't want to change this method unless absolutely necessary!</summary>
	public static bool useNativeInput()
	{
		return s_useNativeInput;
	}
	
	/// <summary> Tells whether the fonts are set up for a non-latin language.</summary>
	public static bool useNonLatinFonts()
	{
		return s_useNonLatinFonts;
	}
	
	private bool m_isFullInitialized = false;
	/*------------------NEW NATIVE FONT CODE END----------------*/
}

}
