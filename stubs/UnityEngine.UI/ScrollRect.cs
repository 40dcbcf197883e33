// Stand-in for Unity's ScrollRect: moves its content inside the viewport, by normalized position or by dragging.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        Vector3 dragStartPointer;
        Vector3 dragStartContent;
        bool dragging;

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;

        /// <summary>How fast the content moves while it is dragged (it does not glide on after).</summary>
        public Vector2 velocity { get; set; }

        RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

        /// <summary>The content's bounds in the viewport's space.</summary>
        Rect ContentBounds()
        {
            Rect r = content.rect;
            Vector3 a = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin)));
            Vector3 b = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax)));
            return new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
        }

        /// <summary>0 when the content's left (bottom) edge is at the viewport's, 1 when its right (top) edge is; 0 on an axis where it does not overflow.</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                Rect c = ContentBounds();
                Rect v = View.rect;
                return new Vector2(c.width > v.width ? (v.xMin - c.xMin) / (c.width - v.width) : 0f, c.height > v.height ? (v.yMin - c.yMin) / (c.height - v.height) : 0f);
            }
            set
            {
                Rect c = ContentBounds();
                Rect v = View.rect;
                var shift = Vector3.zero;
                if (c.width > v.width) shift.x = v.xMin - value.x * (c.width - v.width) - c.xMin;
                if (c.height > v.height) shift.y = v.yMin - value.y * (c.height - v.height) - c.yMin;
                content.position += View.TransformPoint(shift) - View.TransformPoint(Vector3.zero);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null || eventData.pointerCurrentRaycast.gameObject == null) return;
            dragStartPointer = View.InverseTransformPoint(eventData.pointerCurrentRaycast.worldPosition);
            dragStartContent = content.position;
            dragging = true;
        }

        /// <summary>Keeps the content under the pointer along the scrolling axes; clamped unless unrestricted.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || eventData.pointerCurrentRaycast.gameObject == null) return;
            Vector3 moved = View.InverseTransformPoint(eventData.pointerCurrentRaycast.worldPosition) - dragStartPointer;
            var shift = new Vector3(horizontal ? moved.x : 0f, vertical ? moved.y : 0f, 0f);
            Vector3 before = content.position;
            content.position = dragStartContent + View.TransformPoint(shift) - View.TransformPoint(Vector3.zero);
            if (movementType != MovementType.Unrestricted)
            {
                Vector2 n = normalizedPosition;
                normalizedPosition = new Vector2(Mathf.Clamp01(n.x), Mathf.Clamp01(n.y));
            }
            velocity = Time.unscaledDeltaTime > 0f ? (Vector2)(View.InverseTransformPoint(content.position) - View.InverseTransformPoint(before)) / Time.unscaledDeltaTime : Vector2.zero;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            velocity = Vector2.zero;
        }
    }
}
