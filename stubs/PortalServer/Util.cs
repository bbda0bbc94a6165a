// Stand-in for the lost server of 007_comyahoogo: the util service (IconManager). The client asks
// for image sets, each with a width, a height and its images by URL (yicon://name, http://...);
// the answer has each image asked, under the request's ids, at the set's size: a photo of the photo
// service or one sent in the messenger as its picture, the rest as a blank placeholder (the art of
// the lost server is missing).
using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class UtilService
	{
		[Api("util")]
		public static byte[] util(ServiceCall call)
		{
			WbxmlParser p = call.parser();
			return Wbxml.document(s =>
			{
				s.startTag(CodepageUtil.T_UTIL_RESULT);
				int type;
				bool inSet = false;
				int w = 0, h = 0;
				while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
				{
					if (type == WbxmlParser.START_TAG && p.getName() == CodepageUtil.T_UTIL_IMAGESET)
					{
						w = int.Parse(p.findAttributeValueString(CodepageUtil.AN_UTIL_WIDTH));
						h = int.Parse(p.findAttributeValueString(CodepageUtil.AN_UTIL_HEIGHT));
						s.startTag(CodepageUtil.T_UTIL_IMAGESET);
						s.attribute(CodepageUtil.AN_UTIL_ID, p.findAttributeValueString(CodepageUtil.AN_UTIL_ID));
						inSet = true;
					}
					else if (type == WbxmlParser.START_TAG && p.getName() == CodepageUtil.T_UTIL_IMAGE && inSet)
					{
						s.startTag(CodepageUtil.T_UTIL_IMAGE);
						s.attribute(CodepageUtil.AN_UTIL_ID, p.findAttributeValueString(CodepageUtil.AN_UTIL_ID));
						// (a captcha of the mail service shows its code, a photo the photo service holds its picture)
						string url = p.findAttributeValueString(CodepageUtil.AN_UTIL_URL);
						s.bytes(MailService.captchaImage(url, w, h) ?? FlickrService.thumbnail(url, w, h) ?? MessageService.photo(url, w, h) ?? Images.blank(w, h));
						s.endTag();
					}
					else if (type == WbxmlParser.END_TAG && p.getName() == CodepageUtil.T_UTIL_IMAGESET)
					{
						s.endTag();
						inSet = false;
					}
				}
				s.endTag();
			});
		}
	}
}
