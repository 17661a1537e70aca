// Stand-in for Unity's CanvasGroup (UnityEngine): the opacity of a screen or panel and all it holds.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
