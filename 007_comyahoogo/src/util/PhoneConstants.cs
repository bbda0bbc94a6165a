/*
 * Turns a stored device parameter text into the static fields below. The static constructor calls
 * dataIsAvailable once, so the first use of any field already sees whatever text is stored at that
 * moment; later callers call dataIsAvailable again after new text has been stored. dataIsAvailable
 * fetches the text from StorageManager and hands it to readData only when it differs from
 * s_readText. readData splits the text into fields, finds each name's position in m_names and lets
 * setValue parse the value into the matching field. A FormatException while parsing is logged and
 * that field is left as it was, and fields missing from a newer text are not reset, so they keep
 * what an earlier text set.
 */
using System;
using com.yahoo.go.app;

namespace com.yahoo.go.util
{
	/// <summary>
	/// The device parameters: key codes, what the phone supports, and the workarounds it needs.
	/// They come as a configuration text (one "name=value" field per line, see
	/// ConfigDataParserConstants) from /DeviceParams.dat in the jar or from the server's reply;
	/// AppCfgMgr stores that text in the data store and calls dataIsAvailable(), which (re)reads
	/// the fields from it. A parameter the text does not name keeps its default. Flags are true
	/// for the value "1" only; int[] values are comma separated.
	/// </summary>
	public class PhoneConstants
	{
		/// <summary>
		/// The parameter names; the position of each is its case in readData's switch. New names go
		/// at the end. AppCfgMgr looks for its own RMS_ values after the first name in the text, so
		/// a device parameter text starts with m_names[0].
		/// </summary>
		public static readonly string[] m_names = {
			  "Softkey_1"                               //0
			, "Softkey_2"                               //1
			, "Softkey_Center"                          //2
			, "BackKeyCode"                             //3
			, "Callkey"                                 //4
			, "Delkey"                                  //5
			, "DelkeyNotBackspace"                      //6
			, "KeyCodeAddressBook"                      //7
			, "Inputmode_Key"                           //8
			, "CarouselAlignmentLandscape"              //9
			, "CarouselCachingMode"                     //10
			, "File_AccessPolicy"                       //11
			, "FontMethod"                              //12
			, "GPRSIconOffset"                          //13
			, "StatusBarIconOffset"                     //14
			, "MaxExifThumbRatio"                       //15
			, "MaxURLLengthForExternalBrowser"          //16
			, "NativeFont_LineSpacing"                  //17
			, "PIM_MaxItemCount"                        //18
			, "RMS_CategoryMax_FlickrFullImages"        //19
			, "RMS_CategoryMax_MapTiles"                //20
			, "RMS_MemCacheSize"                        //21
			, "RMS_UseStorageSize"                      //22
			, "RMS_UseStorages"                         //23
			, "SleepAfterPlatformRequestBeforeExit"     //24
			, "TimeCorrection"                          //25
			, "AddAllCommandsToMenu"                    //26
			, "AppMustBeClosedForCall"                  //27
			, "BBLandscapeInput"                        //28
			, "BBMapCenterKeyToFire"                    //29
			, "BBMenuStyle"                             //30
			, "BBPortrait7130"                          //31
			, "BBPortraitInput"                         //32
			, "BBScrollPanelByAlt"                      //33
			, "BBStartAttachmentSaveInThread"           //34
			, "BBUseDrawRGBInsteadOfRegion"             //35
			, "BB_RegisterTBAsynchron"                  //36
			, "BlackberryContactParserWorkaround"       //37
			, "BuildInGPS"                              //38
			, "CallSeriallyWorkaround"                  //39
			, "CanStartExternalBrowser"                 //40
			, "CloseConnectionOnCancel"                 //41
			, "DeviceHasAsciiKeyboard"                  //42
			, "DialogButtonsToTI"                       //43
			, "DimBackgroundForStackedComponents"       //44
			, "DoFileLogging"                           //45
			, "DontAskUserForCall"                      //46
			, "DontAskUserForExternalBrowserStart"      //47
			, "EnableGPSAlwaysOnMap"                    //48
			, "EnableScrollWheelInput"                  //49
			, "ForceRallaLinFontUsage"                  //50
			, "FreeNonVisibleImagesOnPage"              //51
			, "HasBackKey"                              //52
			, "HasDedicatedBackspace"                   //53
			, "HasPointerDevice"                        //54
			, "HideABCIndicator"                        //55
			, "HideCMDBarOnWP"                          //56
			, "HideInsertSpecInEditControl"             //57
			, "HideStatusBar"                           //58
			, "INCLUDE_ExternalVideo"                   //59
			, "InvertSoftKeys"                          //60
			, "LGWAForSeveralGraphicProblems"           //61
			, "LandscapeCMDBar_SK_Mode"                 //62
			, "Landscape_UseCSKSolution"                //63
			, "LogFreeMemory"                           //64
			, "MAIL_ON_STOP_HIDE"                       //65
			, "MAIL_STOPPED_INITIALLY"                  //66
			, "Moto_Input"                              //67
			, "NativeKeyRepeat"                         //68
			, "NoLocalPhotoSupport"                     //69
			, "NoServiceRepaintsCall"                   //70
			, "PIM_ContinueInitialImport"               //71
			, "PIM_ConvertPhones"                       //72
			, "PIM_EXCLUDED"                            //73
			, "PIM_EXCLUDE_POSTAL"                      //74
			, "PIM_FullSync"                            //75
			, "PIM_IgnorePrefForCRC"                    //76
			, "PhotoFoldersSupportSubFolders"           //77
			, "ProxyLoginRequests"                      //78
			, "RMS_StoreCachedData"                     //79
			, "SEDrawRGBIgnoresTranslation"             //80
			, "ShortenCSKString"                        //81
			, "ShowStatusBarClock"                      //82
			, "ShowTOS"                                 //83
			, "SkipUDPCloseOnExit"                      //84
			, "SupportHTTPS"                            //85
			, "SupportsCellReporting"                   //86
			, "SupportsGPS"                             //87
			, "SupportsHoldInNumberMode"                //88
			, "SupportsPortraitAndLandscape"            //89
			, "TwoWayNavigation"                        //90
			, "UDPUseIP"                                //91
			, "UseCallKeySpecialFeatures"               //92
			, "UseDelKeySpecialFeatures"                //93
			, "UseNativeFonts"                          //94
			, "UseRMSDecorator"                         //95
			, "UseSymbianThumbs"                        //96
			, "WeakReferenceWorkaround"                 //97
			, "SwitchToNumberDelay"                     //98
			, "NativeFont_Regular"                      //99
			, "NativeFont_Header"                       //100
			, "NativeFont_Emphasis"                     //101
			, "NativeFont_SoftBold"                     //102
			, "OverrideJPGWildcard"                     //103
			, "PhotoFolders"                            //104
			, "UserAgentString"                         //105
			, "PIM_Changable_Fields"                    //106
		};

