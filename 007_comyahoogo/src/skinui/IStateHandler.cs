namespace com.yahoo.go.skinui
{
	///<summary>
	///Interface to handle state
	///</summary>
	public interface IStateHandler
	{
		///<summary>
		/// Return the responsible panelId for identification
		///</summary>
		int getPanelIdentifier();

		///<summary>
		/// Callback to change the state of the Panel
		///</summary>
		/// <param name="currentUsi">The current USI</param>
		/// <param name="data">The associated data object</param>
		/// <param name="previousUsi">The previous USI</param>
		/// <param name="returnValue">The return value from the child panel</param>
		/// <param name="returnData">The data associated with the return value</param>
		/// <param name="stateAction">The action to take as a result of the USI change (see below)</param>
		void stateChanged(int currentUsi, object data, int previousUsi, int returnValue, object returnData, int stateAction);

		///<summary>
		/// Get the Skin panel which listed for the state passed.
		///</summary>
		Component getStateContent(int currentUsi, object data);
	}
}
