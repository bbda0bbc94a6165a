namespace com.yahoo.go.app
{
	/// <summary>
	/// Thrown inside a finally block to leave it early; the catch right after takes it (see
	/// WidgetManager.restorePersistentState). It carries nothing.
	/// </summary>
	public class FinallyException : System.Exception
	{
	}
}
