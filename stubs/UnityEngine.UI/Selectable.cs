// Stand-in for the Unity engine: UI controls (Selectable, Button, Toggle, Slider, Scrollbar, InputField) keeping their state and firing their events. Renders nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public Animator animator => GetComponent<Animator>();

        public bool IsInteractable() => interactable;

        /// <summary>Whether a tap reaches this control, as Unity's pointer handlers check.</summary>
        protected bool Tappable => IsActive() && IsInteractable();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap on the button (what the event system sends): fires onClick when active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Tappable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn = true;

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A tap on the toggle: flips isOn when active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Tappable)
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        private float _value;

        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (_value == v)
                    return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        /// <summary>Raised with the new text each time the text changes.</summary>
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string _text = "";

        public string text
        {
            get => _text;
            set
            {
                string text = value ?? "";
                if (_text == text)
                    return;
                _text = text;
                onValueChanged.Invoke(text);
            }
        }
    }
}
