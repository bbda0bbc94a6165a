using System;
using javaNet.lang;

namespace com.yahoo.go.app.protocol
{
    
    
    /// <summary>
    /// Generated code for tokens defined in codepage.xml
    /// </summary>
    public class Codepage
    {
        
        /// <summary>common namespace</summary>
        public const string NAMESPACE = null;
        
        /// <summary>common encoding</summary>
        public const string ENCODING = "UTF-8";
        
        /// <summary>type all request</summary>
        public const int T_ALL_REQUEST = 0;
        
        /// <summary>type all response</summary>
        public const int T_ALL_RESPONSE = 1;
        
        /// <summary>type all query</summary>
        public const int T_ALL_QUERY = 2;
        
        /// <summary>type all result</summary>
        public const int T_ALL_RESULT = 3;
        
        /// <summary>type all commands</summary>
        public const int T_ALL_COMMANDS = 4;
        
        /// <summary>type all command</summary>
        public const int T_ALL_COMMAND = 5;
        
        /// <summary>type all error</summary>
        public const int T_ALL_ERROR = 6;
        
        /// <summary>type all count</summary>
        public const int T_ALL_COUNT = 7;
        
        /// <summary>type all filter</summary>
        public const int T_ALL_FILTER = 8;
        
        /// <summary>attribute all devtype</summary>
        public const int AN_ALL_DEVTYPE = 0;
        
        /// <summary>attribute all deployver</summary>
        public const int AN_ALL_DEPLOYVER = 1;
        
        /// <summary>attribute all app</summary>
        public const int AN_ALL_APP = 2;
        
        /// <summary>attribute all appver</summary>
        public const int AN_ALL_APPVER = 3;
        
        /// <summary>attribute all api</summary>
        public const int AN_ALL_API = 4;
        
        /// <summary>attribute all apiver</summary>
        public const int AN_ALL_APIVER = 5;
        
        /// <summary>attribute all timestamp</summary>
        public const int AN_ALL_TIMESTAMP = 6;
        
        /// <summary>attribute all notification</summary>
        public const int AN_ALL_NOTIFICATION = 7;
        
        /// <summary>attribute all acknotification</summary>
        public const int AN_ALL_ACKNOTIFICATION = 8;
        
        /// <summary>attribute all id</summary>
        public const int AN_ALL_ID = 9;
        
        /// <summary>attribute all type</summary>
        public const int AN_ALL_TYPE = 10;
        
        /// <summary>attribute all code</summary>
        public const int AN_ALL_CODE = 11;
        
        /// <summary>attribute all retry</summary>
        public const int AN_ALL_RETRY = 12;
        
        /// <summary>attribute all more</summary>
        public const int AN_ALL_MORE = 13;
        
        /// <summary>value all commands</summary>
        public const int AV_ALL_COMMANDS = 0;
        
        /// <summary>value all permanent</summary>
        public const int AV_ALL_PERMANENT = 1;
        
        /// <summary>value all temporary</summary>
        public const int AV_ALL_TEMPORARY = 2;
        
        /// <summary>value all usage</summary>
        public const int AV_ALL_USAGE = 3;
        
        /// <summary>value all refresh</summary>
        public const int AV_ALL_REFRESH = 4;
        
        /// <summary>type photo date</summary>
        public const int T_PHOTO_DATE = 9;
        
        /// <summary>type photo type</summary>
        public const int T_PHOTO_TYPE = 10;
        
        /// <summary>type photo size</summary>
        public const int T_PHOTO_SIZE = 11;
        
        /// <summary>type photo name</summary>
        public const int T_PHOTO_NAME = 12;
        
        /// <summary>type photo nname</summary>
        public const int T_PHOTO_NNAME = 13;
        
        /// <summary>type photo description</summary>
        public const int T_PHOTO_DESCRIPTION = 14;
        
        /// <summary>type photo list</summary>
        public const int T_PHOTO_LIST = 15;
        
        /// <summary>type photo resolution</summary>
        public const int T_PHOTO_RESOLUTION = 16;
        
        /// <summary>type photo x</summary>
        public const int T_PHOTO_X = 17;
        
        /// <summary>type photo y</summary>
        public const int T_PHOTO_Y = 18;
        
        /// <summary>type photo color</summary>
        public const int T_PHOTO_COLOR = 19;
        
        /// <summary>type photo binary</summary>
        public const int T_PHOTO_BINARY = 20;
        
        /// <summary>type photo startindex</summary>
        public const int T_PHOTO_STARTINDEX = 21;
        
        /// <summary>type photo from</summary>
        public const int T_PHOTO_FROM = 22;
        
        /// <summary>type photo public</summary>
        public const int T_PHOTO_PUBLIC = 23;
        
        /// <summary>type photo position</summary>
        public const int T_PHOTO_POSITION = 24;
        
        /// <summary>type photo owner</summary>
        public const int T_PHOTO_OWNER = 25;
        
        /// <summary>type photo url</summary>
        public const int T_PHOTO_URL = 26;
        
        /// <summary>type photo pid</summary>
        public const int T_PHOTO_PID = 27;
        
        /// <summary>type photo npid</summary>
        public const int T_PHOTO_NPID = 28;
        
        /// <summary>type photo aid</summary>
        public const int T_PHOTO_AID = 29;
        
        /// <summary>type photo naid</summary>
        public const int T_PHOTO_NAID = 30;
        
        /// <summary>type photo album</summary>
        public const int T_PHOTO_ALBUM = 31;
        
        /// <summary>type photo binaryid</summary>
        public const int T_PHOTO_BINARYID = 32;
        
        /// <summary>type photo comments</summary>
        public const int T_PHOTO_COMMENTS = 33;
        
        /// <summary>type photo comment</summary>
        public const int T_PHOTO_COMMENT = 34;
        
        /// <summary>type photo photos</summary>
        public const int T_PHOTO_PHOTOS = 35;
        
        /// <summary>type photo photo</summary>
        public const int T_PHOTO_PHOTO = 36;
        
        /// <summary>type photo reverse</summary>
        public const int T_PHOTO_REVERSE = 37;
        
        /// <summary>type photo uploadtime</summary>
        public const int T_PHOTO_UPLOADTIME = 38;
        
        /// <summary>type photo lastmodified</summary>
        public const int T_PHOTO_LASTMODIFIED = 39;
        
        /// <summary>attribute photo count</summary>
        public const int AN_PHOTO_COUNT = 11;
        
        /// <summary>attribute photo total</summary>
        public const int AN_PHOTO_TOTAL = 12;
        
        /// <summary>attribute photo name</summary>
        public const int AN_PHOTO_NAME = 13;
        
        /// <summary>attribute photo inline</summary>
        public const int AN_PHOTO_INLINE = 14;
        
        /// <summary>attribute photo size</summary>
        public const int AN_PHOTO_SIZE = 15;
        
        /// <summary>attribute photo pid</summary>
        public const int AN_PHOTO_PID = 16;
        
        /// <summary>attribute photo aid</summary>
        public const int AN_PHOTO_AID = 17;
        
        /// <summary>value photo inserted</summary>
        public const int AV_PHOTO_INSERTED = 5;
        
        /// <summary>value photo deleted</summary>
        public const int AV_PHOTO_DELETED = 6;
        
        /// <summary>value photo moved</summary>
        public const int AV_PHOTO_MOVED = 7;
        
        /// <summary>value photo renamed</summary>
        public const int AV_PHOTO_RENAMED = 8;
        
        /// <summary>value photo changed</summary>
        public const int AV_PHOTO_CHANGED = 9;
        
        /// <summary>value photo idchanged</summary>
        public const int AV_PHOTO_IDCHANGED = 10;
        
        /// <summary>value photo photo</summary>
        public const int AV_PHOTO_PHOTO = 11;
        
        /// <summary>value photo photos</summary>
        public const int AV_PHOTO_PHOTOS = 12;
        
        /// <summary>value photo photosinalbum</summary>
        public const int AV_PHOTO_PHOTOSINALBUM = 13;
        
        /// <summary>value photo allalbums</summary>
        public const int AV_PHOTO_ALLALBUMS = 14;
        
        /// <summary>value photo albums</summary>
        public const int AV_PHOTO_ALBUMS = 15;
        
        /// <summary>value photo photobinary</summary>
        public const int AV_PHOTO_PHOTOBINARY = 16;
        
        /// <summary>value photo friendsalbums</summary>
        public const int AV_PHOTO_FRIENDSALBUMS = 17;
        
        /// <summary>value photo albuminserted</summary>
        public const int AV_PHOTO_ALBUMINSERTED = 18;
        
        /// <summary>value photo albumdeleted</summary>
        public const int AV_PHOTO_ALBUMDELETED = 19;
        
        /// <summary>value photo albumrenamed</summary>
        public const int AV_PHOTO_ALBUMRENAMED = 20;
        
        /// <summary>value photo albumrearranged</summary>
        public const int AV_PHOTO_ALBUMREARRANGED = 21;
        
        /// <summary>value photo albumchanged</summary>
        public const int AV_PHOTO_ALBUMCHANGED = 26;
        
        /// <summary>value photo albumidchanged</summary>
        public const int AV_PHOTO_ALBUMIDCHANGED = 22;
        
        /// <summary>value photo invitation</summary>
        public const int AV_PHOTO_INVITATION = 23;
        
        /// <summary>value photo subscribe</summary>
        public const int AV_PHOTO_SUBSCRIBE = 24;
        
        /// <summary>value photo addedcomment</summary>
        public const int AV_PHOTO_ADDEDCOMMENT = 25;
        
        /// <summary>type flickr aid</summary>
        public const int T_FLICKR_AID = 9;
        
        /// <summary>type flickr album</summary>
        public const int T_FLICKR_ALBUM = 10;
        
        /// <summary>type flickr album ids</summary>
        public const int T_FLICKR_ALBUM_IDS = 11;
        
        /// <summary>type flickr checksum</summary>
        public const int T_FLICKR_CHECKSUM = 12;
        
        /// <summary>type flickr color</summary>
        public const int T_FLICKR_COLOR = 13;
        
        /// <summary>type flickr comment</summary>
        public const int T_FLICKR_COMMENT = 14;
        
        /// <summary>type flickr comments</summary>
        public const int T_FLICKR_COMMENTS = 15;
        
        /// <summary>type flickr contact</summary>
        public const int T_FLICKR_CONTACT = 16;
        
        /// <summary>type flickr contacts</summary>
        public const int T_FLICKR_CONTACTS = 17;
        
        /// <summary>type flickr date lastupdate</summary>
        public const int T_FLICKR_DATE_LAST_UPDATE = 18;
        
        /// <summary>type flickr date upload</summary>
        public const int T_FLICKR_DATE_UPLOAD = 19;
        
