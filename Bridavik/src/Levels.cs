/// <summary>
/// Five named levels, Startup through Error, numbered 0 to 4.
/// </summary>
public enum Levels
{
    Startup,
    Home,
    VideoPlayer,
    TransitionScene,
    Error
}
