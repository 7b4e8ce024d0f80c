// Stands in for Unity's UI (UnityEngine.UI) and pointer events (UnityEngine.EventSystems):
// only the members that the game and the player call.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }

        public class ButtonClickedEvent
        {
            private Action calls;
            public void AddListener(Action call) => calls += call;
            public void RemoveListener(Action call) => calls -= call;
            public void Invoke() => calls?.Invoke();
        }
    }
}
