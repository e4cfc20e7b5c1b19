// Stand-in for UGUI's controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect, InputField,
// Dropdown): they hold their values and fire their events as Unity does when a value changes; no
// drawing, no navigation, no scrolling physics.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private Image m_Image;

        public bool interactable { get; set; } = true;

        // Set in the inspector in Unity; here the Image on the same object, found on first use.
        public Image image
        {
            get
            {
                if (m_Image == null) m_Image = GetComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    /// <summary>
    /// This Button has no OnPointerClick, unlike Unity's, so a click passed to the pointer handlers
    /// does not fire onClick. Only a direct onClick.Invoke() runs its listeners.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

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
            // eventData is ignored, so any pointer button toggles. Unity's Toggle acts only on a
            // left click.
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                // The slider's range is Unity's default, 0 to 1.
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
        private float m_Size = 0.2f;
    }

    public class ScrollRect : UIBehaviour
    {
        private Vector2 m_NormalizedPosition;

        public RectTransform content { get; set; }

        // Held as set; the content is not moved and its bounds are not measured.
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { m_NormalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { m_NormalizedPosition.x = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition.y = value; }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }

            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();

        private int m_Value;
        public int value
        {
            get { return m_Value; }
            // The value is clamped as in Unity, but no change event is raised. Unity's Dropdown
            // invokes onValueChanged when the value changes.
            set { m_Value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }
    }
}
