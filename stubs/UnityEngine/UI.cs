// Stand-in for Unity's engine: the UI components that src/ uses. Nothing is drawn; each holds the state
// that would be shown.
using System;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
    }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }
    }

    public class Slider : Selectable
    {
        float max = 1f;
        float current;

        public RectTransform fillRect { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue { get => max; set { max = value; Set(current); } }
        public float value { get => current; set => Set(value); }

        void Set(float input)
        {
            // The lower bound is fixed at 0 because this stub has no minValue or wholeNumbers,
            // whereas Unity's Slider clamps to minValue and can round.
            float clamped = Math.Clamp(input, 0f, Math.Max(0f, max));
            if (clamped != current)
            {
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
    }

    public class BaseEventData
    {
    }

    // The pointer handlers a scene wires on an object, e.g. hovering a HUD bar.
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
