// Stand-in for the lost server of 007_comyahoogo: the display ads service (AdManager). No ad server
// is rebuilt: each panel asked for gets a batch of no ads, to be asked again in an hour; reports
// and submitted addresses are taken and answered empty.
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class DisplayAds
	{
		private const string NEXT_FETCH_SECONDS = "3600";

		[Api("displayads")]
		public static byte[] displayads(ServiceCall call)
		{
			WbxmlParser p = call.parser();
			return Wbxml.document(s =>
			{
				s.startTag(CodepageDisplayAds.T_DISPLAYADS_RESULT);
				int type;
				while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
				{
					if (type == WbxmlParser.START_TAG && p.getName() == CodepageDisplayAds.T_DISPLAYADS_PANELID)
					{
						s.startTag(CodepageDisplayAds.T_DISPLAYADS_ADS);
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_COUNT, "0");
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_PANELID, p.nextText());
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADROTATIONPERIOD, "0");
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADNEXTFETCHPERIOD, NEXT_FETCH_SECONDS);
						s.endTag();
					}
				}
				s.endTag();
			});
		}
	}
}
