// Stand-in for Unity (not Unity's code): events, UI controls and TextMeshPro texts, as far as the
// game's scripts and the example call them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Component
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        /// <summary>
        /// A new value raises onValueChanged; setting the same value does not.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Component
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (current == clamped) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Component
    {
        private float current;

        /// <summary>
        /// Setting the value raises no event in this stub, unlike Unity's Scrollbar, which raises
        /// onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }
    }

    public class Image : Component
    {
        public enum Type { Simple, Filled }

        public Color color = Color.white;
        public Type type;
        private float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TMP_InputField : UnityEngine.Component
    {
        /// <summary>
        /// A plain field in this stub, so setting the text raises no event, unlike TextMeshPro's
        /// input field, which raises onValueChanged.
        /// </summary>
        public string text = "";
    }
}
