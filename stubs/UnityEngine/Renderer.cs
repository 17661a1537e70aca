// Stand-in for Unity's Renderer and SpriteRenderer (UnityEngine): what a card or a halo shows, and in which order.
// Nothing is drawn; the state is kept for the game and the host to read.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
