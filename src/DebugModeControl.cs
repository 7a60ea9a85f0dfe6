/// <summary>
/// Debug switches; UnlockAllMaps opens every level button when true.
/// </summary>
public class DebugModeControl
{
    public static DebugModeControl Instance = new DebugModeControl();

    public bool UnlockAllMaps = false;
}
