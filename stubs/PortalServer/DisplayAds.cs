// Stand-in for the lost server of 007_comyahoogo: the display ads service (AdManager). No ad server
// is rebuilt: each panel asked for gets the banner ads of data/ads.txt that name it (none: a batch
// of no ads), to be asked again in an hour. An ad is its id, a transaction id made per device, its
// image (a blank placeholder at util, as wide as the screen the request names and as high as the
// data says), its address and its landing page (a title, a text and the links to the ad's web page,
// a phone call and an e-mail address or phone number the user types, in the search service's
// content elements). Reports
// are taken and answered empty; a submitted address (the landing page's e-mail) is written to the
// console and answered empty.
using System;
using System.Collections.Generic;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using C = com.yahoo.go.app.protocol.CodepageSearch2;

namespace PortalServer
{
	public static class DisplayAds
	{
		private const string NEXT_FETCH_SECONDS = "3600";

		/// <summary>The addresses submitted from the landing pages while the stand-in runs.</summary>
		public static readonly List<string> Submitted = new List<string>();

		[Api("displayads")]
		public static byte[] displayads(ServiceCall call)
		{
			WbxmlParser p = call.parser();
			List<string> panels = new List<string>();
			string width = "240";
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				if (p.getName() == CodepageDisplayAds.T_DISPLAYADS_PANELID)
				{
					panels.Add(p.nextText());
				}
				else if (p.getName() == CodepageDisplayAds.T_DISPLAYADS_ADWIDTH)
				{
					width = p.nextText();
				}
				else if (p.getName() == CodepageDisplayAds.T_DISPLAYADS_URL)
				{
					string url = p.nextText();
					lock (Submitted)
					{
						Submitted.Add(url);
					}
					Console.WriteLine("PortalServer: ad submit " + url);
				}
			}
			List<string[]> ads = Data.records("ads.txt");
			return Wbxml.document(s =>
			{
				s.startTag(CodepageDisplayAds.T_DISPLAYADS_RESULT);
				List<string[]> landing = new List<string[]>();
				foreach (string panel in panels)
				{
					List<string[]> shown = ads.FindAll(a => a[1] == "*" || Array.IndexOf(a[1].Split(','), panel) >= 0);
					s.startTag(CodepageDisplayAds.T_DISPLAYADS_ADS);
					s.attribute(CodepageDisplayAds.AN_DISPLAYADS_COUNT, shown.Count.ToString());
					s.attribute(CodepageDisplayAds.AN_DISPLAYADS_PANELID, panel);
					s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADROTATIONPERIOD, "30");
					s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADNEXTFETCHPERIOD, NEXT_FETCH_SECONDS);
					foreach (string[] a in shown)
					{
						string lpid = (ads.IndexOf(a) + 1).ToString();
						s.startTag(CodepageDisplayAds.T_DISPLAYADS_ADDETAILS);
						s.stringTag(CodepageDisplayAds.T_DISPLAYADS_ID, a[0]);
						s.stringTag(CodepageDisplayAds.T_DISPLAYADS_IMPSTRING, a[0] + "." + call.DeviceId);
						s.stringTag(CodepageDisplayAds.T_DISPLAYADS_LPID, lpid);
						s.stringTag(CodepageDisplayAds.T_DISPLAYADS_URL, a[4]);
						s.startTag(CodepageDisplayAds.T_DISPLAYADS_IMAGEURL);
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ALTTEXT, a[2]);
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_WIDTH, width);
						s.attribute(CodepageDisplayAds.AN_DISPLAYADS_HEIGHT, a[3]);
						s.text("http://ads.portal.example/" + a[0] + ".png");
						s.endTag();
						s.endTag();
						if (!landing.Contains(a))
						{
							landing.Add(a);
						}
					}
					s.endTag();
				}
				foreach (string[] a in landing)
				{
					landingPage(s, (ads.IndexOf(a) + 1).ToString(), a);
				}
				s.endTag();
			});
		}

		/// <summary>An ad's landing page: its title, text and links (web page, call, e-mail).</summary>
		private static void landingPage(WbxmlSerializer s, string lpid, string[] a)
		{
			s.startTag(CodepageDisplayAds.T_DISPLAYADS_LANDINGPAGE);
			s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ID, lpid);
			s.startTag(C.T_SEARCH2_CONTENT);
			Search2Service.text(s, C.AV_SEARCH2_TITLE, a[5]);
			Search2Service.text(s, -1, a[6]);
			Search2Service.link(s, C.AV_SEARCH2_URL, a[4], "link_url", a[4]);
			Search2Service.link(s, C.AV_SEARCH2_PHONE, "Call " + a[7], "number", a[7]);
			foreach (string capture in a[8].Split(';'))
			{
				// type|label|dialog label|success message: the text the user types is sent
				string[] c = capture.Split('|');
				Search2Service.link(s, C.AV_SEARCH2_CAPTURE_USER_TEXT, c[1], "x_dialog_label", c[2], "x_type", c[0],
					"x_submit_url_prefix", "http://ads.portal.example/submit?ad=" + a[0] + "&" + c[0].ToLower() + "=", "x_success_message", c[3]);
			}
			s.endTag();
			s.endTag();
		}
	}
}
