// Stand-in for Unity's Renderer, MeshRenderer, LineRenderer and Light: their settings are kept; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material current;
        int instancedFor;

        /// <summary>This renderer's own material. A renderer copied by Instantiate makes its own copy
        /// of the material on first use, so changing it leaves the original alone.</summary>
        public Material material
        {
            get
            {
                if (instancedFor != GetInstanceID())
                {
                    current = current == null ? new Material((Shader)null) : new Material(current);
                    instancedFor = GetInstanceID();
                }
                return current;
            }
            set { current = value; instancedFor = GetInstanceID(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        float startWidth = 1f, endWidth = 1f;
        Vector3[] positions = new Vector3[0];

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
