/// <summary>
/// Widget depths of the system layer.
/// </summary>
public enum MB_DEPTH_SYSTEM
{
    SYSTEM_10 = 10,
}
