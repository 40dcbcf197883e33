// Stand-in for Unity's GraphicRaycaster: finds the graphics of its canvas that a pointer's ray meets.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                return canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        /// <summary>The ray from the camera through a point of its part of the screen (pixels from its bottom left).</summary>
        static Ray Through(Camera cam, Vector2 point)
        {
            float w = Screen.width * cam.rect.width, h = Screen.height * cam.rect.height;
            float tan = (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((point.x / w * 2f - 1f) * tan * cam.aspect, (point.y / h * 2f - 1f) * tan, 1f);
            return new Ray { origin = cam.transform.position, direction = cam.transform.rotation * local };
        }

        /// <summary>The raycaster that serves a UI object: the nearest one up its hierarchy.</summary>
        internal static GraphicRaycaster For(GameObject go) { return go.GetComponentInParent<GraphicRaycaster>(); }

        /// <summary>The ray from the event camera through the pointer's position, against each enabled raycast
        /// target of this canvas that takes raycasts; the hit must lie inside the graphic's rect.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera cam = eventCamera;
            if (cam == null) return;
            Ray ray = Through(cam, eventData.position);
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                Graphic g = graphics[depth];
                RectTransform rt = g.rectTransform;
                if (!g.raycastTarget || !g.isActiveAndEnabled || rt == null || For(g.gameObject) != this || !CanvasGroup.Allows(g.gameObject, false)) continue;
                Vector3 normal = rt.rotation * Vector3.forward;
                float facing = Vector3.Dot(normal, ray.direction);
                if (System.Math.Abs(facing) < 1e-6f) continue;
                float distance = Vector3.Dot(rt.position - ray.origin, normal) / facing;
                if (distance < 0f) continue;
                Vector3 hit = ray.origin + ray.direction * distance;
                Vector3 local = rt.InverseTransformPoint(hit);
                Rect r = rt.rect;
                if (local.x < r.xMin || local.x > r.xMax || local.y < r.yMin || local.y > r.yMax) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    distance = distance,
                    index = resultAppendList.Count,
                    depth = depth,
                    worldPosition = hit,
                    worldNormal = -normal,
                    screenPosition = eventData.position,
                });
            }
        }
    }
}
