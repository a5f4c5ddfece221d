// Stand-in for the Unity engine (UnityEngine.EventSystems: EventSystem, pointer handler interfaces, PointerEventData): plain data; not Unity's code.

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour { }

    // Holds no triggers here: the code only looks it up and destroys it.
    public class EventTrigger : MonoBehaviour { }

    public class BaseEventData { }

    /// <summary>
    /// Unity's class has many more fields, and its constructor takes an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
        public Vector2 scrollDelta;
    }
}
