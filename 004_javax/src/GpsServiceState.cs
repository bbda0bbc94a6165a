/// <summary>
/// Service and device states; Unknown is -1, the others run 0 to 5.
/// </summary>
public enum GpsServiceState
{
    Off = 0,
    On = 1,
    StartingUp = 2,
    ShuttingDown = 3,
    Unloading = 4,
    Uninitialized = 5,
    Unknown = -1
}