        /// <summary>type flickr description</summary>
        public const int T_FLICKR_DESCRIPTION = 20;
        
        /// <summary>type flickr extrainfo</summary>
        public const int T_FLICKR_EXTRAINFO = 21;
        
        /// <summary>type flickr flickr</summary>
        public const int T_FLICKR_FLICKR = 22;
        
        /// <summary>type flickr id</summary>
        public const int T_FLICKR_ID = 23;
        
        /// <summary>type flickr image</summary>
        public const int T_FLICKR_IMAGE = 24;
        
        /// <summary>type flickr include self</summary>
        public const int T_FLICKR_INCLUDE_SELF = 25;
        
        /// <summary>type flickr inlineimages</summary>
        public const int T_FLICKR_INLINEIMAGES = 26;
        
        /// <summary>type flickr is family</summary>
        public const int T_FLICKR_IS_FAMILY = 27;
        
        /// <summary>type flickr is friend</summary>
        public const int T_FLICKR_IS_FRIEND = 28;
        
        /// <summary>type flickr is public</summary>
        public const int T_FLICKR_IS_PUBLIC = 29;
        
        /// <summary>type flickr just friends</summary>
        public const int T_FLICKR_JUST_FRIENDS = 30;
        
        /// <summary>type flickr list</summary>
        public const int T_FLICKR_LIST = 31;
        
        /// <summary>type flickr message</summary>
        public const int T_FLICKR_MESSAGE = 32;
        
        /// <summary>type flickr naid</summary>
        public const int T_FLICKR_NAID = 33;
        
        /// <summary>type flickr name</summary>
        public const int T_FLICKR_NAME = 34;
        
        /// <summary>type flickr nid</summary>
        public const int T_FLICKR_NID = 35;
        
        /// <summary>type flickr nname</summary>
        public const int T_FLICKR_NNAME = 36;
        
        /// <summary>type flickr npid</summary>
        public const int T_FLICKR_NPID = 37;
        
        /// <summary>type flickr owner</summary>
        public const int T_FLICKR_OWNER = 38;
        
        /// <summary>type flickr owner id</summary>
        public const int T_FLICKR_OWNER_ID = 39;
        
        /// <summary>type flickr pagenumber</summary>
        public const int T_FLICKR_PAGENUMBER = 40;
        
        /// <summary>type flickr perpage</summary>
        public const int T_FLICKR_PERPAGE = 41;
        
        /// <summary>type flickr photo</summary>
        public const int T_FLICKR_PHOTO = 42;
        
        /// <summary>type flickr pid</summary>
        public const int T_FLICKR_PID = 43;
        
        /// <summary>type flickr pids</summary>
        public const int T_FLICKR_PIDS = 44;
        
        /// <summary>type flickr position</summary>
        public const int T_FLICKR_POSITION = 45;
        
        /// <summary>type flickr realname</summary>
        public const int T_FLICKR_REALNAME = 46;
        
        /// <summary>type flickr resolution</summary>
        public const int T_FLICKR_RESOLUTION = 47;
        
        /// <summary>type flickr searchtext</summary>
        public const int T_FLICKR_SEARCHTEXT = 48;
        
        /// <summary>type flickr single photo</summary>
        public const int T_FLICKR_SINGLE_PHOTO = 49;
        
        /// <summary>type flickr tagmode</summary>
        public const int T_FLICKR_TAGMODE = 50;
        
        /// <summary>type flickr tags</summary>
        public const int T_FLICKR_TAGS = 51;
        
        /// <summary>type flickr to email</summary>
        public const int T_FLICKR_TO_EMAIL = 52;
        
        /// <summary>type flickr to name</summary>
        public const int T_FLICKR_TO_NAME = 53;
        
        /// <summary>type flickr username</summary>
        public const int T_FLICKR_USERNAME = 54;
        
        /// <summary>type flickr x</summary>
        public const int T_FLICKR_X = 55;
        
        /// <summary>type flickr y</summary>
        public const int T_FLICKR_Y = 56;
        
        /// <summary>attribute flickr aid</summary>
        public const int AN_FLICKR_AID = 14;
        
        /// <summary>attribute flickr author</summary>
        public const int AN_FLICKR_AUTHOR = 15;
        
        /// <summary>attribute flickr authorname</summary>
        public const int AN_FLICKR_AUTHORNAME = 16;
        
        /// <summary>attribute flickr cid</summary>
        public const int AN_FLICKR_CID = 17;
        
        /// <summary>attribute flickr count</summary>
        public const int AN_FLICKR_COUNT = 18;
        
        /// <summary>attribute flickr date create</summary>
        public const int AN_FLICKR_DATE_CREATE = 19;
        
        /// <summary>attribute flickr flickr</summary>
        public const int AN_FLICKR_FLICKR = 20;
        
        /// <summary>attribute flickr isbinary</summary>
        public const int AN_FLICKR_IS_BINARY = 21;
        
        /// <summary>attribute flickr isinlinedbinary</summary>
        public const int AN_FLICKR_IS_INLINED_BINARY = 22;
        
        /// <summary>attribute flickr name</summary>
        public const int AN_FLICKR_NAME = 23;
        
        /// <summary>attribute flickr pid</summary>
        public const int AN_FLICKR_PID = 24;
        
        /// <summary>attribute flickr status</summary>
        public const int AN_FLICKR_STATUS = 25;
        
        /// <summary>attribute flickr total</summary>
        public const int AN_FLICKR_TOTAL = 26;
        
        /// <summary>attribute flickr yinlinebinary</summary>
        public const int AN_FLICKR_YINLINEBINARY = 27;
        
        /// <summary>attribute flickr url</summary>
        public const int AN_FLICKR_URL = 28;
        
        /// <summary>attribute flickr raw url</summary>
        public const int AN_FLICKR_RAW_URL = 29;
        
        /// <summary>attribute flickr can comment</summary>
        public const int AN_FLICKR_CAN_COMMENT = 30;
        
        /// <summary>attribute flickr favorite</summary>
        public const int AN_FLICKR_FAVORITE = 31;
        
        /// <summary>attribute flickr rotate</summary>
        public const int AN_FLICKR_ROTATE = 32;
        
        /// <summary>attribute flickr signature</summary>
        public const int AN_FLICKR_SIGNATURE = 33;
        
        /// <summary>value flickr albumchanged</summary>
        public const int AV_FLICKR_ALBUMCHANGED = 5;
        
        /// <summary>value flickr albumdeleted</summary>
        public const int AV_FLICKR_ALBUMDELETED = 6;
        
        /// <summary>value flickr albumidchanged</summary>
        public const int AV_FLICKR_ALBUMIDCHANGED = 7;
        
        /// <summary>value flickr albuminserted</summary>
        public const int AV_FLICKR_ALBUMINSERTED = 8;
        
        /// <summary>value flickr albumphotoinserted</summary>
        public const int AV_FLICKR_ALBUMPHOTOINSERTED = 9;
        
        /// <summary>value flickr albumphotoremoved</summary>
        public const int AV_FLICKR_ALBUMPHOTOREMOVED = 10;
        
        /// <summary>value flickr albumrearranged</summary>
        public const int AV_FLICKR_ALBUMREARRANGED = 11;
        
        /// <summary>value flickr albumrenamed</summary>
        public const int AV_FLICKR_ALBUMRENAMED = 12;
        
        /// <summary>value flickr changed</summary>
        public const int AV_FLICKR_CHANGED = 13;
        
        /// <summary>value flickr commentadded</summary>
        public const int AV_FLICKR_COMMENTADDED = 14;
        
        /// <summary>value flickr commentchanged</summary>
        public const int AV_FLICKR_COMMENTCHANGED = 15;
        
        /// <summary>value flickr commentidchanged</summary>
        public const int AV_FLICKR_COMMENTIDCHANGED = 16;
        
        /// <summary>value flickr commentremoved</summary>
        public const int AV_FLICKR_COMMENTREMOVED = 17;
        
        /// <summary>value flickr deleted</summary>
        public const int AV_FLICKR_DELETED = 18;
        
        /// <summary>value flickr finduser</summary>
        public const int AV_FLICKR_FIND_USER = 19;
        
        /// <summary>value flickr flickr</summary>
        public const int AV_FLICKR_FLICKR = 20;
        
        /// <summary>value flickr getalbumsphotos</summary>
        public const int AV_FLICKR_GET_ALBUMS_PHOTOS = 21;
        
        /// <summary>value flickr getchecksums</summary>
        public const int AV_FLICKR_GET_CHECKSUMS = 22;
        
        /// <summary>value flickr getcomments</summary>
        public const int AV_FLICKR_GET_COMMENTS = 23;
        
        /// <summary>value flickr getcontactsphotos</summary>
        public const int AV_FLICKR_GET_CONTACTS_PHOTOS = 24;
        
        /// <summary>value flickr getinterestingnessphotos</summary>
        public const int AV_FLICKR_GET_INTERESTINGNESS_PHOTOS = 25;
        
        /// <summary>value flickr getphotodetails</summary>
        public const int AV_FLICKR_GET_PHOTO_DETAILS = 26;
        
        /// <summary>value flickr getphotos</summary>
        public const int AV_FLICKR_GET_PHOTOS = 27;
        
        /// <summary>value flickr getrecentphotos</summary>
        public const int AV_FLICKR_GET_RECENT_PHOTOS = 28;
        
        /// <summary>value flickr idchanged</summary>
        public const int AV_FLICKR_IDCHANGED = 29;
        
        /// <summary>value flickr inserted</summary>
        public const int AV_FLICKR_INSERTED = 30;
        
        /// <summary>value flickr invitation</summary>
        public const int AV_FLICKR_INVITATION = 31;
        
        /// <summary>value flickr listalbums</summary>
        public const int AV_FLICKR_LIST_ALBUMS = 32;
        
        /// <summary>value flickr listcontacts</summary>
        public const int AV_FLICKR_LIST_CONTACTS = 33;
        
        /// <summary>value flickr listphotosets</summary>
        public const int AV_FLICKR_LIST_PHOTOSETS = 34;
        
        /// <summary>value flickr moved</summary>
        public const int AV_FLICKR_MOVED = 35;
        
        /// <summary>value flickr ok</summary>
        public const int AV_FLICKR_OK = 36;
        
        /// <summary>value flickr photostream</summary>
        public const int AV_FLICKR_PHOTOSTREAM = 37;
        
        /// <summary>value flickr renamed</summary>
        public const int AV_FLICKR_RENAMED = 38;
        
        /// <summary>value flickr subscribed</summary>
        public const int AV_FLICKR_SUBSCRIBED = 39;
        
        /// <summary>value flickr accountenabled</summary>
        public const int AV_FLICKR_ACCOUNT_ENABLED = 40;
        
