// Stand-in for the Unity engine: UI events and widgets (Text, Image, Button, InputField), CanvasGroup, EventSystem.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Here fillAmount is a plain field that keeps any value it is given. In Unity it is a
        /// property that clamps to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        public EventSystem() { current = this; }

        /// <summary>
        /// This stub only stores the object. Unity also sends deselect and select events to the old
        /// and new selections.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