		/// <summary>
		/// Integer parameters, cases 0 to 25 of setValue, parsed with Integer.parseInt; each stays
		/// 0 until a stored text names it.
		/// </summary>
		public static int Softkey_1;
		public static int Softkey_2;
		public static int Softkey_Center;
		public static int BackKeyCode;
		public static int Callkey;
		public static int Delkey;
		public static int DelkeyNotBackspace;
		public static int KeyCodeAddressBook;
		public static int Inputmode_Key;
		public static int CarouselAlignmentLandscape;
		public static int CarouselCachingMode;
		public static int File_AccessPolicy;
		public static int FontMethod;
		public static int GPRSIconOffset;
		public static int StatusBarIconOffset;
		public static int MaxExifThumbRatio;
		public static int MaxURLLengthForExternalBrowser;
		public static int NativeFont_LineSpacing;
		public static int PIM_MaxItemCount;
		public static int RMS_CategoryMax_FlickrFullImages;
		public static int RMS_CategoryMax_MapTiles;
		public static int RMS_MemCacheSize;
		public static int RMS_UseStorageSize;
		public static int RMS_UseStorages;
		public static int SleepAfterPlatformRequestBeforeExit;
		public static int TimeCorrection;
		/// <summary>
		/// Flags, cases 26 to 97, set by getBoolean: only the trimmed value "1" gives true, so
		/// "true", "yes" or "01" all give false.
		/// </summary>
		public static bool AddAllCommandsToMenu;
		public static bool AppMustBeClosedForCall;
		public static bool BBLandscapeInput;
		public static bool BBMapCenterKeyToFire;
		public static bool BBMenuStyle;
		public static bool BBPortrait7130;
		public static bool BBPortraitInput;
		public static bool BBScrollPanelByAlt;
		public static bool BBStartAttachmentSaveInThread;
		public static bool BBUseDrawRGBInsteadOfRegion;
		public static bool BB_RegisterTBAsynchron;
		public static bool BlackberryContactParserWorkaround;
		public static bool BuildInGPS;
		public static bool CallSeriallyWorkaround;
		public static bool CanStartExternalBrowser;
		public static bool CloseConnectionOnCancel;
		public static bool DeviceHasAsciiKeyboard;
		public static bool DialogButtonsToTI;
		public static bool DimBackgroundForStackedComponents;
		/// <summary>
		/// Also read by DebugHelper.log on every line it writes, so changing it through a new text
		/// switches file logging on or off at once.
		/// </summary>
		public static bool DoFileLogging;
		public static bool DontAskUserForCall;
		public static bool DontAskUserForExternalBrowserStart;
		public static bool EnableGPSAlwaysOnMap;
		public static bool EnableScrollWheelInput;
		public static bool ForceRallaLinFontUsage;
		public static bool FreeNonVisibleImagesOnPage;
		public static bool HasBackKey;
		public static bool HasDedicatedBackspace;
		public static bool HasPointerDevice;
		public static bool HideABCIndicator;
		public static bool HideCMDBarOnWP;
		public static bool HideInsertSpecInEditControl;
		public static bool HideStatusBar;
		public static bool INCLUDE_ExternalVideo;
		public static bool InvertSoftKeys;
		public static bool LGWAForSeveralGraphicProblems;
		public static bool LandscapeCMDBar_SK_Mode;
		public static bool Landscape_UseCSKSolution;
		public static bool LogFreeMemory;
		public static bool MAIL_ON_STOP_HIDE;
		public static bool MAIL_STOPPED_INITIALLY;
		public static bool Moto_Input;
		public static bool NativeKeyRepeat;
		public static bool NoLocalPhotoSupport;
		public static bool NoServiceRepaintsCall;
		public static bool PIM_ContinueInitialImport;
		public static bool PIM_ConvertPhones;
		public static bool PIM_EXCLUDED;
		public static bool PIM_EXCLUDE_POSTAL;
		public static bool PIM_FullSync;
		public static bool PIM_IgnorePrefForCRC;
		public static bool PhotoFoldersSupportSubFolders;
		public static bool ProxyLoginRequests;
		public static bool RMS_StoreCachedData;
		public static bool SEDrawRGBIgnoresTranslation;
		public static bool ShortenCSKString;
		public static bool ShowStatusBarClock;
		public static bool ShowTOS;
		public static bool SkipUDPCloseOnExit;
		public static bool SupportHTTPS;
		public static bool SupportsCellReporting;
		public static bool SupportsGPS;
		public static bool SupportsHoldInNumberMode;
		public static bool SupportsPortraitAndLandscape;
		public static bool TwoWayNavigation;
		public static bool UDPUseIP;
		public static bool UseCallKeySpecialFeatures;
		public static bool UseDelKeySpecialFeatures;
		public static bool UseNativeFonts;
		public static bool UseRMSDecorator;
		public static bool UseSymbianThumbs;
		public static bool WeakReferenceWorkaround;
		/// <summary>
		/// Case 98, the only long parameter, parsed with Long.parseLong; 0 until named.
		/// </summary>
		public static long SwitchToNumberDelay;
		/// <summary>
		/// Cases 99 to 102: taken as the trimmed text with no parsing, so an empty value gives an
		/// empty string, while a name never given leaves null.
		/// </summary>
		public static string NativeFont_Regular;
		public static string NativeFont_Header;
		public static string NativeFont_Emphasis;
		public static string NativeFont_SoftBold;
		/// <summary>The file name ending that marks photos, or "null" for none.</summary>
		public static string OverrideJPGWildcard = "null";
		/// <summary>
		/// Cases 104 and 105, taken as text like the font names; null until named.
		/// </summary>
		public static string PhotoFolders;
		public static string UserAgentString;
		/// <summary>
		/// Case 106, from getIntArray: null for an empty value or when never named, else one int
		/// per comma-separated part.
		/// </summary>
		public static int[] PIM_Changable_Fields;

