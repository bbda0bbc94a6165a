/// <summary>
/// Application exception that only passes its message to ApplicationException.
/// </summary>
public class RuntimeException
    : System.ApplicationException
{
    public RuntimeException(string mes) : base(mes) { }
}
