// Stand-in for the lost server of 007_comyahoogo: the sign-in host (mobile.login.portal.example,
// or <host>/dgw/login with the device parameter ProxyLoginRequests) and the phone-number check
// of the registration (/dgw/fr/verifymsisdn, /dgw/fr/hasVerifiedMSISDN). No sign-in service is
// rebuilt: the accounts and passwords are those of data/login_accounts.txt (and the ones the
// inline browser's sign-up page adds while the stand-in runs).
//   /ws/get_challenge         "0", a challenge made for this request
//   /config/pwtoken_get       login=, passwd= and with md5=1 challenge=: the password hash the
//                             client sends (md5 of the hex md5 of the password and the challenge)
//                             or, without md5, the password; "0" and the token, else an error code
//   /config/pwtoken_login     token=: "0", the crumb and the Y and T cookies of its account (the
//                             device's anonymous account of Accounts.cs, or a portal ID, which
//                             the device's session then names)
// The token is made from the account's name and password, so it stays good across restarts of
// the stand-in and ends when the password changes.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace PortalServer
{
	public static class Login
	{
		// error codes of the stand-in (the client shows its own text for any but UNDER13)
		private const string NO_SUCH_ACCOUNT = "1";
		private const string WRONG_PASSWORD = "2";
		private const string BAD_CHALLENGE = "3";
		private const string BAD_TOKEN = "4";
		private const string UNDER13 = "1238";

		private static readonly Dictionary<string, string[]> s_registered = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
		private static readonly HashSet<string> s_challenges = new HashSet<string>();
		internal static readonly Dictionary<string, string> s_msisdn = new Dictionary<string, string>();
		private static readonly Random s_random = new Random();

		/// <summary>The account of that name: { name, password, flags }, or null.</summary>
		public static string[] account(string name)
		{
			if (name == null)
			{
				return null;
			}
			lock (s_registered)
			{
				string[] a;
				if (s_registered.TryGetValue(name, out a))
				{
					return a;
				}
			}
			foreach (string[] r in Data.records("login_accounts.txt"))
			{
				if (r[0].Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return new string[] { r[0], r.Length > 1 ? r[1] : "", r.Length > 2 ? r[2] : "" };
				}
			}
			return null;
		}

		/// <summary>Adds an account (the sign-up page); false when the name is taken.</summary>
		public static bool register(string name, string password)
		{
			lock (s_registered)
			{
				if (account(name) != null)
				{
					return false;
				}
				s_registered[name] = new string[] { name, password, "" };
				return true;
			}
		}

		public static string md5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder sb = new StringBuilder();
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}

		private static string token(string[] a)
		{
			return a[0] + "." + md5(a[0] + "\t" + a[1]).Substring(0, 16);
		}

		[Path("/ws/get_challenge")]
		public static Reply getChallenge(Request request)
		{
			string challenge;
			lock (s_challenges)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < 16; i++)
				{
					sb.Append("abcdefghijklmnopqrstuvwxyz0123456789"[s_random.Next(36)]);
				}
				challenge = sb.ToString();
				s_challenges.Add(challenge);
			}
			return Reply.text("0\n" + challenge + "\n");
		}

		[Path("/config/pwtoken_get")]
		public static Reply pwtokenGet(Request request)
		{
			string[] a = account(request.param("login"));
			if (a == null)
			{
				return Reply.text(NO_SUCH_ACCOUNT + "\n");
			}
			string passwd = request.param("passwd") ?? "";
			if (request.param("md5") == "1")
			{
				string challenge = request.param("challenge") ?? "";
				lock (s_challenges)
				{
					if (!s_challenges.Remove(challenge))
					{
						return Reply.text(BAD_CHALLENGE + "\n");
					}
				}
				if (passwd != md5(md5(a[1]) + challenge))
				{
					return Reply.text(WRONG_PASSWORD + "\n");
				}
			}
			else if (passwd != a[1])
			{
				return Reply.text(WRONG_PASSWORD + "\n");
			}
			if (a[2] == "under13")
			{
				return Reply.text(UNDER13 + "\n");
			}
			return Reply.text("0\npwtk=" + token(a) + "\n");
		}

		[Path("/config/pwtoken_login")]
		public static Reply pwtokenLogin(Request request)
		{
			string t = request.param("token") ?? "";
			// the device, as every request of the client names it (X-Client-ID: IMSI=<device id>)
			string device = (request.header("X-Client-ID") ?? "").Replace("IMSI=", "");
			Accounts.Account session = Accounts.of(device);
			if (t == session.Token)
			{
				return Reply.text("0\ncrumb=" + session.Crumb + "\nY=" + session.Y + "\nT=" + session.T + "\n");
			}
			int dot = t.LastIndexOf('.');
			string[] a = dot > 0 ? account(t.Substring(0, dot)) : null;
			if (a == null || token(a) != t)
			{
				return Reply.text(BAD_TOKEN + "\n");
			}
			session.YId = a[0];
			string code = md5(t);
			return Reply.text("0\ncrumb=" + code.Substring(0, 8) + "\nY=v=1&n=" + code.Substring(8, 12) + "&l=" + a[0] + "\nT=z=" + code.Substring(20, 12) + "&a=" + a[0] + "\n");
		}

		/// <summary>The sign-in host's pages under the service host (ProxyLoginRequests).</summary>
		[Path("/dgw/login/")]
		public static Reply proxied(Request request)
		{
			request.Path = request.Path.Substring("/dgw/login".Length);
			switch (request.Path)
			{
				case "/ws/get_challenge": return getChallenge(request);
				case "/config/pwtoken_get": return pwtokenGet(request);
				case "/config/pwtoken_login": return pwtokenLogin(request);
			}
			return new Reply(404, Encoding.UTF8.GetBytes("No such page: " + request.Path));
		}

		/// <summary>
		/// A phone number for the device's account: taken when it has at least 7 digits. No SMS
		/// is sent here; the number counts as verified from then on.
		/// </summary>
		[Path("/dgw/fr/verifymsisdn")]
		public static Reply verifyMsisdn(Request request)
		{
			string digits = "";
			foreach (char c in request.param("msisdn") ?? "")
			{
				if (char.IsDigit(c))
				{
					digits += c;
				}
			}
			if (digits.Length < 7)
			{
				return Reply.text("400\n");
			}
			lock (s_msisdn)
			{
				s_msisdn[request.DeviceId ?? ""] = digits;
			}
			return Reply.text("200\n");
		}

		[Path("/dgw/fr/hasVerifiedMSISDN")]
		public static Reply hasVerifiedMsisdn(Request request)
		{
			lock (s_msisdn)
			{
				return Reply.text("200\nverified_msisdn=" + (s_msisdn.ContainsKey(request.DeviceId ?? "") ? "1" : "0") + "\n");
			}
		}
	}
}
