// Stand-in for the lost server of 007_comyahoogo: the configuration services of AppCfgMgr.
//   initdata: the first server call gets the device parameters (007_comyahoogo/res/DeviceParams.dat),
//     the resolution data for the screen size the request names (data/resolution.txt), the skin
//     data (data/skin.txt) and the skin's images (data/skinicons.txt), behind the software part (an
//     update offer when data/version.txt names a version after the client's, whose Update address
//     here downloads nothing; the detect id made from the device
//     id; one reference per configuration list: SkinData, SkinDataIcons, DeviceParam, Common, Panel,
//     each named after its data files' content). Later initdata calls get the software part only.
//   config: the lists the request names by apptype: the skin's images again (SkinDataIcons: blank
//     placeholders of the sizes listed), Common (settings and the UI string list,
//     data/uistrings.txt) and Panel (data/panel.txt). A list is sent when the request gives no
//     revision or another one than the list's own.
// The tag numbers are AppCfgMgr's own (appconfig id = code page * 58 + index, softmgr tokens of
// code page 0), read from the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using com.yahoo.go.app;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class Config
	{
		// One appconfig code page holds 58 tags (AppCfgMgr: T_APPCFG_FALLBACKCLUSTERTYPEID).
		private static readonly int PAGE = tag("T_APPCFG_FALLBACKCLUSTERTYPEID");
		private static readonly string[] LISTS = { "SkinData", "SkinDataIcons", "DeviceParam", "Common", "Panel" };

		/// <summary>A tag, attribute or value number of AppCfgMgr.</summary>
		private static int tag(string name)
		{
			return (int) typeof(AppCfgMgr).GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
		}

		private static void start(WbxmlSerializer s, string name)
		{
			int id = tag(name);
			s.startTag(id / PAGE, id % PAGE);
		}

		[Api("initdata")]
		public static byte[] initdata(ServiceCall call)
		{
			Dictionary<string, string> q = call.contentQuery();
			string version;
			call.Meta.TryGetValue(com.yahoo.go.net.YHttp.META_TYPE_VERSION, out version);
			byte[] software = softwarePart(call.DeviceId, version, call.Request.header("Host") ?? call.Request.Host);
			MemoryStream reply = new MemoryStream();
			reply.WriteByte((byte) (software.Length >> 8));
			reply.WriteByte((byte) software.Length);
			reply.Write(software, 0, software.Length);
			string appname;
			if (q.TryGetValue("appname", out appname))
			{
				byte[] data = initialData(appname, screen(q));
				reply.Write(data, 0, data.Length);
			}
			return reply.ToArray();
		}

		[Api("config")]
		public static byte[] config(ServiceCall call)
		{
			Dictionary<string, string> q = call.contentQuery();
			return Wbxml.document(s =>
			{
				start(s, "T_APPCFG_MULTIPLEAPPS");
				// apptype, apptype1, apptype2, ... each with its revno, revno1, ...
				for (int i = 0; ; i++)
				{
					string suffix = i == 0 ? "" : i.ToString();
					string apptype;
					if (!q.TryGetValue("apptype" + suffix, out apptype))
					{
						break;
					}
					string revno;
					q.TryGetValue("revno" + suffix, out revno);
					if (apptype.StartsWith("SkinDataIcons"))
					{
						skinIcons(s);
					}
					else if (apptype.Contains("Common"))
					{
						application(s, "Common", revno, "common.txt", true);
					}
					else if (apptype.Contains("Panel"))
					{
						application(s, "Panel", revno, "panel.txt", false);
					}
				}
				s.endTag();
			});
		}

		/// <summary>
		/// One application list: its name and revision, and unless the client has that revision,
		/// its settings (the tags the data file lists) and, for Common, the UI string list.
		/// </summary>
		private static void application(WbxmlSerializer s, string list, string revno, string settings, bool strings)
		{
			string current = revision(list).ToString();
			start(s, "T_APPCFG_GETAPPLICATIONCONFIGURATION");
			s.attribute(tag("AN_APPCFG_APPLICTATION"), "J2ME" + list);
			s.attribute(tag("AN_APPCFG_CHANGEREVISION"), current);
			if (revno != current)
			{
				start(s, "T_APPCFG_SETTINGS");
				tags(s, Data.lines(settings).ConvertAll(LocalService.configLine));
				s.endTag();
				if (strings)
				{
					start(s, "T_APPCFG_UISTRINGLIST");
					foreach (string line in File.ReadAllLines(Data.path("uistrings.txt"), Encoding.UTF8))
					{
						start(s, "T_APPCFG_STRING");
						s.text(line.Replace("\\n", "\n"));
						s.endTag();
					}
					s.endTag();
				}
			}
			s.endTag();
		}

		/// <summary>
		/// Writes the tag tree of a data file: "name" opens the tag T_APPCFG_NAME, "name&lt;TAB&gt;text"
		/// is one holding the text, "/" closes the last one opened (leading blanks are ignored).
		/// </summary>
		private static void tags(WbxmlSerializer s, List<string> lines)
		{
			foreach (string line in lines)
			{
				string[] parts = line.Trim().Split('\t');
				if (parts[0] == "/")
				{
					s.endTag();
					continue;
				}
				start(s, "T_APPCFG_" + parts[0].ToUpper());
				if (parts.Length > 1)
				{
					s.text(parts[1]);
					s.endTag();
				}
			}
		}

		/// <summary>The skin's images as blank placeholders of the sizes listed, and the frame offsets.</summary>
		private static void skinIcons(WbxmlSerializer s)
		{
			foreach (string[] icon in Data.records("skinicons.txt"))
			{
				string id = icon[0].Substring(0, icon[0].Length - 4);
				start(s, "T_APPCFG_ID");
				s.text(id);
				s.endTag();
				start(s, "T_APPCFG_INITIAL_ICONS_BINARY");
				s.bytes(Images.blank(int.Parse(icon[1]), int.Parse(icon[2])));
				s.endTag();
				if (File.Exists(Data.path(id + ".off")))
				{
					start(s, "T_APPCFG_INITIAL_ICONS_OFFSET");
					s.bytes(File.ReadAllBytes(Data.path(id + ".off")));
					s.endTag();
				}
			}
		}

		/// <summary>Width and height of "filter=resolution:WxH,isrc:..."; 240x320 when none is named.</summary>
		private static int[] screen(Dictionary<string, string> q)
		{
			string filter;
			if (q.TryGetValue("filter", out filter))
			{
				foreach (string part in filter.Split(','))
				{
					if (part.StartsWith("resolution:"))
					{
						string[] wh = part.Substring(11).Split('x');
						int w, h;
						if (wh.Length == 2 && int.TryParse(wh[0], out w) && int.TryParse(wh[1], out h) && w > 0 && h > 0)
						{
							return new int[] { w, h };
						}
					}
				}
			}
			return new int[] { 240, 320 };
		}

		/// <summary>
		/// The software part: an update offer when data/version.txt names a newer version than the
		/// client's (its name, description, the address of its download here, and whether it is
		/// required or the client's version is disabled), the detect id and the lists' references.
		/// </summary>
		private static byte[] softwarePart(string deviceId, string clientVersion, string host)
		{
			string[] offer = Data.records("version.txt").Find(r => newer(r[0], clientVersion));
			return Wbxml.document(s =>
			{
				s.startTag(AppCfgMgr.T_SOFTMGR_GETINITIALDATA_RESPONSE);
				if (offer != null)
				{
					s.stringTag(tag("T_SOFTMGR_PRODUCTVERSION"), offer[0]);
					s.stringTag(tag("T_SOFTMGR_HUMANNAME"), offer[1]);
					s.stringTag(tag("T_SOFTMGR_HUMANDESCRIPTION"), offer[2]);
					s.stringTag(tag("T_SOFTMGR_URL"), "http://" + host + "/dgw/update?version=" + offer[0]);
					if (offer.Length > 3 && offer[3] == "required")
					{
						s.stringTag(tag("T_SOFTMGR_MANDATORYUPDATE"), offer[3]);
					}
					else if (offer.Length > 3 && offer[3] == "disabled")
					{
						s.startTag(tag("T_SOFTMGR_SECURITYDISABLED"));
						s.endTag();
					}
				}
				s.stringTag(AppCfgMgr.T_SOFTMGR_ID, "dt" + hash(deviceId ?? ""));
				for (int i = 0; i < LISTS.Length; i++)
				{
					s.startTag(AppCfgMgr.T_SOFTMGR_CONFIG);
					s.attribute(tag("AN_SOFTMGR_CFG_NAME"), i);
					s.text(reference(LISTS[i]));
					s.endTag();
				}
				s.endTag();
			});
		}

		/// <summary>Whether the version (e.g. "3.013": MIDlet-Version and the patch's two digits) is after the client's.</summary>
		private static bool newer(string version, string clientVersion)
		{
			decimal a, b;
			return decimal.TryParse(version, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out a)
				&& decimal.TryParse(clientVersion, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out b) && a > b;
		}

		/// <summary>The list's name and the revision of its data files' content, e.g. "J2MECommon.123".</summary>
		private static string reference(string list)
		{
			return (list == "Common" || list == "Panel" ? "J2ME" + list : list) + "." + revision(list);
		}

		private static long revision(string list)
		{
			StringBuilder text = new StringBuilder();
			foreach (string file in files(list))
			{
				text.Append(File.ReadAllText(Data.path(file)));
			}
			text.Append(list == "Panel" ? Environment.GetEnvironmentVariable(LocalService.GPS_SETTING) : null);
			return hash(text.ToString());
		}

		private static string[] files(string list)
		{
			switch (list)
			{
				case "SkinData": return new string[] { "resolution.txt", "skin.txt" };
				case "SkinDataIcons": return new string[] { "skinicons.txt" };
				case "DeviceParam": return new string[] { "DeviceParams.dat" };
				case "Common": return new string[] { "common.txt", "uistrings.txt" };
				default: return new string[] { "panel.txt" };
			}
		}

		/// <summary>A positive number that changes with the text.</summary>
		private static long hash(string text)
		{
			long h = 17;
			foreach (char c in text)
			{
				h = (h * 31 + c) & 0x7FFFFFFFFFFFL;
			}
			return h;
		}

		/// <summary>The device parameters and (for SkinData) the resolution and skin data.</summary>
		private static byte[] initialData(string appname, int[] screen)
		{
			return Wbxml.document(s =>
			{
				start(s, "T_APPCFG_MULTIPLEAPPS");
				if (appname.Contains("DeviceParam"))
				{
					dataBlock(s, "T_APPCFG_DEVICEPARAM", "DeviceParam", text(Data.lines("DeviceParams.dat")));
				}
				if (appname.Contains("SkinData"))
				{
					StringBuilder resolution = new StringBuilder();
					resolution.Append("$Display_Height=").Append(screen[1]).Append('\n');
					resolution.Append("$Display_Width=").Append(screen[0]).Append('\n');
					resolution.Append("$Display_Landscape=").Append(screen[0] > screen[1] ? 1 : 0).Append('\n');
					resolution.Append(text(Data.lines("resolution.txt")));
					dataBlock(s, "T_APPCFG_RESOLUTION_DATA", "SkinData", resolution.ToString());
					dataBlock(s, "T_APPCFG_SKIN_DATA", "SkinData", text(Data.lines("skin.txt")));
					// the skin's images: the screen that follows this answer draws with them
					skinIcons(s);
				}
				s.endTag();
			});
		}

		private static string text(List<string> lines)
		{
			return string.Join("\n", lines) + "\n";
		}

		/// <summary>One initial data block: its tag, the checksum and the text as opaque data.</summary>
		private static void dataBlock(WbxmlSerializer s, string name, string list, string text)
		{
			start(s, name);
			start(s, "T_APPCFG_CHECKSUM");
			s.text(reference(list));
			s.endTag();
			start(s, "T_APPCFG_DATA");
			s.bytes(Encoding.UTF8.GetBytes(text));
			s.endTag();
			s.endTag();
		}
	}
}
