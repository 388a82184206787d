// Stand-in for Unity's event and UI types, which cannot run here: only the members that src/
// calls. A Slider is a plain object that the host makes and moves as a user would.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Slider
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>
        /// Setting a new value raises onValueChanged with it; setting the same value does nothing.
        /// </summary>
        public float value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Sets the value and raises no event.
        /// </summary>
        public void SetValueWithoutNotify(float input) => _value = input;
    }
}
