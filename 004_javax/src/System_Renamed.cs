/// <summary>
/// getProperty ignores its argument and returns null for every key.
/// </summary>
public class System_Renamed
{
    public static string getProperty(string s)
    {
        return null;
    }
}