        /// <summary>value flickr getactivityphotosrecent</summary>
        public const int AV_FLICKR_GET_PHOTOS_RECENT_ACTIVITY = 41;
        
        /// <summary>value flickr getactivityreceivedcommentsrecent</summary>
        public const int AV_FLICKR_GET_COMMENTED_PHOTOS_RECENT_ACTIVITY = 42;
        
        /// <summary>value flickr getfavoritephotos</summary>
        public const int AV_FLICKR_GET_FAVORITE_PHOTOS = 43;
        
        /// <summary>value flickr favoriteadded</summary>
        public const int AV_FLICKR_FAVORITE_ADDED = 44;
        
        /// <summary>type mail date</summary>
        public const int T_MAIL_DATE = 9;
        
        /// <summary>type mail type</summary>
        public const int T_MAIL_TYPE = 10;
        
        /// <summary>type mail size</summary>
        public const int T_MAIL_SIZE = 11;
        
        /// <summary>type mail name</summary>
        public const int T_MAIL_NAME = 12;
        
        /// <summary>type mail nname</summary>
        public const int T_MAIL_NNAME = 13;
        
        /// <summary>type mail value</summary>
        public const int T_MAIL_VALUE = 14;
        
        /// <summary>type mail list</summary>
        public const int T_MAIL_LIST = 15;
        
        /// <summary>type mail resolution</summary>
        public const int T_MAIL_RESOLUTION = 16;
        
        /// <summary>type mail x</summary>
        public const int T_MAIL_X = 17;
        
        /// <summary>type mail y</summary>
        public const int T_MAIL_Y = 18;
        
        /// <summary>type mail color</summary>
        public const int T_MAIL_COLOR = 19;
        
        /// <summary>type mail binary</summary>
        public const int T_MAIL_BINARY = 20;
        
        /// <summary>type mail startindex</summary>
        public const int T_MAIL_STARTINDEX = 21;
        
        /// <summary>type mail from</summary>
        public const int T_MAIL_FROM = 22;
        
        /// <summary>type mail folder</summary>
        public const int T_MAIL_FOLDER = 23;
        
        /// <summary>type mail total</summary>
        public const int T_MAIL_TOTAL = 24;
        
        /// <summary>type mail unread</summary>
        public const int T_MAIL_UNREAD = 25;
        
        /// <summary>type mail mid</summary>
        public const int T_MAIL_MID = 26;
        
        /// <summary>type mail nmid</summary>
        public const int T_MAIL_NMID = 27;
        
        /// <summary>type mail fid</summary>
        public const int T_MAIL_FID = 28;
        
        /// <summary>type mail nfid</summary>
        public const int T_MAIL_NFID = 29;
        
        /// <summary>type mail contentid</summary>
        public const int T_MAIL_CONTENTID = 30;
        
        /// <summary>type mail messageparts</summary>
        public const int T_MAIL_MESSAGEPARTS = 31;
        
        /// <summary>type mail noenvelope</summary>
        public const int T_MAIL_NOENVELOPE = 32;
        
        /// <summary>type mail to</summary>
        public const int T_MAIL_TO = 33;
        
        /// <summary>type mail cc</summary>
        public const int T_MAIL_CC = 34;
        
        /// <summary>type mail body</summary>
        public const int T_MAIL_BODY = 35;
        
        /// <summary>type mail deliveredto</summary>
        public const int T_MAIL_DELIVEREDTO = 36;
        
        /// <summary>type mail attachments</summary>
        public const int T_MAIL_ATTACHMENTS = 37;
        
        /// <summary>type mail message</summary>
        public const int T_MAIL_MESSAGE = 38;
        
        /// <summary>type mail subject</summary>
        public const int T_MAIL_SUBJECT = 39;
        
        /// <summary>type mail tolist</summary>
        public const int T_MAIL_TOLIST = 40;
        
        /// <summary>type mail cclist</summary>
        public const int T_MAIL_CCLIST = 41;
        
        /// <summary>type mail bcclist</summary>
        public const int T_MAIL_BCCLIST = 42;
        
        /// <summary>type mail attachmentsavailable</summary>
        public const int T_MAIL_ATTACHMENTSAVAILABLE = 43;
        
        /// <summary>type mail forwarded</summary>
        public const int T_MAIL_FORWARDED = 44;
        
        /// <summary>type mail replied</summary>
        public const int T_MAIL_REPLIED = 45;
        
        /// <summary>type mail marked</summary>
        public const int T_MAIL_MARKED = 46;
        
        /// <summary>type mail content</summary>
        public const int T_MAIL_CONTENT = 47;
        
        /// <summary>type mail sort</summary>
        public const int T_MAIL_SORT = 48;
        
        /// <summary>type mail searchstring</summary>
        public const int T_MAIL_SEARCHSTRING = 49;
        
        /// <summary>type mail searchfields</summary>
        public const int T_MAIL_SEARCHFIELDS = 50;
        
        /// <summary>type mail state</summary>
        public const int T_MAIL_STATE = 51;
        
        /// <summary>type mail forward</summary>
        public const int T_MAIL_FORWARD = 52;
        
        /// <summary>type mail reply</summary>
        public const int T_MAIL_REPLY = 53;
        
        /// <summary>type mail address</summary>
        public const int T_MAIL_ADDRESS = 54;
        
        /// <summary>type mail item</summary>
        public const int T_MAIL_ITEM = 55;
        
        /// <summary>type mail answer</summary>
        public const int T_MAIL_ANSWER = 56;
        
        /// <summary>type mail data</summary>
        public const int T_MAIL_DATA = 57;
        
        /// <summary>type mail url</summary>
        public const int T_MAIL_URL = 58;
        
        /// <summary>attribute mail count</summary>
        public const int AN_MAIL_COUNT = 14;
        
        /// <summary>attribute mail total</summary>
        public const int AN_MAIL_TOTAL = 15;
        
        /// <summary>attribute mail name</summary>
        public const int AN_MAIL_NAME = 16;
        
        /// <summary>attribute mail size</summary>
        public const int AN_MAIL_SIZE = 17;
        
        /// <summary>attribute mail inline</summary>
        public const int AN_MAIL_INLINE = 18;
        
        /// <summary>attribute mail mid</summary>
        public const int AN_MAIL_MID = 19;
        
        /// <summary>attribute mail fid</summary>
        public const int AN_MAIL_FID = 20;
        
        /// <summary>attribute mail bodyref</summary>
        public const int AN_MAIL_BODYREF = 21;
        
        /// <summary>attribute mail cid</summary>
        public const int AN_MAIL_CID = 22;
        
        /// <summary>attribute mail aid</summary>
        public const int AN_MAIL_AID = 23;
        
        /// <summary>attribute mail bid</summary>
        public const int AN_MAIL_BID = 24;
        
        /// <summary>attribute mail method</summary>
        public const int AN_MAIL_METHOD = 25;
        
        /// <summary>attribute mail upload</summary>
        public const int AN_MAIL_UPLOAD = 26;
        
        /// <summary>attribute mail charset</summary>
        public const int AN_MAIL_CHARSET = 27;
        
        /// <summary>attribute mail encoding</summary>
        public const int AN_MAIL_ENCODING = 28;
        
        /// <summary>attribute mail binary</summary>
        public const int AN_MAIL_BINARY = 29;
        
        /// <summary>attribute mail unread</summary>
        public const int AN_MAIL_UNREAD = 30;
        
        /// <summary>attribute mail sig</summary>
        public const int AN_MAIL_SIG = 31;
        
        /// <summary>attribute mail replyto</summary>
        public const int AN_MAIL_REPLYTO = 32;
        
        /// <summary>attribute mail default</summary>
        public const int AN_MAIL_DEFAULT = 33;
        
        /// <summary>attribute mail lang</summary>
        public const int AN_MAIL_LANG = 34;
        
        /// <summary>attribute mail url</summary>
        public const int AN_MAIL_URL = 35;
        
        /// <summary>attribute mail checksum</summary>
        public const int AN_MAIL_CHECKSUM = 36;
        
        /// <summary>value mail inserted</summary>
        public const int AV_MAIL_INSERTED = 5;
        
        /// <summary>value mail deleted</summary>
        public const int AV_MAIL_DELETED = 6;
        
        /// <summary>value mail moved</summary>
        public const int AV_MAIL_MOVED = 7;
        
        /// <summary>value mail renamed</summary>
        public const int AV_MAIL_RENAMED = 8;
        
        /// <summary>value mail changed</summary>
        public const int AV_MAIL_CHANGED = 9;
        
        /// <summary>value mail idchanged</summary>
        public const int AV_MAIL_IDCHANGED = 10;
        
        /// <summary>value mail mail</summary>
        public const int AV_MAIL_MAIL = 11;
        
        /// <summary>value mail allfolders</summary>
        public const int AV_MAIL_ALLFOLDERS = 12;
        
        /// <summary>value mail foldersbytype</summary>
        public const int AV_MAIL_FOLDERSBYTYPE = 13;
        
        /// <summary>value mail folders</summary>
        public const int AV_MAIL_FOLDERS = 14;
        
        /// <summary>value mail midinfolders</summary>
        public const int AV_MAIL_MIDINFOLDERS = 15;
        
        /// <summary>value mail messagesinfolder</summary>
        public const int AV_MAIL_MESSAGESINFOLDER = 16;
        
        /// <summary>value mail messagedetails</summary>
        public const int AV_MAIL_MESSAGEDETAILS = 17;
        
        /// <summary>value mail messagelistinfolder</summary>
        public const int AV_MAIL_MESSAGELISTINFOLDER = 18;
        
        /// <summary>value mail messagesearch</summary>
        public const int AV_MAIL_MESSAGESEARCH = 19;
        
        /// <summary>value mail attachment</summary>
        public const int AV_MAIL_ATTACHMENT = 20;
        
        /// <summary>value mail read</summary>
        public const int AV_MAIL_READ = 21;
        
        /// <summary>value mail marked</summary>
        public const int AV_MAIL_MARKED = 22;
        
        /// <summary>value mail replied</summary>
        public const int AV_MAIL_REPLIED = 23;
        
        /// <summary>value mail forwarded</summary>
        public const int AV_MAIL_FORWARDED = 24;
        
        /// <summary>value mail saved</summary>
        public const int AV_MAIL_SAVED = 25;
        
        /// <summary>value mail folderinserted</summary>
        public const int AV_MAIL_FOLDERINSERTED = 26;
        
        /// <summary>value mail folderdeleted</summary>
        public const int AV_MAIL_FOLDERDELETED = 27;
        
        /// <summary>value mail folderrenamed</summary>
        public const int AV_MAIL_FOLDERRENAMED = 28;
        
        /// <summary>value mail folderidchanged</summary>
        public const int AV_MAIL_FOLDERIDCHANGED = 29;
        
