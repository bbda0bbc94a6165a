/// <summary>
/// Holds a numeric client version and a display string embedding it, e.g. "3.0.19-04 (2)".
/// </summary>
public class WinClientVersion {
    public static int VERSION = 2;
    public static string VERSION_STRING = "3.0.19-04 (" + VERSION + ")";
}