		/// <summary>The name AppCfgMgr stores the device parameter text under (AppCfgMgr.STORE_DEVICE_PARAM_CONFIGURATION_NAME).</summary>
		private const string STORE_NAME = "y.go.cfg.devparam";

		/// <summary>The text the fields were last read from.</summary>
		private static string s_readText = null;
		/// <summary>
		/// Guards the compare of s_readText and the read that follows, so two callers bringing the
		/// same new text read it only once and never interleave their writes to the fields.
		/// </summary>
		private static object s_lock = new object();

		/// <summary>
		/// Runs before the first access to any static member, so even a call to dataIsAvailable
		/// from outside first reads the stored text here; that outer call then finds the same text
		/// and returns true without reading again.
		/// </summary>
		static PhoneConstants()
		{
			// If nothing is stored yet the fields keep their defaults until a later call to
			// dataIsAvailable finds a text.
			dataIsAvailable();
		}

		/// <summary>
		/// Whether device parameters are stored. When the stored text differs from the one last
		/// read, the fields are read from it again.
		/// </summary>
		public static bool dataIsAvailable()
		{
			// A stored object that is not a string counts the same as nothing stored, because "as"
			// gives null.
			string text = StorageManager.getDataObject_NE(STORE_NAME) as string;
			if (text == null)
			{
				// Nothing stored: no field is changed and the earlier values, or the defaults,
				// stay in place.
				return false;
			}
			// The text is fetched outside the lock; only the compare and the read are serialised.
			lock (s_lock)
			{
				// On the first read s_readText is null, so Equals is false and the text is read.
				if (!text.Equals(s_readText))
				{
					readData(text);
					// Set only after readData returns, so if readData throws anything other than
					// the FormatException it catches, the same text is read again on the next
					// call; fields it had set before the throw keep their new values.
					s_readText = text;
				}
			}
			return true;
		}

