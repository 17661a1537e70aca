// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic and the ones the screens use, Image, RawImage and Text.
// Nothing is drawn: each keeps what it would show (colour, sprite, texture, text) for the game and the host to read.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        static readonly Texture white = new Texture2D(4, 4, TextureFormat.ARGB32, false);

        // The texture it shows: its own, or Unity's plain white one while it has none.
        public Texture mainTexture { get { return texture != null ? texture : white; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
