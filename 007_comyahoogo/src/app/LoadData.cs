namespace com.yahoo.go.app
{
	/// <summary>
	/// What an action of the inline browser loads (BrowserComponentManager.loadComponent): the
	/// page to show next, if any, and the first of the components to submit.
	/// </summary>
	public class LoadData
	{
		private LoadComponent m_Load;
		private LoadComponent m_FirstSubmit;

		public LoadData(LoadComponent load, LoadComponent firstSubmit)
		{
			m_Load = load;
			m_FirstSubmit = firstSubmit;
		}

		public virtual LoadComponent getLoadComponent() { return m_Load; }
		public virtual LoadComponent getFirstSubmitComponent() { return m_FirstSubmit; }
	}
}
