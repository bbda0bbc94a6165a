/*
 * Aliases the gallery service's tag, attribute and value codes from CodepageGalleryService under a
 * second set of names. Most names copy a codepage constant, while three are built from the
 * codepage's tag or attribute offset plus a fixed index. Everything here is a compile-time
 * constant, with no state or calls.
 */
using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// YahooManager's names for the gallery service (widget subscriptions), pointed at
	/// CodepageGalleryService. The names the table lacks take the indexes after its last one.
	/// </summary>
	public class MobileCcmTags2
	{
		// tags
		public const int REQUEST = CodepageGalleryService.T_GALLERYSERVICE_QUERY;
		public const int RESPONSE = CodepageGalleryService.T_GALLERYSERVICE_RESULT;
		public const int QUERIES = CodepageGalleryService.T_GALLERYSERVICE_COMMANDS;
		public const int QUERY = CodepageGalleryService.T_GALLERYSERVICE_COMMAND;
		public const int PARAM0 = CodepageGalleryService.T_GALLERYSERVICE_LIST;
		public const int ITEM = CodepageGalleryService.T_GALLERYSERVICE_ITEM;
		public const int KEY = CodepageGalleryService.T_GALLERYSERVICE_ID;
		public const int VALUE = CodepageGalleryService.T_GALLERYSERVICE_TYPE;
		/// <summary>
		/// Shares its code with CAROUSEL, so either name matches the same element when a reply is
		/// parsed.
		/// </summary>
		public const int AUX = CodepageGalleryService.T_GALLERYSERVICE_ONCAROUSEL;
		public const int TITLE = CodepageGalleryService.T_GALLERYSERVICE_TITLE;
		public const int THUMB = CodepageGalleryService.T_GALLERYSERVICE_ICON;
		public const int SUBSCRIBED = CodepageGalleryService.T_GALLERYSERVICE_ISSUBSCRIBED;
		public const int CAROUSEL = CodepageGalleryService.T_GALLERYSERVICE_ONCAROUSEL;
		public const int DEFAULT_BUBBLE = CodepageGalleryService.T_GALLERYSERVICE_BUBBLE;
		public const int ENTRYPOINTS = CodepageGalleryService.T_GALLERYSERVICE_ENTRYPOINTS;
		public const int TEXT = CodepageGalleryService.T_GALLERYSERVICE_LABEL;
		public const int EVENT = CodepageGalleryService.T_GALLERYSERVICE_LOCATION;
		/// <summary>
		/// Puts the tag codepage offset in the bits above the low eight and the index 34 in the low
		/// byte; an offset of 1, for example, gives 256 + 34 = 290. An index must stay under 256 or
		/// it would reach into the offset bits.
		/// </summary>
		public const int AUDITRESPONSE = (CodepageGalleryService.TAG_GALLERYSERVICE_OFFSET << 8) + 34;
		/// <summary>
		/// Same packing with index 35, one past AUDITRESPONSE.
		/// </summary>
		public const int ENTRYPOINT = (CodepageGalleryService.TAG_GALLERYSERVICE_OFFSET << 8) + 35;

		// attributes
		public const int ID = CodepageGalleryService.AN_GALLERYSERVICE_ID;
		public const int TIMESTAMP = CodepageGalleryService.AN_GALLERYSERVICE_TIMESTAMP;
		public const int TYPE = CodepageGalleryService.AN_GALLERYSERVICE_TYPE;
		public const int SIGNATURE = CodepageGalleryService.AN_GALLERYSERVICE_SIG;
		public const int FULLSIZE = CodepageGalleryService.AN_GALLERYSERVICE_FULLSIZE;
		public const int DEFAULT = CodepageGalleryService.AN_GALLERYSERVICE_DEFAULT;
		/// <summary>
		/// Packed like AUDITRESPONSE but from the attribute offset, so the value falls among the
		/// attribute codes, at index 13.
		/// </summary>
		public const int NS = (CodepageGalleryService.ATTR_GALLERYSERVICE_OFFSET << 8) + 13;

		// values
		public const int OIX = CodepageGalleryService.AV_GALLERYSERVICE_GALLERYSERVICE;
		public const int OIX_picker_addwidget_req = CodepageGalleryService.AV_GALLERYSERVICE_SUBSCRIBE;
		public const int OIX_picker_removewidget_req = CodepageGalleryService.AV_GALLERYSERVICE_UNSUBSCRIBE;
		public const int OIX_picker_setcarouselflag_req = CodepageGalleryService.AV_GALLERYSERVICE_SETCAROUSELFLAG;
		public const int OIX_picker_getsubscriptions_req = CodepageGalleryService.AV_GALLERYSERVICE_GETSUBSCRIPTIONS;
	}
}
