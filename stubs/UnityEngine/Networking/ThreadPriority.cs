// Stand-in for Unity's ThreadPriority: the priority a WWW asks its loading at (kept, not acted on).
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        Normal = 2
    }
}
