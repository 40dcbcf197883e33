/// <summary>
/// The per-frame state the PS4 video plugin's Update poll fills. No script reads its contents, so
/// it carries no fields; off PS4 PS4BridavikVideo.Update hands back a default one.
/// </summary>
public struct PS4VideoData
{
}
