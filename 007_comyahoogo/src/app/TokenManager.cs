namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// Link types of the search results: a phone link, which the call key dials.
	/// </summary>
	public class TokenManager
	{
		public const int TI_INSTRUCTD_HOOK_PROTECTED_CALL = CodepageSearch2.AV_SEARCH2_PHONE;
	}
}
