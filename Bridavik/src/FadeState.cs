/// <summary>
/// Two fade states, fully faded in or fully faded out.
/// </summary>
public enum FadeState
{
    FadedIn,
    FadedOut
}
