// Stands in for Unity's UI (UnityEngine.UI): a plain stand-in, not the real one. The host program
// hands a user's click or change to the events.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Selectable : Component
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
        public readonly UnityEvent onValueChanged = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float value;
        public readonly UnityEvent onValueChanged = new UnityEvent();
    }
}