        /// <summary>value mail captcharequest</summary>
        public const int AV_MAIL_CAPTCHA_REQUEST = 30;
        
        /// <summary>value mail captcharesponse</summary>
        public const int AV_MAIL_CAPTCHA_RESPONSE = 31;
        
        /// <summary>value mail readsettings</summary>
        public const int AV_MAIL_READSETTINGS = 32;
        
        /// <summary>value mail false</summary>
        public const int AV_MAIL_FALSE = 33;
        
        /// <summary>value mail true</summary>
        public const int AV_MAIL_TRUE = 34;
        
        /// <summary>value mail listaccounts</summary>
        public const int AV_MAIL_LISTACCOUNTS = 35;
        
        /// <summary>value mail fetch</summary>
        public const int AV_MAIL_FETCH = 36;
        
        /// <summary>value mail commandsandmessages</summary>
        public const int AV_MAIL_COMMANDSANDMESSAGES = 37;
        
        /// <summary>value mail snippet</summary>
        public const int AV_MAIL_SNIPPET = 38;
        
        /// <summary>value mail checkforunread</summary>
        public const int AV_MAIL_CHECKFORUNREAD = 39;
        
        /// <summary>type news list</summary>
        public const int T_NEWS_LIST = 9;
        
        /// <summary>type news item</summary>
        public const int T_NEWS_ITEM = 10;
        
        /// <summary>type news title</summary>
        public const int T_NEWS_TITLE = 11;
        
        /// <summary>type news summary</summary>
        public const int T_NEWS_SUMMARY = 12;
        
        /// <summary>type news description</summary>
        public const int T_NEWS_DESCRIPTION = 13;
        
        /// <summary>type news cid</summary>
        public const int T_NEWS_CID = 14;
        
        /// <summary>type news aid</summary>
        public const int T_NEWS_AID = 15;
        
        /// <summary>type news depth</summary>
        public const int T_NEWS_DEPTH = 16;
        
        /// <summary>type news region</summary>
        public const int T_NEWS_REGION = 17;
        
        /// <summary>type news hasarticles</summary>
        public const int T_NEWS_HASARTICLES = 18;
        
        /// <summary>type news hassubcategories</summary>
        public const int T_NEWS_HASSUBCATEGORIES = 19;
        
        /// <summary>type news offset</summary>
        public const int T_NEWS_OFFSET = 20;
        
        /// <summary>type news parts</summary>
        public const int T_NEWS_PARTS = 21;
        
        /// <summary>type news image</summary>
        public const int T_NEWS_IMAGE = 22;
        
        /// <summary>type news timestamp</summary>
        public const int T_NEWS_TIMESTAMP = 23;
        
        /// <summary>type news email</summary>
        public const int T_NEWS_EMAIL = 24;
        
        /// <summary>type news message</summary>
        public const int T_NEWS_MESSAGE = 25;
        
        /// <summary>attribute news aid</summary>
        public const int AN_NEWS_AID = 14;
        
        /// <summary>attribute news pid</summary>
        public const int AN_NEWS_PID = 15;
        
        /// <summary>attribute news count</summary>
        public const int AN_NEWS_COUNT = 16;
        
        /// <summary>attribute news total</summary>
        public const int AN_NEWS_TOTAL = 17;
        
        /// <summary>attribute news size</summary>
        public const int AN_NEWS_SIZE = 18;
        
        /// <summary>attribute news width</summary>
        public const int AN_NEWS_WIDTH = 19;
        
        /// <summary>attribute news height</summary>
        public const int AN_NEWS_HEIGHT = 20;
        
        /// <summary>attribute news color</summary>
        public const int AN_NEWS_COLOR = 21;
        
        /// <summary>attribute news src</summary>
        public const int AN_NEWS_SRC = 22;
        
        /// <summary>attribute news crop</summary>
        public const int AN_NEWS_CROP = 23;
        
        /// <summary>value news news</summary>
        public const int AV_NEWS_NEWS = 5;
        
        /// <summary>value news listsubcategories</summary>
        public const int AV_NEWS_LISTSUBCATEGORIES = 6;
        
        /// <summary>value news listarticles</summary>
        public const int AV_NEWS_LISTARTICLES = 7;
        
        /// <summary>value news getarticles</summary>
        public const int AV_NEWS_GETARTICLES = 8;
        
        /// <summary>value news sharearticles</summary>
        public const int AV_NEWS_SHAREARTICLES = 9;
        
        /// <summary>type local cat id</summary>
        public const int T_LOCAL_CAT_ID = 9;
        
        /// <summary>type local item</summary>
        public const int T_LOCAL_ITEM = 10;
        
        /// <summary>type local has sub cat</summary>
        public const int T_LOCAL_HAS_SUB_CAT = 11;
        
        /// <summary>type local name</summary>
        public const int T_LOCAL_NAME = 12;
        
        /// <summary>type local location</summary>
        public const int T_LOCAL_LOCATION = 13;
        
        /// <summary>type local country</summary>
        public const int T_LOCAL_COUNTRY = 14;
        
        /// <summary>type local csz</summary>
        public const int T_LOCAL_CSZ = 15;
        
        /// <summary>type local street</summary>
        public const int T_LOCAL_STREET = 16;
        
        /// <summary>type local lat</summary>
        public const int T_LOCAL_LAT = 17;
        
        /// <summary>type local lon</summary>
        public const int T_LOCAL_LON = 18;
        
        /// <summary>type local search</summary>
        public const int T_LOCAL_SEARCH = 19;
        
        /// <summary>type local categories</summary>
        public const int T_LOCAL_CATEGORIES = 20;
        
        /// <summary>type local radius</summary>
        public const int T_LOCAL_RADIUS = 21;
        
        /// <summary>type local description</summary>
        public const int T_LOCAL_DESCRIPTION = 22;
        
        /// <summary>type local startindex</summary>
        public const int T_LOCAL_STARTINDEX = 23;
        
        /// <summary>type local city</summary>
        public const int T_LOCAL_CITY = 24;
        
        /// <summary>type local state</summary>
        public const int T_LOCAL_STATE = 25;
        
        /// <summary>type local zip</summary>
        public const int T_LOCAL_ZIP = 26;
        
        /// <summary>type local poi</summary>
        public const int T_LOCAL_POI = 27;
        
        /// <summary>type local title</summary>
        public const int T_LOCAL_TITLE = 28;
        
        /// <summary>type local distance</summary>
        public const int T_LOCAL_DISTANCE = 29;
        
        /// <summary>type local crossstreet</summary>
        public const int T_LOCAL_CROSSSTREET = 30;
        
        /// <summary>type local rating</summary>
        public const int T_LOCAL_RATING = 31;
        
        /// <summary>type local list</summary>
        public const int T_LOCAL_LIST = 32;
        
        /// <summary>type local phone</summary>
        public const int T_LOCAL_PHONE = 33;
        
        /// <summary>type local directionvector</summary>
        public const int T_LOCAL_DIRECTIONVECTOR = 34;
        
        /// <summary>type local code</summary>
        public const int T_LOCAL_CODE = 35;
        
        /// <summary>type local mag</summary>
        public const int T_LOCAL_MAG = 36;
        
        /// <summary>type local time</summary>
        public const int T_LOCAL_TIME = 37;
        
        /// <summary>type local realbound</summary>
        public const int T_LOCAL_REALBOUND = 38;
        
        /// <summary>type local directions</summary>
        public const int T_LOCAL_DIRECTIONS = 39;
        
        /// <summary>type local roadsegment</summary>
        public const int T_LOCAL_ROADSEGMENT = 40;
        
        /// <summary>type local tpoints</summary>
        public const int T_LOCAL_TPOINTS = 41;
        
        /// <summary>type local tbounds</summary>
        public const int T_LOCAL_TBOUNDS = 42;
        
        /// <summary>type local turnview</summary>
        public const int T_LOCAL_TURNVIEW = 43;
        
        /// <summary>type local turnpoint</summary>
        public const int T_LOCAL_TURNPOINT = 44;
        
        /// <summary>type local address</summary>
        public const int T_LOCAL_ADDRESS = 45;
        
        /// <summary>type local point</summary>
        public const int T_LOCAL_POINT = 46;
        
        /// <summary>type local tile</summary>
        public const int T_LOCAL_TILE = 47;
        
        /// <summary>type local cont</summary>
        public const int T_LOCAL_CONTINUE = 48;
        
        /// <summary>type local type</summary>
        public const int T_LOCAL_TYPE = 49;
        
        /// <summary>type local traffic</summary>
        public const int T_LOCAL_TRAFFIC = 50;
        
        /// <summary>type local dir</summary>
        public const int T_LOCAL_DIR = 51;
        
        /// <summary>type local severity</summary>
        public const int T_LOCAL_SEVERITY = 52;
        
        /// <summary>type local reporttime</summary>
        public const int T_LOCAL_REPORTTIME = 53;
        
        /// <summary>type local endtime</summary>
        public const int T_LOCAL_ENDTIME = 54;
        
        /// <summary>type local source</summary>
        public const int T_LOCAL_SOURCE = 55;
        
        /// <summary>type local language</summary>
        public const int T_LOCAL_LANGUAGE = 56;
        
        /// <summary>type local woeid</summary>
        public const int T_LOCAL_WOEID = 57;
        
        /// <summary>type local lockey</summary>
        public const int T_LOCAL_LOCKEY = 58;
        
        /// <summary>attribute local count</summary>
        public const int AN_LOCAL_COUNT = 14;
        
        /// <summary>attribute local total</summary>
        public const int AN_LOCAL_TOTAL = 15;
        
        /// <summary>attribute local name</summary>
        public const int AN_LOCAL_NAME = 16;
        
        /// <summary>attribute local inline</summary>
        public const int AN_LOCAL_INLINE = 17;
        
        /// <summary>attribute local size</summary>
        public const int AN_LOCAL_SIZE = 18;
        
        /// <summary>attribute local minlat</summary>
        public const int AN_LOCAL_MINLAT = 19;
        
        /// <summary>attribute local minlon</summary>
        public const int AN_LOCAL_MINLON = 20;
        
        /// <summary>attribute local maxlat</summary>
        public const int AN_LOCAL_MAXLAT = 21;
        
        /// <summary>attribute local maxlon</summary>
        public const int AN_LOCAL_MAXLON = 22;
        
        /// <summary>attribute local turntype</summary>
        public const int AN_LOCAL_TURNTYPE = 23;
        
        /// <summary>attribute local disp</summary>
        public const int AN_LOCAL_DISPLAY = 24;
        
        /// <summary>attribute local avg</summary>
        public const int AN_LOCAL_AVG = 25;
        
