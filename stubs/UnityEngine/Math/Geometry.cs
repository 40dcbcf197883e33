// Stand-in for Unity's Rect, Ray and LayerMask: plain geometry values.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public struct Ray
    {
        Vector3 dir;

        public Vector3 origin;

        /// <summary>Always kept at length 1.</summary>
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    /// <summary>A set of layers; the scripts only hold masks in inspector fields.</summary>
    public struct LayerMask
    {
    }
}
