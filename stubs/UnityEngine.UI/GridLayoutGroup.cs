// Stand-in for Unity's GridLayoutGroup: places its active children in cells of a grid, from the top left, each frame
// (after a ContentSizeFitter beside it has sized it to the columns).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Axis { Horizontal, Vertical }

        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Axis startAxis;
        public Constraint constraint;
        public int constraintCount = 2;

        protected override void OnEnable()
        {
            // Relaid each frame here; Unity lays a grid out only when its layout is marked for
            // rebuild.
            EngineLoop.Frame += Layout;
            Layout();
        }

        protected override void OnDisable() { EngineLoop.Frame -= Layout; }

        /// <summary>Each cell gets cellSize; columns (or rows) come from the constraint, or from how many fit the width (height).</summary>
        void Layout()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            int count = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf && child is RectTransform) count++;
            }
            if (count == 0) return;
            Rect r = rt.rect;
            int columns = System.Math.Max(1, (int)System.Math.Floor((r.width + spacing.x) / (cellSize.x + spacing.x)));
            int rows = System.Math.Max(1, (int)System.Math.Floor((r.height + spacing.y) / (cellSize.y + spacing.y)));
            if (constraint == Constraint.FixedColumnCount) columns = System.Math.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) rows = System.Math.Max(1, constraintCount);
            if (constraint == Constraint.FixedColumnCount || (constraint == Constraint.Flexible && startAxis == Axis.Horizontal)) rows = (count + columns - 1) / columns;
            else columns = (count + rows - 1) / rows;
            ContentSizeFitter fitter = GetComponent<ContentSizeFitter>();
            if (fitter != null)
            {
                fitter.SetLayoutHorizontal(columns * (cellSize.x + spacing.x) - spacing.x);
                r = rt.rect;
            }
            int i = 0;
            foreach (Transform child in transform)
            {
                var cell = child as RectTransform;
                if (cell == null || !child.gameObject.activeSelf) continue;
                int column = startAxis == Axis.Horizontal ? i % columns : i / rows;
                int row = startAxis == Axis.Horizontal ? i / columns : i % rows;
                i++;
                cell.anchorMin = cell.anchorMax = new Vector2(0f, 1f);
                cell.sizeDelta = cellSize;
                // No padding, start corner or child alignment: Unity offsets cells by these, while
                // this always fills from the rect's top left.
                float left = r.xMin + column * (cellSize.x + spacing.x);
                float top = r.yMax - row * (cellSize.y + spacing.y);
                cell.localPosition = new Vector3(left + cell.pivot.x * cellSize.x, top - (1f - cell.pivot.y) * cellSize.y, cell.localPosition.z);
            }
        }
    }
}
