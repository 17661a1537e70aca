// Stand-in for Unity's CanvasScaler (UnityEngine.UI): how a canvas would scale to the screen; the game reads it to
// place the board, and the promo overlay sets it by orientation.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
    }
}
