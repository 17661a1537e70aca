// Stand-in for Unity's Selectable, Button and Toggle (UnityEngine.UI). No input reaches them here: the host invokes a
// button's onClick (what a press does), and the game reads a toggle's isOn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        // The target graphic, when it is an Image.
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        // With no target graphic set, the graphic on the same object is taken.
        void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}
