// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): value holders that keep
// what the scripts set, for the host to show; Button.onClick is wired by the host and invoked on its taps.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners whose target is an Object are kept like the editor's persistent calls:
    /// copied by Instantiate and pointed at the clone's counterpart.</summary>
    public class UnityEvent
    {
        public List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }
        }
    }

    public class UnityEvent<T0>
    {
        public List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                try
                {
                    a(arg);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The host sets currentSelectedGameObject on each tap.</summary>
    public class EventSystem
    {
        /// <summary>
        /// In this stub, current is always this one object and never null. In Unity it is the
        /// active EventSystem in the scene, or null when there is none.
        /// </summary>
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // The value is clamped as in Unity, but this stub has no wholeNumbers rounding.
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }
}
