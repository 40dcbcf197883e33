// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: sizes and pixels are kept; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int w, h;

        public int width { get { return w; } }
        public int height { get { return h; } }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public float mipMapBias;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        /// <summary>Uploads the pixels to the graphics card: there is none, they stay in memory.</summary>
        public void Apply() { }

        /// <summary>Takes the size from a PNG or JPEG image's header; false when the data is neither.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int width, height;
            if (!PngSize(data, out width, out height) && !JpegSize(data, out width, out height)) return false;
            w = width;
            h = height;
            pixels = new Color[width * height];
            return true;
        }

        static bool PngSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
            width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
            height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
            return true;
        }

        /// <summary>Walks the JPEG segments to the frame header (SOF0-SOF15 but DHT, JPG and DAC).</summary>
        static bool JpegSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                int length = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = d[i + 5] << 8 | d[i + 6];
                    width = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The texture being rendered into; null is the screen.</summary>
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
    }

    public class Sprite : Object
    {
        /// <summary>The texture the sprite is cut from.</summary>
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture == null ? "" : texture.name };
        }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }
}