		/// <summary>
		/// Applies the fields in the order they appear in the text, so when a name appears twice
		/// the later value wins.
		/// </summary>
		private static void readData(string text)
		{
			// Position in m_names just after the last name matched, used as the guess for the next
			// field.
			int next = 0;
			foreach (string field in text.Split(ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR))
			{
				int split = field.IndexOf(ConfigDataParserConstants.DATA_SEPARATOR);
				// IndexOf gives -1 when there is no separator and 0 when the name is empty; both
				// are skipped, as is any field starting with "#".
				if (split <= 0 || field.StartsWith("#"))
					continue;
				// Name and value are trimmed, so spaces around the separator or a trailing
				// carriage return do not stop a match or a parse.
				string name = field.Substring(0, split).Trim();
				string value = field.Substring(split + 1).Trim();

				// The text usually follows the order of m_names, so the expected name is tried first.
				int nm = -1;
				// Example: after "Softkey_2" (position 1) next is 2, so "Softkey_Center" matches
				// here without a search; an out-of-order name falls back to Array.IndexOf over all
				// 107 names, and next then resumes after wherever it was found.
				if (next < m_names.Length && m_names[next].Equals(name))
					nm = next;
				else
					nm = Array.IndexOf(m_names, name);
				// Names not in m_names are skipped silently, so a newer text carrying extra names
				// still reads.
				if (nm == -1)
					continue;
				// Moved on only when a name matched, so an unknown field between two known ones
				// does not break the guess.
				next = nm + 1;

				// setValue assigns only after its parse returns, so a failed parse leaves the
				// field's earlier value untouched.
				try
				{
					setValue(nm, value);
				}
				catch (FormatException)
				{
					// Logged under LOG_INFO, giving the name and the raw value; reading goes on
					// with the next field.
					DebugHelper.log(DebugHelper.LOG_INFO, "[PhoneConstants] bad value for " + name + ": " + value);
				}
			}
		}

