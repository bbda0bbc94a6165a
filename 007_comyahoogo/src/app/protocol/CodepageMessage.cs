/*
 * Sets out the "message" codepage as literals. With namespace number 11, its T_ codes run from
 * 14080 and its AN_ and AV_ codes from 2816, each as offset × 256 plus position. The AV_ run, at
 * 59 values, is the longest of the three. It holds contiguous blocks, such as the twelve presence
 * states and the four ACTION_ values, whose numbers depend on their order in the run.
 */
using javaNet.lang;

namespace com.yahoo.go.app.protocol{

    public class CodepageMessage
    {

	    internal const int MBOOSTER_MAX_INSTANCES = 0;

		public const string NAMESPACE = "message";
	    public const string ENCODING = "UTF-8";
	    /// <summary>
	    /// The offsets follow from NAMESPACE_MESSAGE: 11 × 5 = 55 for tags and 11 × 1 = 11 for
	    /// attributes.
	    /// </summary>
	    public const int TAG_PAGE_NUMBER = 5;
	    public const int ATTR_PAGE_NUMBER = 1;
	    public const int NAMESPACE_MESSAGE = 11;
	    public const int TAG_MESSAGE_OFFSET = 55;
	    public const int ATTR_MESSAGE_OFFSET = 11;
	    /// <summary>
	    /// 55 × 256 = 14080 is position 0, so T_MESSAGE_PRESENCE at position 20 is 14100.
	    /// </summary>
	    public const int T_MESSAGE_QUERY = 14080;
	    public const int T_MESSAGE_RESULT = 14081;
	    public const int T_MESSAGE_COMMANDS = 14082;
	    public const int T_MESSAGE_COMMAND = 14083;
	    public const int T_MESSAGE_ERROR = 14084;
	    public const int T_MESSAGE_COUNT = 14085;
	    public const int T_MESSAGE_FILTER = 14086;
	    public const int T_MESSAGE_YID = 14087;
	    public const int T_MESSAGE_LIST = 14088;
	    public const int T_MESSAGE_DATA = 14089;
	    public const int T_MESSAGE_MESSAGE = 14090;
	    public const int T_MESSAGE_ID = 14091;
	    public const int T_MESSAGE_FROM = 14092;
	    public const int T_MESSAGE_SUBJECT = 14093;
	    public const int T_MESSAGE_LOGIN = 14094;
	    public const int T_MESSAGE_TYPE = 14095;
	    public const int T_MESSAGE_SEARCH_CONTENT = 14096;
	    public const int T_MESSAGE_TO = 14097;
	    public const int T_MESSAGE_CONV = 14098;
	    public const int T_MESSAGE_ITEM = 14099;
	    public const int T_MESSAGE_PRESENCE = 14100;
	    public const int T_MESSAGE_PID = 14101;
	    public const int T_MESSAGE_PHOTO = 14102;
	    public const int T_MESSAGE_CHECKSUM = 14103;
	    public const int T_MESSAGE_START = 14104;
	    public const int T_MESSAGE_STATUS = 14105;
	    public const int T_MESSAGE_GROUP = 14106;
	    public const int T_MESSAGE_ERROR_ACTION = 14107;
	    public const int T_MESSAGE_FIRSTNAME = 14108;
	    public const int T_MESSAGE_LASTTNAME = 14109;
	    public const int T_MESSAGE_AUTHORIZED = 14110;
	    public const int T_MESSAGE_TIMESTAMP = 14111;
	    public const int T_MESSAGE_ACTION = 14112;
	    public const int T_MESSAGE_SESSION = 14113;
	    public const int T_MESSAGE_PHOTOS = 14114;
	    /// <summary>
	    /// The last tag is at position 35 (14115 − 14080), and the next free code is 14116.
	    /// </summary>
	    public const int T_MESSAGE_ABID = 14115;
	    /// <summary>
	    /// Codes start at 11 × 256 = 2816 and end with AN_MESSAGE_ACCEPT_PHOTO at position 18,
	    /// 2834.
	    /// </summary>
	    public const int AN_MESSAGE_TYPE = 2816;
	    public const int AN_MESSAGE_ID = 2817;
	    public const int AN_MESSAGE_CODE = 2818;
	    public const int AN_MESSAGE_RETRY = 2819;
	    public const int AN_MESSAGE_MORE = 2820;
	    public const int AN_MESSAGE_TIMESTAMP = 2821;
	    public const int AN_MESSAGE_PROPERTY = 2822;
	    public const int AN_MESSAGE_URL = 2823;
	    public const int AN_MESSAGE_SIGNATURE = 2824;
	    public const int AN_MESSAGE_TOTAL = 2825;
	    public const int AN_MESSAGE_COUNT = 2826;
	    public const int AN_MESSAGE_GROUP = 2827;
	    public const int AN_MESSAGE_STATUS = 2828;
	    public const int AN_MESSAGE_ABID = 2829;
	    public const int AN_MESSAGE_AUTHORIZED = 2830;
	    public const int AN_MESSAGE_FILENAME = 2831;
	    public const int AN_MESSAGE_FILESIZE = 2832;
	    public const int AN_MESSAGE_SESSION = 2833;
	    public const int AN_MESSAGE_ACCEPT_PHOTO = 2834;
	    /// <summary>
	    /// This run restarts at 2816, so its first 19 values repeat AN_MESSAGE_ numbers; for
	    /// example, AV_MESSAGE_PRESENCE_BERIGHTBACK and AN_MESSAGE_ACCEPT_PHOTO are both 2834. The
	    /// two runs can only be told apart by where a number appears.
	    /// </summary>
	    public const int AV_MESSAGE_COMMANDS = 2816;
	    public const int AV_MESSAGE_PERMANENT = 2817;
	    public const int AV_MESSAGE_TEMPORARY = 2818;
	    public const int AV_MESSAGE_USAGE = 2819;
	    public const int AV_MESSAGE_REFRESH = 2820;
	    public const int AV_MESSAGE_YID = 2821;
	    public const int AV_MESSAGE_SEND_MESSAGE = 2822;
	    public const int AV_MESSAGE_GET_MESSAGES = 2823;
	    public const int AV_MESSAGE_GET_ARCHIVES = 2824;
	    public const int AV_MESSAGE_PRESENCE = 2825;
	    public const int AV_MESSAGE_OFFLINE = 2826;
	    public const int AV_MESSAGE_PHOTO = 2827;
	    public const int AV_MESSAGE_GET_USER_DATA = 2828;
	    public const int AV_MESSAGE_SIGN_IN = 2829;
	    public const int AV_MESSAGE_SIGN_OUT = 2830;
	    public const int AV_MESSAGE_GET_BUDDYLIST = 2831;
	    public const int AV_MESSAGE_SET_PRESENCE = 2832;
	    /// <summary>
	    /// The twelve presence states run from 2833 to 2844 with no gaps. Inserting one would shift
	    /// every later code, including ADD_BUDDY and the ACTION_ values.
	    /// </summary>
	    public const int AV_MESSAGE_PRESENCE_AVAILABLE = 2833;
	    public const int AV_MESSAGE_PRESENCE_BERIGHTBACK = 2834;
	    public const int AV_MESSAGE_PRESENCE_BUSY = 2835;
	    public const int AV_MESSAGE_PRESENCE_NOTATHOME = 2836;
	    public const int AV_MESSAGE_PRESENCE_NOTATMYDESK = 2837;
	    public const int AV_MESSAGE_PRESENCE_notattheoffice = 2838;
	    public const int AV_MESSAGE_PRESENCE_ONTHEPHONE = 2839;
	    public const int AV_MESSAGE_PRESENCE_VACATION = 2840;
	    public const int AV_MESSAGE_PRESENCE_LUNCH = 2841;
	    public const int AV_MESSAGE_PRESENCE_STEPPEDOUT = 2842;
	    public const int AV_MESSAGE_PRESENCE_INVISIBLE = 2843;
	    public const int AV_MESSAGE_PRESENCE_IDLE = 2844;
	    public const int AV_MESSAGE_ADD_BUDDY = 2845;
	    public const int AV_MESSAGE_REMOVE_BUDDY = 2846;
	    public const int AV_MESSAGE_ACCEPT_BUDDY = 2847;
	    public const int AV_MESSAGE_GET_ACTIONS = 2848;
	    public const int AV_MESSAGE_REPLACED = 2849;
	    public const int AV_MESSAGE_TIMEOUT = 2850;
	    public const int AV_MESSAGE_FAILURE = 2851;
	    public const int AV_MESSAGE_DENY_BUDDY = 2852;
	    public const int AV_MESSAGE_ONLINE = 2853;
	    public const int AV_MESSAGE_FAILED = 2854;
	    public const int AV_MESSAGE_AUTO_LOGIN = 2855;
	    public const int AV_MESSAGE_LOGIN_PROMPT = 2856;
	    public const int AV_MESSAGE_PROMPT = 2857;
	    public const int AV_MESSAGE_NO_ACTION = 2858;
	    public const int AV_MESSAGE_BLOCK_USER = 2859;
	    public const int AV_MESSAGE_UNBLOCK_USER = 2860;
	    public const int AV_MESSAGE_DEL_ARCHIVE = 2861;
	    public const int AV_MESSAGE_AUTHORIZATION_REQUEST = 2862;
	    public const int AV_MESSAGE_AUTHORIZATION_RESPONSE = 2863;
	    public const int AV_MESSAGE_PHOTO_INVITE = 2864;
	    public const int AV_MESSAGE_PHOTO_TRANSFER = 2865;
	    /// <summary>
	    /// ACCEPT, DECLINE, INVITE and CANCEL are consecutive, 2866 to 2869.
	    /// </summary>
	    public const int AV_MESSAGE_ACTION_ACCEPT = 2866;
	    public const int AV_MESSAGE_ACTION_DECLINE = 2867;
	    public const int AV_MESSAGE_ACTION_INVITE = 2868;
	    public const int AV_MESSAGE_ACTION_CANCEL = 2869;
	    public const int AV_MESSAGE_PHOTO_INVITE_REQUEST = 2870;
	    public const int AV_MESSAGE_PHOTO_INVITE_RESPONSE = 2871;
	    public const int AV_MESSAGE_PHOTO_TRANSFER_ERROR = 2872;
	    /// <summary>
	    /// YES and NO end the run at 2873 and 2874 (positions 57 and 58), so a new value would
	    /// start at 2875.
	    /// </summary>
	    public const int AV_MESSAGE_YES = 2873;
	    public const int AV_MESSAGE_NO = 2874;

		/// <summary>
		/// Declared as javaNet.lang Boolean and set to null by the static constructor; a reader
		/// receives null, not a flag value.
		/// </summary>
		public readonly static Boolean STANDALONE; 
		static CodepageMessage() { STANDALONE = null; }
	}
}
