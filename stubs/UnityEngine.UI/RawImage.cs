// Stand-in for Unity's RawImage: a graphic showing a texture.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
