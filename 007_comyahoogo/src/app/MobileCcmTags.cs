/*
 * Gives the share page's tag, attribute and value codes a second set of names by aliasing
 * CodepageShare's constants. Code written against these names reads and writes the same codepage
 * numbers, and nothing here holds state or runs logic.
 */
using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// YahooManager's names for the tags, attributes and values of the share page (send a page
	/// or the application to contacts), pointed at CodepageShare.
	/// </summary>
	public class MobileCcmTags
	{
		// tags
		public const int MAIL_MSG = CodepageShare.T_SHARE_QUERY;
		public const int MAIL_THIS = CodepageShare.T_SHARE_COMMAND;
		public const int MAIL_RESP = CodepageShare.T_SHARE_RESULT;
		public const int MAIL_ERROR = CodepageShare.T_SHARE_ERROR;
		public const int MAIL_INTL = CodepageShare.T_SHARE_INTL;
		public const int MAIL_MAILBOXES = CodepageShare.T_SHARE_REF;
		public const int MAIL_MAILBOX = CodepageShare.T_SHARE_VALUE;
		public const int MAIL_TO = CodepageShare.T_SHARE_DEST;

		// attributes
		public const int MAIL_AUTH = CodepageShare.AN_SHARE_TYPE;
		public const int MAIL_PREVID = CodepageShare.AN_SHARE_ID;
		public const int MAIL_STATE = CodepageShare.AN_SHARE_TIMESTAMP;
		public const int MAIL_QUERY = CodepageShare.AN_SHARE_SERVICE;
		public const int MAIL_ITEM_ID = CodepageShare.AN_SHARE_KEY;
		/// <summary>
		/// Same code as MAIL_PREVID, so an attribute read back cannot tell the two names apart; the
		/// same holds for MAIL_VALUE and MAIL_ITEM_ID.
		/// </summary>
		public const int MAIL_FROM = CodepageShare.AN_SHARE_ID;
		public const int MAIL_VALUE = CodepageShare.AN_SHARE_KEY;
		public const int MAIL_ARGS = CodepageShare.AN_SHARE_ERROR;

		// values
		public const int SHARE_APPLICATION = CodepageShare.AV_SHARE_APP;
		public const int SHARE_NEWS = CodepageShare.AV_SHARE_NEWS;
		public const int SHARE_WEB = CodepageShare.AV_SHARE_ONESEARCH;
		public const int SHARE_WEATHER = CodepageShare.AV_SHARE_WEATHER;
		public const int SHARE_OF_SMS = CodepageShare.AV_SHARE_MSISDN;
	}
}
