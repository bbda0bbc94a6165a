// Stand-in for the lost server of 007_comyahoogo: the gallery service (YahooManager jobs 12-16):
// the widgets a device subscribes to, which make its carousel. Each device starts with the widgets
// data/widgets.txt marks as subscribed; adding, removing and the carousel flag change its list
// while the stand-in runs.
using System;
using System.Collections.Generic;
using com.yahoo.go.app;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class GalleryService
	{
		private class Widget
		{
			public string[] Fields;
			public bool OnCarousel;
		}

		// device id -> its subscribed widgets by id, in carousel order
		private static Dictionary<string, List<Widget>> s_devices = new Dictionary<string, List<Widget>>();

		private static List<Widget> subscriptions(string device)
		{
			List<Widget> list;
			if (!s_devices.TryGetValue(device ?? "", out list))
			{
				list = new List<Widget>();
				foreach (string[] w in Data.records("widgets.txt"))
				{
					if (w[4] == "true")
					{
						list.Add(new Widget { Fields = w, OnCarousel = w[3] == "true" });
					}
				}
				s_devices[device ?? ""] = list;
			}
			return list;
		}

		[Api("galleryservice")]
		public static byte[] galleryservice(ServiceCall call)
		{
			WbxmlParser p = call.parser();
			int kind = -1;
			string id = null, carousel = null;
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				int tag = p.getName();
				if (tag == MobileCcmTags2.REQUEST && p.findAttributeValue(MobileCcmTags2.NS) == MobileCcmTags2.OIX_picker_getsubscriptions_req)
				{
					kind = MobileCcmTags2.OIX_picker_getsubscriptions_req;
				}
				else if (tag == MobileCcmTags2.QUERY)
				{
					kind = p.findAttributeValue(MobileCcmTags2.TYPE);
				}
				else if (tag == MobileCcmTags2.KEY)
				{
					id = p.nextText();
				}
				else if (tag == MobileCcmTags2.AUX)
				{
					carousel = p.nextText();
				}
			}

			lock (s_devices)
			{
				List<Widget> list = subscriptions(call.DeviceId);
				Widget found = list.Find(w => w.Fields[0] == id);
				List<Widget> answer = list;
				if (kind == MobileCcmTags2.OIX_picker_addwidget_req)
				{
					if (found == null)
					{
						string[] fields = Data.records("widgets.txt").Find(w => w[0] == id);
						if (fields == null)
						{
							call.Status = com.yahoo.go.app.protocol.EnvelopeTags.DB_FAILURE_FIXED;
							return null;
						}
						found = new Widget { Fields = fields };
						list.Add(found);
					}
					found.OnCarousel = carousel == "true";
					answer = new List<Widget> { found };
				}
				else if (kind == MobileCcmTags2.OIX_picker_removewidget_req)
				{
					list.Remove(found);
					answer = new List<Widget>();
				}
				else if (kind == MobileCcmTags2.OIX_picker_setcarouselflag_req)
				{
					if (found != null)
					{
						found.OnCarousel = carousel == "true";
					}
					answer = new List<Widget>();
				}
				return Wbxml.document(s =>
				{
					s.startTag(MobileCcmTags2.RESPONSE);
					s.startTag(MobileCcmTags2.PARAM0);
					foreach (Widget w in answer)
					{
						item(s, w);
					}
					s.endTag();
					s.endTag();
				});
			}
		}

		private static void item(WbxmlSerializer s, Widget w)
		{
			s.startTag(MobileCcmTags2.ITEM);
			s.stringTag(MobileCcmTags2.KEY, w.Fields[0]);
			s.stringTag(MobileCcmTags2.VALUE, WidgetManager.WIDGET_TYPE_YMWDL);
			s.stringTag(MobileCcmTags2.TITLE, w.Fields[1]);
			s.stringTag(MobileCcmTags2.THUMB, w.Fields[2]);
			s.stringTag(MobileCcmTags2.SUBSCRIBED, "true");
			s.stringTag(MobileCcmTags2.CAROUSEL, w.OnCarousel ? "true" : "false");
			s.startTag(MobileCcmTags2.ENTRYPOINTS);
			string[] points = w.Fields[5].Split('|');
			for (int i = 0; i < points.Length; i++)
			{
				int eq = points[i].IndexOf('=');
				s.startTag(MobileCcmTags2.ENTRYPOINT);
				if (i == 0)
				{
					s.attribute(MobileCcmTags2.DEFAULT, "true");
				}
				s.stringTag(MobileCcmTags2.TEXT, points[i].Substring(0, eq));
				s.stringTag(MobileCcmTags2.EVENT, points[i].Substring(eq + 1));
				s.endTag();
			}
			s.endTag();
			s.endTag();
		}
	}
}
