// Stand-in for Unity's CanvasGroup: fades a UI subtree and lets it take input or not.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        /// <summary>Whether the enabled groups on and above the object let it take raycasts (or, for interaction, be used).</summary>
        internal static bool Allows(GameObject go, bool interaction)
        {
            foreach (CanvasGroup g in go.GetComponentsInParent<CanvasGroup>())
            {
                if (g.enabled && !(interaction ? g.interactable : g.blocksRaycasts)) return false;
            }
            return true;
        }

        /// <summary>The product of the alphas of the enabled groups above and on the object.</summary>
        internal static float Alpha(GameObject go)
        {
            float a = 1f;
            foreach (CanvasGroup g in go.GetComponentsInParent<CanvasGroup>())
            {
                if (g.enabled) a *= g.alpha;
            }
            return a;
        }
    }
}
