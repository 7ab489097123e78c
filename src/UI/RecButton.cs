/*
 * Wraps a Toggle as a recording switch. Each value change swaps the icon between the on and off
 * sprites and forwards the value to OnValueChanged. The listener is added in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace QuavaRa.UI
{
  [RequireComponent(typeof(Toggle))]
  public class RecButton : MonoBehaviour
  {
    [SerializeField]
    private Sprite _on;

    [SerializeField]
    private Sprite _off;

    [SerializeField]
    private Image _icon;

    private Toggle _toggle;

    public Action<bool> OnValueChanged;

    public bool IsOn
    {
      get { return _toggle.isOn; }
      // Assigning a different value makes the Toggle raise onValueChanged, so the icon and
      // OnValueChanged update as well.
      set { _toggle.isOn = value; }
    }

    void Awake()
    {
      _toggle = GetComponent<Toggle>();
      _toggle.onValueChanged.AddListener(OnToggleValueChanged);
    }

    void OnDestroy()
    {
      _toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
    }

    private void OnToggleValueChanged(bool value)
    {
      _icon.sprite = value ? _on : _off;

      if(OnValueChanged != null)
      {
        OnValueChanged(value);
      }
    }
  }
}
