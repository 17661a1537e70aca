// Stand-in for Unity's image assets (UnityEngine): Sprite, Texture, Texture2D and TextureFormat. Nothing is drawn:
// a sprite or a texture is a named placeholder.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

        // Takes PNG or JPEG data (known by their first bytes); anything else is refused (false).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            bool png = data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            bool jpeg = data[0] == 0xFF && data[1] == 0xD8;
            return png || jpeg;
        }
    }
}
