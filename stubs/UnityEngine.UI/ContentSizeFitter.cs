// Stand-in for Unity's ContentSizeFitter: gives its RectTransform the width its layout (a GridLayoutGroup beside it) prefers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }

        public FitMode horizontalFit;

        /// <summary>Called by the layout before it places its cells, as Unity's layout pass sizes a rect before
        /// its children: the width the anchors' stretch does not give goes into sizeDelta.</summary>
        internal void SetLayoutHorizontal(float preferredWidth)
        {
            if (!isActiveAndEnabled || horizontalFit != FitMode.PreferredSize) return;
            var rt = (RectTransform)transform;
            float stretch = rt.parent is RectTransform p ? (rt.anchorMax.x - rt.anchorMin.x) * p.rect.width : 0f;
            rt.sizeDelta = new Vector2(preferredWidth - stretch, rt.sizeDelta.y);
        }
    }
}
