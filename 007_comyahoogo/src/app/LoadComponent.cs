namespace com.yahoo.go.app
{
	/// <summary>
	/// A component address an action of the inline browser names: the page to load, or one of
	/// the components whose values are submitted with it. Several are chained through m_Next.
	/// </summary>
	public class LoadComponent
	{
		private string m_URI;
		private bool m_Secure;

		public LoadComponent m_Next = null;

		public LoadComponent(string uri, bool bSecure)
		{
			m_URI = uri;
			m_Secure = bSecure;
		}

		public virtual string getURI() { return m_URI; }
		public virtual bool isSecure() { return m_Secure; }
	}
}