        /// <summary>attribute local totalrevs</summary>
        public const int AN_LOCAL_TOTALREVIEWS = 26;
        
        /// <summary>attribute local reviewer</summary>
        public const int AN_LOCAL_REVIEWER = 27;
        
        /// <summary>attribute local reviewdate</summary>
        public const int AN_LOCAL_REVIEWDATE = 28;
        
        /// <summary>attribute local col</summary>
        public const int AN_LOCAL_COL = 29;
        
        /// <summary>attribute local row</summary>
        public const int AN_LOCAL_ROW = 30;
        
        /// <summary>attribute local ncols</summary>
        public const int AN_LOCAL_NCOLS = 31;
        
        /// <summary>attribute local nrows</summary>
        public const int AN_LOCAL_NROWS = 32;
        
        /// <summary>attribute local screen_w</summary>
        public const int AN_LOCAL_SCREEN_W = 33;
        
        /// <summary>attribute local screen_h</summary>
        public const int AN_LOCAL_SCREEN_H = 34;
        
        /// <summary>attribute local num_tiles</summary>
        public const int AN_LOCAL_NUM_TILES = 35;
        
        /// <summary>attribute local seq</summary>
        public const int AN_LOCAL_SEQ = 36;
        
        /// <summary>attribute local x</summary>
        public const int AN_LOCAL_X = 37;
        
        /// <summary>attribute local y</summary>
        public const int AN_LOCAL_Y = 38;
        
        /// <summary>attribute local version</summary>
        public const int AN_LOCAL_VERSION = 39;
        
        /// <summary>attribute local units</summary>
        public const int AN_LOCAL_UNITS = 40;
        
        /// <summary>attribute local cellid</summary>
        public const int AN_LOCAL_CELLID = 41;
        
        /// <summary>attribute local lac</summary>
        public const int AN_LOCAL_LAC = 42;
        
        /// <summary>attribute local mnc</summary>
        public const int AN_LOCAL_MNC = 43;
        
        /// <summary>attribute local mcc</summary>
        public const int AN_LOCAL_MCC = 44;
        
        /// <summary>attribute local cltype</summary>
        public const int AN_LOCAL_CLTYPE = 45;
        
        /// <summary>attribute local intl</summary>
        public const int AN_LOCAL_INTL = 46;
        
        /// <summary>value local getcategories</summary>
        public const int AV_LOCAL_GETCATEGORIES = 5;
        
        /// <summary>value local getgeocords</summary>
        public const int AV_LOCAL_GETGEOCORDS = 6;
        
        /// <summary>value local getpoi</summary>
        public const int AV_LOCAL_GETPOI = 7;
        
        /// <summary>value local getpoidetails</summary>
        public const int AV_LOCAL_GETPOIDETAILS = 8;
        
        /// <summary>value local getcountries</summary>
        public const int AV_LOCAL_GETCOUNTRIES = 9;
        
        /// <summary>value local getcities</summary>
        public const int AV_LOCAL_GETCITIES = 10;
        
        /// <summary>value local getneighborhoods</summary>
        public const int AV_LOCAL_GETNEIGHBORHOODS = 11;
        
        /// <summary>value local local</summary>
        public const int AV_LOCAL_LOCAL = 12;
        
        /// <summary>value local getdrivingdirecns</summary>
        public const int AV_LOCAL_GETDRIVINGDIRECNS = 13;
        
        /// <summary>value local getreviews</summary>
        public const int AV_LOCAL_GETREVIEWS = 14;
        
        /// <summary>value local start</summary>
        public const int AV_LOCAL_START = 15;
        
        /// <summary>value local end</summary>
        public const int AV_LOCAL_END = 16;
        
        /// <summary>value local setrating</summary>
        public const int AV_LOCAL_SETRATING = 17;
        
        /// <summary>value local setreview</summary>
        public const int AV_LOCAL_SETREVIEW = 18;
        
        /// <summary>value local adduserlocation</summary>
        public const int AV_LOCAL_ADD_USERLOCATION = 19;
        
        /// <summary>value local getstoredlocations</summary>
        public const int AV_LOCAL_GETSTOREDLOCATIONS = 20;
        
        /// <summary>value local getroutepoints</summary>
        public const int AV_LOCAL_GETROUTEPOINTS = 21;
        
        /// <summary>value local getdrivingroutepoints</summary>
        public const int AV_LOCAL_GETDRIVINGROUTEPOINTS = 22;
        
        /// <summary>value local removeuserlocation</summary>
        public const int AV_LOCAL_REMOVE_USER_LOCATION = 23;
        
        /// <summary>value local updateuserlocation</summary>
        public const int AV_LOCAL_UPDATE_USER_LOCATION = 24;
        
        /// <summary>value local noroutepoints</summary>
        public const int AV_LOCAL_NO_ROUTE_POINTS = 25;
        
        /// <summary>value local getroutes</summary>
        public const int AV_LOCAL_GET_ROUTES = 26;
        
        /// <summary>value local saveroutes</summary>
        public const int AV_LOCAL_SAVE_ROUTES = 27;
        
        /// <summary>value local removeroutes</summary>
        public const int AV_LOCAL_REMOVE_ROUTES = 28;
        
        /// <summary>value local zonetaglookup</summary>
        public const int AV_LOCAL_ZONETAGLOOKUP = 29;
        
        /// <summary>value local zonetagsubmit</summary>
        public const int AV_LOCAL_ZONETAGSUBMIT = 30;
        
        /// <summary>type search list</summary>
        public const int T_SEARCH_LIST = 9;
        
        /// <summary>type search item</summary>
        public const int T_SEARCH_ITEM = 10;
        
        /// <summary>type search title</summary>
        public const int T_SEARCH_TITLE = 11;
        
        /// <summary>type search summary</summary>
        public const int T_SEARCH_SUMMARY = 12;
        
        /// <summary>type search linkurl</summary>
        public const int T_SEARCH_LINKURL = 13;
        
        /// <summary>type search region</summary>
        public const int T_SEARCH_REGION = 14;
        
        /// <summary>type search phrase</summary>
        public const int T_SEARCH_PHRASE = 15;
        
        /// <summary>type search offset</summary>
        public const int T_SEARCH_OFFSET = 16;
        
        /// <summary>type search parts</summary>
        public const int T_SEARCH_PARTS = 17;
        
        /// <summary>type search image</summary>
        public const int T_SEARCH_IMAGE = 18;
        
        /// <summary>type search timestamp</summary>
        public const int T_SEARCH_TIMESTAMP = 19;
        
        /// <summary>type search content</summary>
        public const int T_SEARCH_CONTENT = 20;
        
        /// <summary>type search pre</summary>
        public const int T_SEARCH_PRE = 21;
        
        /// <summary>type search img</summary>
        public const int T_SEARCH_IMG = 22;
        
        /// <summary>type search a</summary>
        public const int T_SEARCH_A = 23;
        
        /// <summary>type search plaintext</summary>
        public const int T_SEARCH_PLAINTEXT = 24;
        
        /// <summary>type search adult</summary>
        public const int T_SEARCH_ADULT = 25;
        
        /// <summary>type search disp url</summary>
        public const int T_SEARCH_DISPURL = 26;
        
        /// <summary>attribute search count</summary>
        public const int AN_SEARCH_COUNT = 14;
        
        /// <summary>attribute search total</summary>
        public const int AN_SEARCH_TOTAL = 15;
        
        /// <summary>attribute search size</summary>
        public const int AN_SEARCH_SIZE = 16;
        
        /// <summary>attribute search width</summary>
        public const int AN_SEARCH_WIDTH = 17;
        
        /// <summary>attribute search height</summary>
        public const int AN_SEARCH_HEIGHT = 18;
        
        /// <summary>attribute search color</summary>
        public const int AN_SEARCH_COLOR = 19;
        
        /// <summary>attribute search url</summary>
        public const int AN_SEARCH_URL = 20;
        
        /// <summary>attribute search class</summary>
        public const int AN_SEARCH_CLASS = 21;
        
        /// <summary>attribute search src</summary>
        public const int AN_SEARCH_SRC = 22;
        
        /// <summary>attribute search href</summary>
        public const int AN_SEARCH_HREF = 23;
        
        /// <summary>attribute search smallwidth</summary>
        public const int AN_SEARCH_SMALLWIDTH = 24;
        
        /// <summary>attribute search smallheight</summary>
        public const int AN_SEARCH_SMALLHEIGHT = 25;
        
        /// <summary>attribute search crop</summary>
        public const int AN_SEARCH_CROP = 26;
        
        /// <summary>value search search</summary>
        public const int AV_SEARCH_SEARCH = 5;
        
        /// <summary>value search web</summary>
        public const int AV_SEARCH_WEB = 6;
        
        /// <summary>value search image</summary>
        public const int AV_SEARCH_IMAGE = 7;
        
        /// <summary>value search news</summary>
        public const int AV_SEARCH_NEWS = 8;
        
        /// <summary>value search weather</summary>
        public const int AV_SEARCH_WEATHER = 9;
        
        /// <summary>value search score</summary>
        public const int AV_SEARCH_SCORE = 10;
        
        /// <summary>value search stock</summary>
        public const int AV_SEARCH_STOCK = 11;
        
        /// <summary>value search style1</summary>
        public const int AV_SEARCH_STYLE1 = 12;
        
        /// <summary>value search style2</summary>
        public const int AV_SEARCH_STYLE2 = 13;
        
        /// <summary>value search style3</summary>
        public const int AV_SEARCH_STYLE3 = 14;
        
        /// <summary>value search style4</summary>
        public const int AV_SEARCH_STYLE4 = 15;
        
        /// <summary>value search style5</summary>
        public const int AV_SEARCH_STYLE5 = 16;
        
        /// <summary>value search style6</summary>
        public const int AV_SEARCH_STYLE6 = 17;
        
        /// <summary>value search style7</summary>
        public const int AV_SEARCH_STYLE7 = 18;
        
        /// <summary>value search style8</summary>
        public const int AV_SEARCH_STYLE8 = 19;
        
        /// <summary>value search style9</summary>
        public const int AV_SEARCH_STYLE9 = 20;
        
        /// <summary>value search shop</summary>
        public const int AV_SEARCH_SHOP = 21;
        
        /// <summary>type finance list</summary>
        public const int T_FINANCE_LIST = 9;
        
        /// <summary>type finance symbol</summary>
        public const int T_FINANCE_SYMBOL = 10;
        
        /// <summary>type finance range</summary>
        public const int T_FINANCE_RANGE = 11;
        
        /// <summary>type finance phrase</summary>
        public const int T_FINANCE_PHRASE = 12;
        
        /// <summary>type finance offset</summary>
        public const int T_FINANCE_OFFSET = 13;
        
        /// <summary>attribute finance count</summary>
        public const int AN_FINANCE_COUNT = 14;
        
