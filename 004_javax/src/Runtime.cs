/// <summary>
/// Each getRuntime call returns a new instance reporting fixed memory figures (20000 free, 200000
/// total), and gc does nothing.
/// </summary>
public class Runtime
{
    public static Runtime getRuntime() { return new Runtime(); }
    public int freeMemory() { return 20000; }
    public int totalMemory() { return 200000;}
    public void gc() {}
}
