// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the components hold their state as plain fields; nothing is drawn. The host reads Text and sets
// InputField and Toggle the way a user's input would; Toggle, Slider and InputField tell their
// listeners as Unity's do.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        /// <summary>Setting isOn tells the listeners, as the toggle's own click does.</summary>
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        public float minValue = 0f;
        public float maxValue = 1f;
        /// <summary>Told when setting value changes it.</summary>
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == clamped) return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0 }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        public Graphic placeholder;
        public ContentType contentType;
        public TouchScreenKeyboardType keyboardType;
        /// <summary>Called for every typed character; returning '\0' drops it.</summary>
        public OnValidateInput onValidateInput;
        /// <summary>Told when the user ends an edit (the host's typing), not when a script sets text.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        /// <summary>A listener's exception is logged, as Unity's event system does.</summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) Engine.Run(() => call(arg0), null); }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerExit = 1, PointerDown = 2, PointerUp = 3 }

    public class BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Named by a using directive in the scripts; they call none of its members.</summary>
    internal static class Unused { }
}