        /// <summary>attribute finance total</summary>
        public const int AN_FINANCE_TOTAL = 15;
        
        /// <summary>value finance finance</summary>
        public const int AV_FINANCE_FINANCE = 5;
        
        /// <summary>value finance getquotes</summary>
        public const int AV_FINANCE_GET_QUOTES = 6;
        
        /// <summary>value finance getchart</summary>
        public const int AV_FINANCE_GET_CHART = 7;
        
        /// <summary>value finance getsymbol</summary>
        public const int AV_FINANCE_GET_SYMBOL = 8;
        
        /// <summary>type weather list</summary>
        public const int T_WEATHER_LIST = 9;
        
        /// <summary>type weather item</summary>
        public const int T_WEATHER_ITEM = 10;
        
        /// <summary>type weather id</summary>
        public const int T_WEATHER_ID = 11;
        
        /// <summary>type weather city</summary>
        public const int T_WEATHER_CITY = 12;
        
        /// <summary>type weather country</summary>
        public const int T_WEATHER_COUNTRY = 13;
        
        /// <summary>type weather region</summary>
        public const int T_WEATHER_REGION = 14;
        
        /// <summary>type weather phrase</summary>
        public const int T_WEATHER_PHRASE = 15;
        
        /// <summary>type weather offset</summary>
        public const int T_WEATHER_OFFSET = 16;
        
        /// <summary>type weather unit</summary>
        public const int T_WEATHER_UNIT = 17;
        
        /// <summary>type weather location</summary>
        public const int T_WEATHER_LOCATION = 18;
        
        /// <summary>type weather units</summary>
        public const int T_WEATHER_UNITS = 19;
        
        /// <summary>type weather wind</summary>
        public const int T_WEATHER_WIND = 20;
        
        /// <summary>type weather atmosphere</summary>
        public const int T_WEATHER_ATMOSPHERE = 21;
        
        /// <summary>type weather astronomy</summary>
        public const int T_WEATHER_ASTRONOMY = 22;
        
        /// <summary>type weather condition</summary>
        public const int T_WEATHER_CONDITION = 23;
        
        /// <summary>type weather forecast</summary>
        public const int T_WEATHER_FORECAST = 24;
        
        /// <summary>type weather language</summary>
        public const int T_WEATHER_LANGUAGE = 25;
        
        /// <summary>type weather regionname</summary>
        public const int T_WEATHER_REGIONNAME = 26;
        
        /// <summary>type weather countryname</summary>
        public const int T_WEATHER_COUNTRYNAME = 27;
        
        /// <summary>attribute weather count</summary>
        public const int AN_WEATHER_COUNT = 14;
        
        /// <summary>attribute weather total</summary>
        public const int AN_WEATHER_TOTAL = 15;
        
        /// <summary>attribute weather city</summary>
        public const int AN_WEATHER_CITY = 16;
        
        /// <summary>attribute weather region</summary>
        public const int AN_WEATHER_REGION = 17;
        
        /// <summary>attribute weather country</summary>
        public const int AN_WEATHER_COUNTRY = 18;
        
        /// <summary>attribute weather temperature</summary>
        public const int AN_WEATHER_TEMPERATURE = 19;
        
        /// <summary>attribute weather distance</summary>
        public const int AN_WEATHER_DISTANCE = 20;
        
        /// <summary>attribute weather pressure</summary>
        public const int AN_WEATHER_PRESSURE = 21;
        
        /// <summary>attribute weather speed</summary>
        public const int AN_WEATHER_SPEED = 22;
        
        /// <summary>attribute weather chill</summary>
        public const int AN_WEATHER_CHILL = 23;
        
        /// <summary>attribute weather direction</summary>
        public const int AN_WEATHER_DIRECTION = 24;
        
        /// <summary>attribute weather humidity</summary>
        public const int AN_WEATHER_HUMIDITY = 25;
        
        /// <summary>attribute weather visibility</summary>
        public const int AN_WEATHER_VISIBILITY = 26;
        
        /// <summary>attribute weather rising</summary>
        public const int AN_WEATHER_RISING = 27;
        
        /// <summary>attribute weather sunrise</summary>
        public const int AN_WEATHER_SUNRISE = 28;
        
        /// <summary>attribute weather sunset</summary>
        public const int AN_WEATHER_SUNSET = 29;
        
        /// <summary>attribute weather temp</summary>
        public const int AN_WEATHER_TEMP = 30;
        
        /// <summary>attribute weather time</summary>
        public const int AN_WEATHER_TIME = 31;
        
        /// <summary>attribute weather text</summary>
        public const int AN_WEATHER_TEXT = 32;
        
        /// <summary>attribute weather dayofweek</summary>
        public const int AN_WEATHER_DAYOFWEEK = 33;
        
        /// <summary>attribute weather low</summary>
        public const int AN_WEATHER_LOW = 34;
        
        /// <summary>attribute weather high</summary>
        public const int AN_WEATHER_HIGH = 35;
        
        /// <summary>attribute weather moonfacevisable</summary>
        public const int AN_WEATHER_MOONFACEVISABLE = 36;
        
        /// <summary>attribute weather moonphase</summary>
        public const int AN_WEATHER_MOONPHASE = 37;
        
        /// <summary>attribute weather regionname</summary>
        public const int AN_WEATHER_REGIONNAME = 38;
        
        /// <summary>attribute weather countryname</summary>
        public const int AN_WEATHER_COUNTRYNAME = 39;
        
        /// <summary>value weather weather</summary>
        public const int AV_WEATHER_WEATHER = 5;
        
        /// <summary>value weather getlocationid</summary>
        public const int AV_WEATHER_GET_LOCATIONID = 6;
        
        /// <summary>value weather getforecastbylocationid</summary>
        public const int AV_WEATHER_GET_FORECAST_BY_LOCATIONID = 7;
        
        /// <summary>value weather getforecastbylocation</summary>
        public const int AV_WEATHER_GET_FORECAST_BY_LOCATION = 8;
        
        /// <summary>value weather getmylocations</summary>
        public const int AV_WEATHER_GET_MY_LOCATIONS = 9;
        
        /// <summary>value weather getsavedlocations</summary>
        public const int AV_WEATHER_GET_SAVED_LOCATIONS = 10;
        
        /// <summary>value weather addsavedlocation</summary>
        public const int AV_WEATHER_ADD_SAVED_LOCATION = 11;
        
        /// <summary>value weather removesavedlocation</summary>
        public const int AV_WEATHER_REMOVE_SAVED_LOCATION = 12;
        
        /// <summary>type search2 list</summary>
        public const int T_SEARCH2_LIST = 9;
        
        /// <summary>type search2 item</summary>
        public const int T_SEARCH2_ITEM = 10;
        
        /// <summary>type search2 presentation</summary>
        public const int T_SEARCH2_PRESENTATION = 11;
        
        /// <summary>type search2 content</summary>
        public const int T_SEARCH2_CONTENT = 12;
        
        /// <summary>type search2 linkurl</summary>
        public const int T_SEARCH2_LINKURL = 13;
        
        /// <summary>type search2 region</summary>
        public const int T_SEARCH2_REGION = 14;
        
        /// <summary>type search2 phrase</summary>
        public const int T_SEARCH2_PHRASE = 15;
        
        /// <summary>type search2 offset</summary>
        public const int T_SEARCH2_OFFSET = 16;
        
        /// <summary>type search2 parts</summary>
        public const int T_SEARCH2_PARTS = 17;
        
        /// <summary>type search2 image</summary>
        public const int T_SEARCH2_IMAGE = 18;
        
        /// <summary>type search2 adult</summary>
        public const int T_SEARCH2_ADULT = 19;
        
        /// <summary>type search2 dispurl</summary>
        public const int T_SEARCH2_DISPURL = 20;
        
        /// <summary>type search2 category</summary>
        public const int T_SEARCH2_CATEGORY = 21;
        
        /// <summary>type search2 reference</summary>
        public const int T_SEARCH2_REFERENCE = 22;
        
        /// <summary>type search2 key</summary>
        public const int T_SEARCH2_KEY = 23;
        
        /// <summary>type search2 text</summary>
        public const int T_SEARCH2_TEXT = 24;
        
        /// <summary>type search2 url</summary>
        public const int T_SEARCH2_URL = 25;
        
        /// <summary>type search2 phone</summary>
        public const int T_SEARCH2_PHONE = 26;
        
        /// <summary>type search2 sms</summary>
        public const int T_SEARCH2_SMS = 27;
        
        /// <summary>type search2 count total</summary>
        public const int T_SEARCH2_COUNT_TOTAL = 28;
        
        /// <summary>type search2 offset total</summary>
        public const int T_SEARCH2_OFFSET_TOTAL = 29;
        
        /// <summary>type search2 context</summary>
        public const int T_SEARCH2_CONTEXT = 30;
        
        /// <summary>type search2 time</summary>
        public const int T_SEARCH2_TIME = 31;
        
        /// <summary>type search2 address</summary>
        public const int T_SEARCH2_ADDRESS = 32;
        
        /// <summary>type search2 street</summary>
        public const int T_SEARCH2_STREET = 33;
        
        /// <summary>type search2 city</summary>
        public const int T_SEARCH2_CITY = 34;
        
        /// <summary>type search2 state</summary>
        public const int T_SEARCH2_STATE = 35;
        
        /// <summary>type search2 country</summary>
        public const int T_SEARCH2_COUNTRY = 36;
        
        /// <summary>type search2 lat</summary>
        public const int T_SEARCH2_LAT = 37;
        
        /// <summary>type search2 lon</summary>
        public const int T_SEARCH2_LON = 38;
        
        /// <summary>type search2 link</summary>
        public const int T_SEARCH2_LINK = 39;
        
        /// <summary>type search2 type</summary>
        public const int T_SEARCH2_TYPE = 40;
        
        /// <summary>type search2 zip</summary>
        public const int T_SEARCH2_ZIP = 41;
        
        /// <summary>type search2 imageandtext</summary>
        public const int T_SEARCH2_IMAGE_AND_TEXT = 42;
        
        /// <summary>type search2 rating</summary>
        public const int T_SEARCH2_RATING = 43;
        
        /// <summary>type search2 title</summary>
        public const int T_SEARCH2_TITLE = 44;
        
        /// <summary>type search2 grid</summary>
        public const int T_SEARCH2_GRID = 45;
        
        /// <summary>type search2 clienttype</summary>
        public const int T_SEARCH2_CLIENTTYPE = 46;
        
        /// <summary>type search2 pageid</summary>
        public const int T_SEARCH2_PAGEID = 47;
        
        /// <summary>type search2 map</summary>
        public const int T_SEARCH2_MAP = 48;
        
