// Stand-in for Unity's Material and Shader: the shader and the property values set on it are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Shader shader;

        /// <summary>
        /// A null shader gives a material with no shader and an empty name in this stub, unlike
        /// Unity, which throws an ArgumentNullException.
        /// </summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        /// <summary>A copy with the same shader and property values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) && v is T t ? t : fallback; }

        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { values[name] = value; }

        public void SetFloat(string name, float value) { values[name] = value; }

        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetVector(string name, Vector4 value) { values[name] = value; }

        public void SetTexture(string name, Texture value) { values[name] = value; }

        public void SetTextureScale(string name, Vector2 value) { values[name + " scale"] = value; }

        public void SetTextureOffset(string name, Vector2 value) { values[name + " offset"] = value; }
    }

    /// <summary>A shader, known by its name.</summary>
    public class Shader : Object
    {
    }
}
