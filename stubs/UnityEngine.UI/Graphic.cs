// Stand-in for Unity's Graphic: a UI element's colour, material and whether raycasts hit it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        protected Material m_Material;

        public bool raycastTarget = true;

        public virtual Color color { get; set; } = Color.white;

        /// <summary>The material shared by graphics that have none of their own.</summary>
        public static Material defaultGraphicMaterial { get { return defaultMaterial ?? (defaultMaterial = new Material((Shader)null) { name = "Default UI Material" }); } }

        public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; } }

        public virtual Material materialForRendering { get { return material; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }
}
