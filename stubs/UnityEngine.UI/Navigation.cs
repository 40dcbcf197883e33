// Stand-in for Unity's Navigation: which way a selectable hands the selection on when moved.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic }

        public Mode mode;
    }
}
