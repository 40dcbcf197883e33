/// <summary>
/// Two performance modes; High is 0, so it is the default.
/// </summary>
public enum PerformanceModes
{
    High,
    Low
}