        /// <summary>type search2 alt</summary>
        public const int T_SEARCH2_ALT = 49;
        
        /// <summary>attribute search2 count</summary>
        public const int AN_SEARCH2_COUNT = 14;
        
        /// <summary>attribute search2 total</summary>
        public const int AN_SEARCH2_TOTAL = 15;
        
        /// <summary>attribute search2 size</summary>
        public const int AN_SEARCH2_SIZE = 16;
        
        /// <summary>attribute search2 width</summary>
        public const int AN_SEARCH2_WIDTH = 17;
        
        /// <summary>attribute search2 height</summary>
        public const int AN_SEARCH2_HEIGHT = 18;
        
        /// <summary>attribute search2 color</summary>
        public const int AN_SEARCH2_COLOR = 19;
        
        /// <summary>attribute search2 url</summary>
        public const int AN_SEARCH2_URL = 20;
        
        /// <summary>attribute search2 crop</summary>
        public const int AN_SEARCH2_CROP = 21;
        
        /// <summary>attribute search2 cat</summary>
        public const int AN_SEARCH2_CAT = 22;
        
        /// <summary>attribute search2 name</summary>
        public const int AN_SEARCH2_NAME = 23;
        
        /// <summary>attribute search2 mtype</summary>
        public const int AN_SEARCH2_MTYPE = 24;
        
        /// <summary>attribute search2 action</summary>
        public const int AN_SEARCH2_ACTION = 25;
        
        /// <summary>attribute search2 transcode</summary>
        public const int AN_SEARCH2_TRANSCODE = 26;
        
        /// <summary>attribute search2 align</summary>
        public const int AN_SEARCH2_ALIGN = 27;
        
        /// <summary>attribute search2 font</summary>
        public const int AN_SEARCH2_FONT = 28;
        
        /// <summary>attribute search2 binary</summary>
        public const int AN_SEARCH2_BINARY = 29;
        
        /// <summary>attribute search2 restype</summary>
        public const int AN_SEARCH2_RES_TYPE = 30;
        
        /// <summary>attribute search2 signature</summary>
        public const int AN_SEARCH2_SIGNATURE = 31;
        
        /// <summary>attribute search2 guid</summary>
        public const int AN_SEARCH2_GUID = 32;
        
        /// <summary>attribute search2 text</summary>
        public const int AN_SEARCH2_TEXT = 33;
        
        /// <summary>attribute search2 language</summary>
        public const int AN_SEARCH2_LANGUAGE = 34;
        
        /// <summary>attribute search2 subcat</summary>
        public const int AN_SEARCH2_SUBCAT = 35;
        
        /// <summary>attribute search2 style</summary>
        public const int AN_SEARCH2_STYLE = 36;
        
        /// <summary>attribute search2 units</summary>
        public const int AN_SEARCH2_UNITS = 37;
        
        /// <summary>attribute search2 trackingid</summary>
        public const int AN_SEARCH2_TRACKING_ID = 38;
        
        /// <summary>attribute search2 deployid</summary>
        public const int AN_SEARCH2_DEPLOY_ID = 39;
        
        /// <summary>attribute search2 cobrandid</summary>
        public const int AN_SEARCH2_COBRAND_ID = 40;
        
        /// <summary>attribute search2 zoom</summary>
        public const int AN_SEARCH2_ZOOM = 41;
        
        /// <summary>attribute search2 latitude</summary>
        public const int AN_SEARCH2_LATITUDE = 42;
        
        /// <summary>attribute search2 longitude</summary>
        public const int AN_SEARCH2_LONGITUDE = 43;
        
        /// <summary>attribute search2 cache</summary>
        public const int AN_SEARCH2_CACHE = 44;
        
        /// <summary>value search2 heading</summary>
        public const int AV_SEARCH2_HEADING = 5;
        
        /// <summary>value search2 icon</summary>
        public const int AV_SEARCH2_ICON = 6;
        
        /// <summary>value search2 screen</summary>
        public const int AV_SEARCH2_SCREEN = 7;
        
        /// <summary>value search2 title</summary>
        public const int AV_SEARCH2_TITLE = 8;
        
        /// <summary>value search2 summary</summary>
        public const int AV_SEARCH2_SUMMARY = 9;
        
        /// <summary>value search2 fetch</summary>
        public const int AV_SEARCH2_FETCH = 10;
        
        /// <summary>value search2 true</summary>
        public const int AV_SEARCH2_TRUE = 11;
        
        /// <summary>value search2 false</summary>
        public const int AV_SEARCH2_FALSE = 12;
        
        /// <summary>value search2 left</summary>
        public const int AV_SEARCH2_LEFT = 13;
        
        /// <summary>value search2 right</summary>
        public const int AV_SEARCH2_RIGHT = 14;
        
        /// <summary>value search2 bold</summary>
        public const int AV_SEARCH2_BOLD = 15;
        
        /// <summary>value search2 search</summary>
        public const int AV_SEARCH2_SEARCH2 = 16;
        
        /// <summary>value search2 getsearchresults</summary>
        public const int AV_SEARCH2_GET_SEARCH_RESULTS = 17;
        
        /// <summary>value search2 getimage</summary>
        public const int AV_SEARCH2_GET_IMAGE = 18;
        
        /// <summary>value search2 rating</summary>
        public const int AV_SEARCH2_RATING = 19;
        
        /// <summary>value search2 phone</summary>
        public const int AV_SEARCH2_PHONE = 20;
        
        /// <summary>value search2 plot</summary>
        public const int AV_SEARCH2_PLOT = 21;
        
        /// <summary>value search2 dd</summary>
        public const int AV_SEARCH2_DD = 22;
        
        /// <summary>value search2 search</summary>
        public const int AV_SEARCH2_SEARCH = 23;
        
        /// <summary>value search2 url</summary>
        public const int AV_SEARCH2_URL = 24;
        
        /// <summary>value search2 center</summary>
        public const int AV_SEARCH2_CENTER = 25;
        
        /// <summary>value search2 wrap</summary>
        public const int AV_SEARCH2_WRAP = 26;
        
        /// <summary>value search2 ls</summary>
        public const int AV_SEARCH2_LISTSTYLE = 27;
        
        /// <summary>value search2 getcontent</summary>
        public const int AV_SEARCH2_GET_CONTENT = 28;
        
        /// <summary>value search2 spacer</summary>
        public const int AV_SEARCH2_SPACER = 29;
        
        /// <summary>value search2 hrule</summary>
        public const int AV_SEARCH2_HRULE = 30;
        
        /// <summary>value search2 thumb</summary>
        public const int AV_SEARCH2_THUMB = 31;
        
        /// <summary>value search2 setcontent</summary>
        public const int AV_SEARCH2_SETCONTENT = 32;
        
        /// <summary>value search2 setcontenterror</summary>
        public const int AV_SEARCH2_SETCONTENTERROR = 33;
        
        /// <summary>value search2 titlebar</summary>
        public const int AV_SEARCH2_TITLEBAR = 34;
        
        /// <summary>value search2 rssitem</summary>
        public const int AV_SEARCH2_RSS_ITEM = 35;
        
        /// <summary>value search2 rssfeed</summary>
        public const int AV_SEARCH2_RSS_FEED = 36;
        
        /// <summary>value search2 addwatchlist</summary>
        public const int AV_SEARCH2_ADD_WATCHLIST = 37;
        
        /// <summary>value search2 metric</summary>
        public const int AV_SEARCH2_METRIC = 38;
        
        /// <summary>value search2 english</summary>
        public const int AV_SEARCH2_ENGLISH = 39;
        
        /// <summary>value search2 grey</summary>
        public const int AV_SEARCH2_GREY = 40;
        
        /// <summary>value search2 readmail</summary>
        public const int AV_SEARCH2_READ_MAIL = 41;
        
        /// <summary>value search2 sendmail</summary>
        public const int AV_SEARCH2_SEND_MAIL = 42;
        
        /// <summary>value search2 sendpage</summary>
        public const int AV_SEARCH2_SEND_PAGE = 43;
        
        /// <summary>value search2 banner</summary>
        public const int AV_SEARCH2_BANNER = 44;
        
        /// <summary>value search2 viewresult</summary>
        public const int AV_SEARCH2_VIEW = 45;
        
        /// <summary>value search2 clickresult</summary>
        public const int AV_SEARCH2_CLICK = 46;
        
        /// <summary>value search2 video</summary>
        public const int AV_SEARCH2_VIDEO = 47;
        
        /// <summary>type news2 category</summary>
        public const int T_NEWS2_CATEGORY = 9;
        
        /// <summary>type news2 createdbefore</summary>
        public const int T_NEWS2_CREATEDBEFORE = 10;
        
        /// <summary>type news2 createdsince</summary>
        public const int T_NEWS2_CREATEDSINCE = 11;
        
        /// <summary>type news2 description</summary>
        public const int T_NEWS2_DESCRIPTION = 12;
        
        /// <summary>type news2 feed</summary>
        public const int T_NEWS2_FEED = 13;
        
        /// <summary>type news2 feedindex</summary>
        public const int T_NEWS2_FEEDINDEX = 14;
        
        /// <summary>type news2 feedsper</summary>
        public const int T_NEWS2_FEEDSPERCATEGORY = 15;
        
        /// <summary>type news2 id</summary>
        public const int T_NEWS2_ID = 16;
        
        /// <summary>type news2 image</summary>
        public const int T_NEWS2_IMAGE = 17;
        
        /// <summary>type news2 intl</summary>
        public const int T_NEWS2_INTL = 18;
        
        /// <summary>type news2 item</summary>
        public const int T_NEWS2_ITEM = 19;
        
        /// <summary>type news2 itemindex</summary>
        public const int T_NEWS2_ITEMINDEX = 20;
        
        /// <summary>type news2 itemsper</summary>
        public const int T_NEWS2_ITEMSPERFEED = 21;
        
        /// <summary>type news2 link</summary>
        public const int T_NEWS2_LINK = 22;
        
        /// <summary>type news2 list</summary>
        public const int T_NEWS2_LIST = 23;
        
        /// <summary>type news2 modifiedbefore</summary>
        public const int T_NEWS2_MODIFIEDBEFORE = 24;
        
        /// <summary>type news2 modifiedsince</summary>
        public const int T_NEWS2_MODIFIEDSINCE = 25;
        
        /// <summary>type news2 name</summary>
        public const int T_NEWS2_NAME = 26;
        
        /// <summary>type news2 parts</summary>
        public const int T_NEWS2_PARTS = 27;
        
        /// <summary>type news2 sort</summary>
        public const int T_NEWS2_SORT = 28;
        
        /// <summary>type news2 source</summary>
        public const int T_NEWS2_SOURCE = 29;
        
        /// <summary>type news2 start</summary>
        public const int T_NEWS2_START = 30;
        
