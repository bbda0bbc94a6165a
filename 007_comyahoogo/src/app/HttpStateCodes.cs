using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.net;

	/// <summary>Response codes of the login server, as YHttpException response codes.</summary>
	public class HttpStateCodes
	{
		/// <summary>The login was refused for this account (the "1238" reply: user under 13).</summary>
		public const int MABC00_SVC_LOGIN_FAILED_RESOURCE_ERROR = YHttpException.UNDER13;
	}
}