		/// <summary>
		/// Exact compare: the value is already trimmed, so " 1" counts, but "1.0" or "true" gives
		/// false.
		/// </summary>
		private static bool getBoolean(string value)
		{
			return "1".Equals(value);
		}

		/// <summary>
		/// Example: "3, 5,7" splits into three parts, each trimmed and parsed, giving {3, 5, 7}.
		/// </summary>
		private static int[] getIntArray(string value)
		{
			// An empty value gives null rather than an empty array.
			if (value.Length == 0)
				return null;
			string[] parts = value.Split(',');
			int[] result = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				result[i] = javaNet.lang.Integer.parseInt(parts[i].Trim());
			// The array is returned only when every part parsed, so a bad part leaves
			// PIM_Changable_Fields as it was.
			return result;
		}

		/// <summary>
		/// nm is always a position found in m_names, so it lies between 0 and 106; a name added to
		/// m_names needs a case with the same number here, or it is matched and then ignored
		/// because there is no default.
		/// </summary>
		private static void setValue(int nm, string value)
		{
			switch (nm)
			{
				// Cases 0 to 25 fill the int fields; a value that is not a whole number raises the
				// exception that readData catches.
				case 0:
					Softkey_1 = javaNet.lang.Integer.parseInt(value);
					break;
				case 1:
					Softkey_2 = javaNet.lang.Integer.parseInt(value);
					break;
				case 2:
					Softkey_Center = javaNet.lang.Integer.parseInt(value);
					break;
				case 3:
					BackKeyCode = javaNet.lang.Integer.parseInt(value);
					break;
				case 4:
					Callkey = javaNet.lang.Integer.parseInt(value);
					break;
				case 5:
					Delkey = javaNet.lang.Integer.parseInt(value);
					break;
				case 6:
					DelkeyNotBackspace = javaNet.lang.Integer.parseInt(value);
					break;
				case 7:
					KeyCodeAddressBook = javaNet.lang.Integer.parseInt(value);
					break;
				case 8:
					Inputmode_Key = javaNet.lang.Integer.parseInt(value);
					break;
				case 9:
					CarouselAlignmentLandscape = javaNet.lang.Integer.parseInt(value);
					break;
				case 10:
					CarouselCachingMode = javaNet.lang.Integer.parseInt(value);
					break;
				case 11:
					File_AccessPolicy = javaNet.lang.Integer.parseInt(value);
					break;
				case 12:
					FontMethod = javaNet.lang.Integer.parseInt(value);
					break;
				case 13:
					GPRSIconOffset = javaNet.lang.Integer.parseInt(value);
					break;
				case 14:
					StatusBarIconOffset = javaNet.lang.Integer.parseInt(value);
					break;
				case 15:
					MaxExifThumbRatio = javaNet.lang.Integer.parseInt(value);
					break;
				case 16:
					MaxURLLengthForExternalBrowser = javaNet.lang.Integer.parseInt(value);
					break;
				case 17:
					NativeFont_LineSpacing = javaNet.lang.Integer.parseInt(value);
					break;
				case 18:
					PIM_MaxItemCount = javaNet.lang.Integer.parseInt(value);
					break;
				case 19:
					RMS_CategoryMax_FlickrFullImages = javaNet.lang.Integer.parseInt(value);
					break;
				case 20:
					RMS_CategoryMax_MapTiles = javaNet.lang.Integer.parseInt(value);
					break;
				case 21:
					RMS_MemCacheSize = javaNet.lang.Integer.parseInt(value);
					break;
				case 22:
					RMS_UseStorageSize = javaNet.lang.Integer.parseInt(value);
					break;
				case 23:
					RMS_UseStorages = javaNet.lang.Integer.parseInt(value);
					break;
				case 24:
					SleepAfterPlatformRequestBeforeExit = javaNet.lang.Integer.parseInt(value);
					break;
				case 25:
					TimeCorrection = javaNet.lang.Integer.parseInt(value);
					break;
				// Cases 26 to 97 fill the flags and never throw, since getBoolean only compares
				// text.
				case 26:
					AddAllCommandsToMenu = getBoolean(value);
					break;
				case 27:
					AppMustBeClosedForCall = getBoolean(value);
					break;
				case 28:
					BBLandscapeInput = getBoolean(value);
					break;
				case 29:
					BBMapCenterKeyToFire = getBoolean(value);
					break;
				case 30:
					BBMenuStyle = getBoolean(value);
					break;
				case 31:
					BBPortrait7130 = getBoolean(value);
					break;
				case 32:
					BBPortraitInput = getBoolean(value);
					break;
				case 33:
					BBScrollPanelByAlt = getBoolean(value);
					break;
				case 34:
					BBStartAttachmentSaveInThread = getBoolean(value);
					break;
				case 35:
					BBUseDrawRGBInsteadOfRegion = getBoolean(value);
					break;
				case 36:
					BB_RegisterTBAsynchron = getBoolean(value);
					break;
				case 37:
					BlackberryContactParserWorkaround = getBoolean(value);
					break;
				case 38:
					BuildInGPS = getBoolean(value);
					break;
				case 39:
					CallSeriallyWorkaround = getBoolean(value);
					break;
				case 40:
					CanStartExternalBrowser = getBoolean(value);
					break;
				case 41:
					CloseConnectionOnCancel = getBoolean(value);
					break;
				case 42:
					DeviceHasAsciiKeyboard = getBoolean(value);
					break;
				case 43:
					DialogButtonsToTI = getBoolean(value);
					break;
				case 44:
					DimBackgroundForStackedComponents = getBoolean(value);
					break;
				case 45:
					DoFileLogging = getBoolean(value);
					break;
				case 46:
					DontAskUserForCall = getBoolean(value);
					break;
				case 47:
					DontAskUserForExternalBrowserStart = getBoolean(value);
					break;
				case 48:
					EnableGPSAlwaysOnMap = getBoolean(value);
					break;
				case 49:
					EnableScrollWheelInput = getBoolean(value);
					break;
				case 50:
					ForceRallaLinFontUsage = getBoolean(value);
					break;
				case 51:
					FreeNonVisibleImagesOnPage = getBoolean(value);
					break;
				case 52:
					HasBackKey = getBoolean(value);
					break;
				case 53:
					HasDedicatedBackspace = getBoolean(value);
					break;
				case 54:
					HasPointerDevice = getBoolean(value);
					break;
				case 55:
					HideABCIndicator = getBoolean(value);
					break;
				case 56:
					HideCMDBarOnWP = getBoolean(value);
					break;
				case 57:
					HideInsertSpecInEditControl = getBoolean(value);
					break;
				case 58:
					HideStatusBar = getBoolean(value);
					break;
				case 59:
					INCLUDE_ExternalVideo = getBoolean(value);
					break;
				case 60:
					InvertSoftKeys = getBoolean(value);
					break;
				case 61:
					LGWAForSeveralGraphicProblems = getBoolean(value);
					break;
				case 62:
					LandscapeCMDBar_SK_Mode = getBoolean(value);
					break;
				case 63:
					Landscape_UseCSKSolution = getBoolean(value);
					break;
				case 64:
					LogFreeMemory = getBoolean(value);
					break;
				case 65:
					MAIL_ON_STOP_HIDE = getBoolean(value);
					break;
				case 66:
					MAIL_STOPPED_INITIALLY = getBoolean(value);
					break;
				case 67:
					Moto_Input = getBoolean(value);
					break;
				case 68:
					NativeKeyRepeat = getBoolean(value);
					break;
				case 69:
					NoLocalPhotoSupport = getBoolean(value);
					break;
				case 70:
					NoServiceRepaintsCall = getBoolean(value);
					break;
				case 71:
					PIM_ContinueInitialImport = getBoolean(value);
					break;
				case 72:
					PIM_ConvertPhones = getBoolean(value);
					break;
				case 73:
					PIM_EXCLUDED = getBoolean(value);
					break;
				case 74:
					PIM_EXCLUDE_POSTAL = getBoolean(value);
					break;
				case 75:
					PIM_FullSync = getBoolean(value);
					break;
				case 76:
					PIM_IgnorePrefForCRC = getBoolean(value);
					break;
				case 77:
					PhotoFoldersSupportSubFolders = getBoolean(value);
					break;
				case 78:
					ProxyLoginRequests = getBoolean(value);
					break;
				case 79:
					RMS_StoreCachedData = getBoolean(value);
					break;
				case 80:
					SEDrawRGBIgnoresTranslation = getBoolean(value);
					break;
				case 81:
					ShortenCSKString = getBoolean(value);
					break;
				case 82:
					ShowStatusBarClock = getBoolean(value);
					break;
				case 83:
					ShowTOS = getBoolean(value);
					break;
				case 84:
					SkipUDPCloseOnExit = getBoolean(value);
					break;
				case 85:
					SupportHTTPS = getBoolean(value);
					break;
				case 86:
					SupportsCellReporting = getBoolean(value);
					break;
				case 87:
					SupportsGPS = getBoolean(value);
					break;
				case 88:
					SupportsHoldInNumberMode = getBoolean(value);
					break;
				case 89:
					SupportsPortraitAndLandscape = getBoolean(value);
					break;
				case 90:
					TwoWayNavigation = getBoolean(value);
					break;
				case 91:
					UDPUseIP = getBoolean(value);
					break;
				case 92:
					UseCallKeySpecialFeatures = getBoolean(value);
					break;
				case 93:
					UseDelKeySpecialFeatures = getBoolean(value);
					break;
				case 94:
					UseNativeFonts = getBoolean(value);
					break;
				case 95:
					UseRMSDecorator = getBoolean(value);
					break;
				case 96:
					UseSymbianThumbs = getBoolean(value);
					break;
				case 97:
					WeakReferenceWorkaround = getBoolean(value);
					break;
				// The only long; its parse can fail like the int cases.
				case 98:
					SwitchToNumberDelay = javaNet.lang.Long.parseLong(value);
					break;
				// Cases 99 to 105 store the text as given; these can never fail.
				case 99:
					NativeFont_Regular = value;
					break;
				case 100:
					NativeFont_Header = value;
					break;
				case 101:
					NativeFont_Emphasis = value;
					break;
				case 102:
					NativeFont_SoftBold = value;
					break;
				case 103:
					// Any value replaces the "null" string default, including an empty one.
					OverrideJPGWildcard = value;
					break;
				case 104:
					PhotoFolders = value;
					break;
				case 105:
					UserAgentString = value;
					break;
				// Case 106, the last name; a new parameter takes case 107 and goes at the end of
				// m_names.
				case 106:
					PIM_Changable_Fields = getIntArray(value);
					break;
			}
		}
	}
}
