// Stand-in for the lost server of 007_comyahoogo: the device accounts of /dgw/fr (YahooManager).
// No sign-in service is rebuilt. /dgw/fr/assocygo gives a device an anonymous account: Y and T
// cookies, token and crumb made from its device id; /dgw/fr/getsessioninfo tells the session of a
// device (no portal ID for an anonymous one; the phone number verified for it, Login.cs; recent
// activity once it has asked for its session before).
using System;
using System.Collections.Generic;
using System.Text;

namespace PortalServer
{
	public static class Accounts
	{
		/// <summary>A device's account; YId stays null for an anonymous one.</summary>
		public class Account
		{
			public string Y, T, Token, Crumb, YId;
			public int Sessions;
		}

		private static Dictionary<string, Account> s_accounts = new Dictionary<string, Account>();

		/// <summary>The device's account, made on first use.</summary>
		public static Account of(string device)
		{
			lock (s_accounts)
			{
				Account a;
				if (!s_accounts.TryGetValue(device ?? "", out a))
				{
					string id = code(device ?? "");
					a = new Account { Y = "v=1&n=" + id, T = "z=" + code(id + "t") + "&d=" + id, Token = "tk" + code(id + "token"), Crumb = code(id + "crumb").Substring(0, 8) };
					s_accounts[device ?? ""] = a;
				}
				return a;
			}
		}

		/// <summary>
		/// The portal ID a call is signed in with: the one its Y cookie names (l=, as the sign-in
		/// stand-in gives it); null for none.
		/// </summary>
		public static string portalId(ServiceCall call)
		{
			string cookies;
			if (!call.Meta.TryGetValue(com.yahoo.go.net.YHttp.META_TYPE_COOKIE, out cookies))
			{
				cookies = call.Request.header("X-Cookie");
			}
			foreach (string part in (cookies ?? "").Split(';', '&'))
			{
				if (part.Trim().StartsWith("l="))
				{
					return part.Trim().Substring(2);
				}
			}
			return null;
		}

		/// <summary>Letters and digits made from the text (the same text gives the same code).</summary>
		private static string code(string text)
		{
			ulong h = 14695981039346656037UL;
			foreach (char c in text)
			{
				h = (h ^ c) * 1099511628211UL;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 12; i++, h /= 36)
			{
				sb.Append("abcdefghijklmnopqrstuvwxyz0123456789"[(int) (h % 36)]);
			}
			return sb.ToString();
		}

		[Path("/dgw/fr/assocygo")]
		public static Reply assocygo(Request request)
		{
			Account a = of(request.DeviceId);
			return Reply.text("200\nY=" + a.Y + "\nT=" + a.T + "\ntoken=" + a.Token + "\ncrumb=" + a.Crumb + "\n");
		}

		[Path("/dgw/fr/getsessioninfo")]
		public static Reply getsessioninfo(Request request)
		{
			Account a = of(request.DeviceId);
			string verified;
			lock (Login.s_msisdn)
			{
				verified = Login.s_msisdn.ContainsKey(request.DeviceId ?? "") ? "1" : "0";
			}
			int sessions = System.Threading.Interlocked.Increment(ref a.Sessions);
			return Reply.text("200\n" + (a.YId != null ? "yid=" + a.YId + "\n" : "") + "msisdn_assoc_hidden=" + verified + "\nrecent_activity=" + (sessions > 1 ? 1 : 0) + "\nverified_msisdn=" + verified + "\n");
		}
	}
}
