// Stand-in for the Unity engine (UnityEngine.EventSystems: EventSystem, pointer handler interfaces, PointerEventData): plain data; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentSystem;

        static EventSystem()
        {
            EngineHost.OnReset += () => currentSystem = null;
        }

        public static EventSystem current
        {
            get
            {
                if (currentSystem == null) currentSystem = FindObjectOfType<EventSystem>();
                return currentSystem;
            }
            set { currentSystem = value; }
        }
    }

    // Holds no triggers here: the code only looks it up and destroys it.
    public class EventTrigger : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId;
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public Vector2 scrollDelta;
        public InputButton button;
        public int clickCount;
        public float clickTime;
        public bool dragging;
        public bool eligibleForClick;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public GameObject pointerEnter;
    }
}
