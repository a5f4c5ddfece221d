// Stand-in for the Unity engine (UnityEngine.UI: Graphic, Image, RawImage, Text, Button, Toggle, Slider, ScrollRect): state holders, no drawing; not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect) { return Largest(rect, false); }

        private static float Largest(RectTransform rect, bool width)
        {
            float v = 0f;
            if (rect == null) return v;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
                v = Mathf.Max(v, width ? e.preferredWidth : e.preferredHeight);
            return v;
        }
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private string m_Text = "";
        public int fontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        /// <summary>
        /// Sizes are rough guesses rather than measured from the font. A 10-character text at
        /// fontSize 14 gives a width of 70 and a height of 14, whatever its wrapping. Unity
        /// measures the glyphs and lines instead.
        /// </summary>
        public float preferredWidth { get { return m_Text.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize; } }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color pressedColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock b = new ColorBlock();
                b.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
                return b;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
                if (!g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { m_OnClick = UnityEventBase.Own(m_OnClick, this); return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// The pressed mouse button is not checked here, so a right click also fires onClick.
        /// Unity's Button only reacts to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get { return m_Value; } set { Set(value, true); } }

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] private Vector2 m_NormalizedPosition;

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == m_NormalizedPosition) return;
                m_NormalizedPosition = v;
                onValueChanged.Invoke(v);
            }
        }
        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        // Scrollable distance in pixels: the content's width/height (or the screen's when no content is set).
        private Vector2 ScrollSize()
        {
            Vector2 size = content != null ? content.sizeDelta : Vector2.zero;
            return new Vector2(size.x > 1f ? size.x : Screen.width, size.y > 1f ? size.y : Screen.height);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>
        /// Only the normalized position and onValueChanged change; content's RectTransform is never
        /// moved, unlike Unity. A 100-pixel drag over content 1000 pixels wide moves x by 0.1, and
        /// the result is clamped to 0..1.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 size = ScrollSize();
            Vector2 p = m_NormalizedPosition;
            if (horizontal) p.x -= eventData.delta.x / size.x;
            if (vertical) p.y -= eventData.delta.y / size.y;
            normalizedPosition = p;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void OnScroll(PointerEventData eventData)
        {
            Vector2 size = ScrollSize();
            Vector2 p = m_NormalizedPosition;
            if (horizontal) p.x += eventData.scrollDelta.x / size.x;
            if (vertical) p.y += eventData.scrollDelta.y / size.y;
            normalizedPosition = p;
        }
    }
}
