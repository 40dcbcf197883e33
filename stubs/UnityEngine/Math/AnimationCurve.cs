// Stand-in for Unity's AnimationCurve: the scripts only hold curves in inspector fields.
namespace UnityEngine
{
    public class AnimationCurve
    {
    }
}
