// Stand-in for Unity's Image: a graphic showing a sprite, possibly filled only in part.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }
}
