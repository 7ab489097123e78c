// Stand-in for the Unity engine's UI controls Selectable, ColorBlock, Button, Toggle and Slider (UnityEngine.UI), written for this project's calls only.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, pressedColor, disabledColor;
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private ColorBlock _colors = new ColorBlock { normalColor = new Color(1f, 1f, 1f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

        /// <summary>
        /// Setting interactable only stores the flag in this stub; Unity also updates the control's
        /// visual transition.
        /// </summary>
        public bool interactable { get { return _interactable; } set { _interactable = value; } }

        public ColorBlock colors { get { return _colors; } set { _colors = value; } }
    }

    public class Button : Selectable
    {
        [SerializeField] private UnityEvent _onClick = new UnityEvent();

        public UnityEvent onClick { get { return _onClick; } set { _onClick = value; } }
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool _isOn;
        [SerializeField] private UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();

        public UnityEvent<bool> onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>A change invokes onValueChanged with the new state.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float _value;
        [SerializeField] private UnityEvent<float> _onValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>Clamped to 0..1; a change invokes onValueChanged with the new value.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                // The range is fixed at 0..1 in this stub; Unity's Slider clamps to its minValue
                // and maxValue, which default to 0 and 1.
                value = Math.Clamp(value, 0f, 1f);
                if (_value == value) return;
                _value = value;
                _onValueChanged.Invoke(value);
            }
        }
    }
}
