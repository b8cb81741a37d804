// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEvent: Graphic, Image, Button, Slider,
// Toggle and Dropdown hold their values and call their listeners; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);

        public void Invoke()
        {
            foreach (var call in _calls.ToList())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic { }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    /// <summary>
    /// A value from 0 to 1; a new value raises onValueChanged, SetValueWithoutNotify does not.
    /// </summary>
    public class Slider : Behaviour
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0f, 1f);
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetValueWithoutNotify(float input) => _value = Mathf.Clamp(input, 0f, 1f);
    }

    public class Toggle : Behaviour
    {
        private bool _isOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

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
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        private int _value;

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        /// <summary>
        /// Kept within the options; a new value raises onValueChanged.
        /// </summary>
        public int value
        {
            get => _value;
            set
            {
                value = System.Math.Max(0, System.Math.Min(value, options.Count - 1));
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> options) => this.options.AddRange(options.Select(text => new OptionData { text = text }));

        /// <summary>
        /// The caption is read from options[value] whenever it is shown, so there is nothing to redraw.
        /// </summary>
        public void RefreshShownValue() { }
    }
}
