/*
 * Lists the constants of the "mail" codepage. Its namespace number is 1, which gives it the lowest
 * codes of the four pages shown: T_ codes from 1280, and AN_ and AV_ codes from 256. Each run is a
 * gap-free sequence of literals, built as offset × 256 plus position, and the AN_ and AV_ runs
 * overlap number for number until the shorter one ends.
 */
using javaNet.lang;


namespace com.yahoo.go.app.protocol{

    public class CodepageMail
    {

	    internal const int MBOOSTER_MAX_INSTANCES = 0;

		//Codepage defs
		public const string NAMESPACE = "mail";
	    public const string ENCODING = "UTF-8";
	    /// <summary>
	    /// Each offset is NAMESPACE_MAIL times a page number: 1 × 5 = 5 for TAG_MAIL_OFFSET and 1 ×
	    /// 1 = 1 for ATTR_MAIL_OFFSET.
	    /// </summary>
	    public const int TAG_PAGE_NUMBER = 5;
	    public const int ATTR_PAGE_NUMBER = 1;
	    public const int NAMESPACE_MAIL = 1;
	    public const int TAG_MAIL_OFFSET = 5;
	    public const int ATTR_MAIL_OFFSET = 1;
	    /// <summary>
	    /// The first tag code is 5 × 256 = 1280. Later ones add their position, so T_MAIL_FROM at
	    /// position 20 is 1300 and T_MAIL_MID at position 24 is 1304.
	    /// </summary>
	    public const int T_MAIL_QUERY = 1280;
	    public const int T_MAIL_RESULT = 1281;
	    public const int T_MAIL_COMMANDS = 1282;
	    public const int T_MAIL_COMMAND = 1283;
	    public const int T_MAIL_ERROR = 1284;
	    public const int T_MAIL_COUNT = 1285;
	    public const int T_MAIL_FILTER = 1286;
	    public const int T_MAIL_DATE = 1287;
	    public const int T_MAIL_TYPE = 1288;
	    public const int T_MAIL_SIZE = 1289;
	    public const int T_MAIL_NAME = 1290;
	    public const int T_MAIL_NNAME = 1291;
	    public const int T_MAIL_VALUE = 1292;
	    public const int T_MAIL_LIST = 1293;
	    public const int T_MAIL_RESOLUTION = 1294;
	    public const int T_MAIL_X = 1295;
	    public const int T_MAIL_Y = 1296;
	    public const int T_MAIL_COLOR = 1297;
	    public const int T_MAIL_BINARY = 1298;
	    public const int T_MAIL_STARTINDEX = 1299;
	    public const int T_MAIL_FROM = 1300;
	    public const int T_MAIL_FOLDER = 1301;
	    public const int T_MAIL_TOTAL = 1302;
	    public const int T_MAIL_UNREAD = 1303;
	    public const int T_MAIL_MID = 1304;
	    public const int T_MAIL_NMID = 1305;
	    public const int T_MAIL_FID = 1306;
	    public const int T_MAIL_NFID = 1307;
	    public const int T_MAIL_CONTENTID = 1308;
	    public const int T_MAIL_MESSAGEPARTS = 1309;
	    public const int T_MAIL_NOENVELOPE = 1310;
	    public const int T_MAIL_TO = 1311;
	    public const int T_MAIL_CC = 1312;
	    public const int T_MAIL_BODY = 1313;
	    public const int T_MAIL_DELIVEREDTO = 1314;
	    public const int T_MAIL_ATTACHMENTS = 1315;
	    public const int T_MAIL_MESSAGE = 1316;
	    public const int T_MAIL_SUBJECT = 1317;
	    public const int T_MAIL_TOLIST = 1318;
	    public const int T_MAIL_CCLIST = 1319;
	    public const int T_MAIL_BCCLIST = 1320;
	    public const int T_MAIL_ATTACHMENTSAVAILABLE = 1321;
	    public const int T_MAIL_FORWARDED = 1322;
	    public const int T_MAIL_REPLIED = 1323;
	    public const int T_MAIL_MARKED = 1324;
	    public const int T_MAIL_CONTENT = 1325;
	    public const int T_MAIL_SORT = 1326;
	    public const int T_MAIL_SEARCHSTRING = 1327;
	    public const int T_MAIL_SEARCHFIELDS = 1328;
	    public const int T_MAIL_STATE = 1329;
	    public const int T_MAIL_FORWARD = 1330;
	    public const int T_MAIL_REPLY = 1331;
	    public const int T_MAIL_ADDRESS = 1332;
	    public const int T_MAIL_ITEM = 1333;
	    public const int T_MAIL_ANSWER = 1334;
	    public const int T_MAIL_DATA = 1335;
	    /// <summary>
	    /// The last tag is at position 56 (1336 − 1280), so a new tag continues at 1337.
	    /// </summary>
	    public const int T_MAIL_URL = 1336;
	    /// <summary>
	    /// Codes start at 1 × 256 = 256, so AN_MAIL_SIZE at position 9 is 265 and AN_MAIL_CHECKSUM,
	    /// the last one, is position 28.
	    /// </summary>
	    public const int AN_MAIL_TYPE = 256;
	    public const int AN_MAIL_ID = 257;
	    public const int AN_MAIL_CODE = 258;
	    public const int AN_MAIL_RETRY = 259;
	    public const int AN_MAIL_MORE = 260;
	    public const int AN_MAIL_TIMESTAMP = 261;
	    public const int AN_MAIL_COUNT = 262;
	    public const int AN_MAIL_TOTAL = 263;
	    public const int AN_MAIL_NAME = 264;
	    public const int AN_MAIL_SIZE = 265;
	    public const int AN_MAIL_INLINE = 266;
	    public const int AN_MAIL_MID = 267;
	    public const int AN_MAIL_FID = 268;
	    public const int AN_MAIL_BODYREF = 269;
	    public const int AN_MAIL_CID = 270;
	    public const int AN_MAIL_AID = 271;
	    public const int AN_MAIL_BID = 272;
	    public const int AN_MAIL_METHOD = 273;
	    public const int AN_MAIL_UPLOAD = 274;
	    public const int AN_MAIL_CHARSET = 275;
	    public const int AN_MAIL_ENCODING = 276;
	    public const int AN_MAIL_BINARY = 277;
	    public const int AN_MAIL_UNREAD = 278;
	    public const int AN_MAIL_SIG = 279;
	    public const int AN_MAIL_REPLYTO = 280;
	    public const int AN_MAIL_DEFAULT = 281;
	    public const int AN_MAIL_LANG = 282;
	    public const int AN_MAIL_URL = 283;
	    public const int AN_MAIL_CHECKSUM = 284;
	    /// <summary>
	    /// This run restarts at 256 and shares each number up to 284 with an AN_MAIL_ constant; for
	    /// example, AV_MAIL_USAGE and AN_MAIL_RETRY are both 259. Which run a value belongs to is
	    /// settled by where it appears, not by the number.
	    /// </summary>
	    public const int AV_MAIL_COMMANDS = 256;
	    public const int AV_MAIL_PERMANENT = 257;
	    public const int AV_MAIL_TEMPORARY = 258;
	    public const int AV_MAIL_USAGE = 259;
	    public const int AV_MAIL_REFRESH = 260;
	    public const int AV_MAIL_INSERTED = 261;
	    public const int AV_MAIL_DELETED = 262;
	    public const int AV_MAIL_MOVED = 263;
	    public const int AV_MAIL_RENAMED = 264;
	    public const int AV_MAIL_CHANGED = 265;
	    public const int AV_MAIL_IDCHANGED = 266;
	    public const int AV_MAIL_MAIL = 267;
	    public const int AV_MAIL_ALLFOLDERS = 268;
	    public const int AV_MAIL_FOLDERSBYTYPE = 269;
	    public const int AV_MAIL_FOLDERS = 270;
	    public const int AV_MAIL_MIDINFOLDERS = 271;
	    public const int AV_MAIL_MESSAGESINFOLDER = 272;
	    public const int AV_MAIL_MESSAGEDETAILS = 273;
	    public const int AV_MAIL_MESSAGELISTINFOLDER = 274;
	    public const int AV_MAIL_MESSAGESEARCH = 275;
	    public const int AV_MAIL_ATTACHMENT = 276;
	    public const int AV_MAIL_READ = 277;
	    public const int AV_MAIL_MARKED = 278;
	    public const int AV_MAIL_REPLIED = 279;
	    public const int AV_MAIL_FORWARDED = 280;
	    public const int AV_MAIL_SAVED = 281;
	    public const int AV_MAIL_FOLDERINSERTED = 282;
	    public const int AV_MAIL_FOLDERDELETED = 283;
	    public const int AV_MAIL_FOLDERRENAMED = 284;
	    public const int AV_MAIL_FOLDERIDCHANGED = 285;
	    public const int AV_MAIL_CAPTCHA_REQUEST = 286;
	    public const int AV_MAIL_CAPTCHA_RESPONSE = 287;
	    public const int AV_MAIL_READSETTINGS = 288;
	    /// <summary>
	    /// FALSE and TRUE are ordinary positions in this run, 289 and 290, not 0 and 1, so
	    /// comparisons must go through these constants.
	    /// </summary>
	    public const int AV_MAIL_FALSE = 289;
	    public const int AV_MAIL_TRUE = 290;
	    public const int AV_MAIL_LISTACCOUNTS = 291;
	    public const int AV_MAIL_FETCH = 292;
	    public const int AV_MAIL_COMMANDSANDMESSAGES = 293;
	    public const int AV_MAIL_SNIPPET = 294;
	    /// <summary>
	    /// The last value is at position 39 (295 − 256). From 285 upward this run no longer meets
	    /// AN_MAIL_ numbers, which end at 284.
	    /// </summary>
	    public const int AV_MAIL_CHECKFORUNREAD = 295;

		/// <summary>
		/// Typed as javaNet.lang Boolean and assigned null in the static constructor, so reads
		/// yield null rather than a true or false value.
		/// </summary>
		public readonly static Boolean STANDALONE; 
		static CodepageMail() { STANDALONE = null; }
		

	}

}
