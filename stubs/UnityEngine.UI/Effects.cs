// Stand-in for Unity's Shadow and Outline effects (UnityEngine.UI): the colour of a text's shadow or outline.
namespace UnityEngine.UI
{
    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