        /// <summary>type news2 time</summary>
        public const int T_NEWS2_TIME = 31;
        
        /// <summary>type news2 timestamp</summary>
        public const int T_NEWS2_TIMESTAMP = 32;
        
        /// <summary>type news2 title</summary>
        public const int T_NEWS2_TITLE = 33;
        
        /// <summary>type news2 type</summary>
        public const int T_NEWS2_TYPE = 34;
        
        /// <summary>type news2 url</summary>
        public const int T_NEWS2_URL = 35;
        
        /// <summary>type news2 topic</summary>
        public const int T_NEWS2_TOPIC = 36;
        
        /// <summary>type news2 data</summary>
        public const int T_NEWS2_DATA = 37;
        
        /// <summary>type news2 subtitle</summary>
        public const int T_NEWS2_SUBTITLE = 38;
        
        /// <summary>type news2 status</summary>
        public const int T_NEWS2_STATUS = 39;
        
        /// <summary>type news2 next</summary>
        public const int T_NEWS2_NEXT = 40;
        
        /// <summary>type news2 previous</summary>
        public const int T_NEWS2_PREVIOUS = 41;
        
        /// <summary>type news2 expires</summary>
        public const int T_NEWS2_EXPIRES = 42;
        
        /// <summary>type news2 end</summary>
        public const int T_NEWS2_END = 43;
        
        /// <summary>attribute news2 binary</summary>
        public const int AN_NEWS2_BINARY = 14;
        
        /// <summary>attribute news2 count</summary>
        public const int AN_NEWS2_COUNT = 15;
        
        /// <summary>attribute news2 guid</summary>
        public const int AN_NEWS2_GUID = 16;
        
        /// <summary>attribute news2 length</summary>
        public const int AN_NEWS2_LENGTH = 17;
        
        /// <summary>attribute news2 longde</summary>
        public const int AN_NEWS2_LONGDEC = 18;
        
        /// <summary>attribute news2 name</summary>
        public const int AN_NEWS2_NAME = 19;
        
        /// <summary>attribute news2 src</summary>
        public const int AN_NEWS2_SRC = 20;
        
        /// <summary>attribute news2 total</summary>
        public const int AN_NEWS2_TOTAL = 21;
        
        /// <summary>attribute news2 hint</summary>
        public const int AN_NEWS2_HINT = 22;
        
        /// <summary>attribute news2 signature</summary>
        public const int AN_NEWS2_SIGNATURE = 23;
        
        /// <summary>attribute news2 width</summary>
        public const int AN_NEWS2_WIDTH = 24;
        
        /// <summary>attribute news2 height</summary>
        public const int AN_NEWS2_HEIGHT = 25;
        
        /// <summary>attribute news2 url</summary>
        public const int AN_NEWS2_URL = 26;
        
        /// <summary>attribute news2 inline</summary>
        public const int AN_NEWS2_INLINE = 27;
        
        /// <summary>attribute news2 cropx</summary>
        public const int AN_NEWS2_CROPX = 28;
        
        /// <summary>attribute news2 cropy</summary>
        public const int AN_NEWS2_CROPY = 29;
        
        /// <summary>attribute news2 start</summary>
        public const int AN_NEWS2_START = 30;
        
        /// <summary>value news2 listcategories</summary>
        public const int AV_NEWS2_LISTCATEGORIES = 5;
        
        /// <summary>value news2 listfeeds</summary>
        public const int AV_NEWS2_LISTFEEDS = 6;
        
        /// <summary>value news2 listitems</summary>
        public const int AV_NEWS2_LISTITEMS = 7;
        
        /// <summary>value news2 news2</summary>
        public const int AV_NEWS2_NEWS2 = 8;
        
        /// <summary>value news2 addfeeds</summary>
        public const int AV_NEWS2_ADDFEEDS = 9;
        
        /// <summary>value news2 removefeeds</summary>
        public const int AV_NEWS2_REMOVEFEEDS = 10;
        
        /// <summary>value news2 updatefeeds</summary>
        public const int AV_NEWS2_UPDATEFEEDS = 11;
        
        /// <summary>value news2 listtopics</summary>
        public const int AV_NEWS2_LISTTOPICS = 12;
        
        /// <summary>value news2 addtopics</summary>
        public const int AV_NEWS2_ADDTOPICS = 13;
        
        /// <summary>value news2 removetopics</summary>
        public const int AV_NEWS2_REMOVETOPICS = 14;
        
        /// <summary>value news2 updatetopics</summary>
        public const int AV_NEWS2_UPDATETOPICS = 15;
        
        /// <summary>type contacts date</summary>
        public const int T_CONTACTS_DATE = 9;
        
        /// <summary>type contacts type</summary>
        public const int T_CONTACTS_TYPE = 10;
        
        /// <summary>type contacts size</summary>
        public const int T_CONTACTS_SIZE = 11;
        
        /// <summary>type contacts name</summary>
        public const int T_CONTACTS_NAME = 12;
        
        /// <summary>type contacts target</summary>
        public const int T_CONTACTS_TARGET = 13;
        
        /// <summary>type contacts list</summary>
        public const int T_CONTACTS_LIST = 14;
        
        /// <summary>type contacts contact</summary>
        public const int T_CONTACTS_CONTACT = 15;
        
        /// <summary>type contacts firstname</summary>
        public const int T_CONTACTS_FIRSTNAME = 16;
        
        /// <summary>type contacts lastname</summary>
        public const int T_CONTACTS_LASTNAME = 17;
        
        /// <summary>type contacts nickname</summary>
        public const int T_CONTACTS_NICKNAME = 18;
        
        /// <summary>type contacts company</summary>
        public const int T_CONTACTS_COMPANY = 19;
        
        /// <summary>type contacts email</summary>
        public const int T_CONTACTS_EMAIL = 20;
        
        /// <summary>type contacts phone</summary>
        public const int T_CONTACTS_PHONE = 21;
        
        /// <summary>type contacts fields</summary>
        public const int T_CONTACTS_FIELDS = 22;
        
        /// <summary>type contacts allmatching</summary>
        public const int T_CONTACTS_ALLMATCHING = 23;
        
        /// <summary>attribute contacts count</summary>
        public const int AN_CONTACTS_COUNT = 14;
        
        /// <summary>attribute contacts total</summary>
        public const int AN_CONTACTS_TOTAL = 15;
        
        /// <summary>attribute contacts pref</summary>
        public const int AN_CONTACTS_PREF = 16;
        
        /// <summary>attribute contacts locale</summary>
        public const int AN_CONTACTS_LOCALE = 17;
        
        /// <summary>value contacts contacts</summary>
        public const int AV_CONTACTS_CONTACTS = 5;
        
        /// <summary>value contacts search</summary>
        public const int AV_CONTACTS_SEARCH = 6;
        
        /// <summary>value contacts home</summary>
        public const int AV_CONTACTS_HOME = 7;
        
        /// <summary>value contacts work</summary>
        public const int AV_CONTACTS_WORK = 8;
        
        /// <summary>value contacts pager</summary>
        public const int AV_CONTACTS_PAGER = 9;
        
        /// <summary>value contacts mobile</summary>
        public const int AV_CONTACTS_MOBILE = 10;
        
        /// <summary>value contacts fax</summary>
        public const int AV_CONTACTS_FAX = 11;
        
        /// <summary>value contacts other</summary>
        public const int AV_CONTACTS_OTHER = 12;
        
        /// <summary>type video url</summary>
        public const int T_VIDEO_URL = 9;
        
        /// <summary>attribute video getstream</summary>
        public const int AN_VIDEO_GETSTREAM = 14;
        
        /// <summary>value video start</summary>
        public const int AV_VIDEO_START = 5;
        
        /// <summary>type util imageset</summary>
        public const int T_UTIL_IMAGESET = 9;
        
        /// <summary>type util image</summary>
        public const int T_UTIL_IMAGE = 10;
        
        /// <summary>attribute util count</summary>
        public const int AN_UTIL_COUNT = 14;
        
        /// <summary>attribute util total</summary>
        public const int AN_UTIL_TOTAL = 15;
        
        /// <summary>attribute util width</summary>
        public const int AN_UTIL_WIDTH = 16;
        
        /// <summary>attribute util height</summary>
        public const int AN_UTIL_HEIGHT = 17;
        
        /// <summary>attribute util cropx</summary>
        public const int AN_UTIL_CROPX = 18;
        
        /// <summary>attribute util cropy</summary>
        public const int AN_UTIL_CROPY = 19;
        
        /// <summary>attribute util url</summary>
        public const int AN_UTIL_URL = 20;
        
        /// <summary>attribute util signature</summary>
        public const int AN_UTIL_SIGNATURE = 21;
        
        /// <summary>attribute util status</summary>
        public const int AN_UTIL_STATUS = 22;
        
        /// <summary>value util util</summary>
        public const int AV_UTIL_UTIL = 5;
        
        /// <summary>value util resizeimage</summary>
        public const int AV_UTIL_RESIZEIMAGE = 6;
        
        /// <summary>type share country</summary>
        public const int T_SHARE_COUNTRY = 9;
        
        /// <summary>type share ref</summary>
        public const int T_SHARE_REF = 10;
        
        /// <summary>type share value</summary>
        public const int T_SHARE_VALUE = 11;
        
        /// <summary>type share dest</summary>
        public const int T_SHARE_DEST = 12;
        
        /// <summary>type share intl</summary>
        public const int T_SHARE_INTL = 13;
        
        /// <summary>attribute share service</summary>
        public const int AN_SHARE_SERVICE = 14;
        
        /// <summary>attribute share key</summary>
        public const int AN_SHARE_KEY = 15;
        
        /// <summary>attribute share error</summary>
        public const int AN_SHARE_ERROR = 16;
        
        /// <summary>value share share</summary>
        public const int AV_SHARE_SHARE = 5;
        
        /// <summary>value share shareit</summary>
        public const int AV_SHARE_SHAREIT = 6;
        
        /// <summary>value share app</summary>
        public const int AV_SHARE_APP = 7;
        
        /// <summary>value share onesearch</summary>
        public const int AV_SHARE_ONESEARCH = 8;
        
        /// <summary>value share news</summary>
        public const int AV_SHARE_NEWS = 9;
        
        /// <summary>value share msisdn</summary>
        public const int AV_SHARE_MSISDN = 10;
        
        /// <summary>value share errinvalid</summary>
        public const int AV_SHARE_ERR_INVALID = 11;
        
        /// <summary>value share errgeneral</summary>
        public const int AV_SHARE_ERR_GENERAL = 12;
        
        /// <summary>value share weather</summary>
        public const int AV_SHARE_WEATHER = 13;
        
        /// <summary>standalone flag</summary>
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    }
}
