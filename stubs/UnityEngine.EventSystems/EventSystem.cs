// Stand-in for Unity's event system (UnityEngine.EventSystems): EventSystem, PointerEventData, the pointer-up handler
// interface and the touch input module. The host stands in for the pointer: it says whether the pointer is over UI
// (EngineHost.pointerOverUI) and sends pointer-up to a handler itself.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The enabled event systems, the current one first.
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // The first enabled event system, or the one set; setting null forgets them all (the host's fresh start).
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                if (value == null) { systems.Clear(); return; }
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public bool IsPointerOverGameObject() { return EngineHost.pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return EngineHost.pointerOverUI; }

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class TouchInputModule : MonoBehaviour { }
}
