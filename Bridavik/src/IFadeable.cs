/// <summary>
/// Contract for fadeable objects: Fade with two camera floats, plus arrival callbacks.
/// </summary>
public interface IFadeable
{
    void Fade(float normCameraPosition, float normCameraPath);
    void ReachedGrid();
    void ReachedDetail();
}
