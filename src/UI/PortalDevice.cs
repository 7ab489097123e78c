/*
 * Device graphic that picks a random item icon when its animation starts and shows it at native
 * size. IsItemStone then reports whether that pick equals the configured stone index. The rotate,
 * open and close handlers only play device sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace QuavaRa.UI
{
  public class PortalDevice : MonoBehaviour
  {
    [SerializeField]
    private List<Sprite> _itemIcons;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private int _stoneIndex;

    private int _itemIndex = 0;

    private Animator _animator;
    public Animator Animator { get { return _animator; } }

    void Awake()
    {
      _animator = GetComponent<Animator>();
    }

    public bool IsItemStone
    {
      // Stays true for index 0 until the first pick, if the stone index is 0.
      get { return _itemIndex == _stoneIndex; }
    }

    public void OnAnimationStarted()
    {
      AudioManager.Instance.PlaySfx("PortalDeviceWorking0");

      // The integer Random.Range excludes its maximum, so with 4 icons the index is 0 to 3.
      _itemIndex = Random.Range(0, _itemIcons.Count);
      _icon.sprite = _itemIcons[_itemIndex];
      _icon.SetNativeSize();
    }

    void OnPortalDeviceRotate()
    {
      AudioManager.Instance.PlaySfx("PortalDeviceWorking0");
    }

    void OnPortalDeviceOpen()
    {
      AudioManager.Instance.PlaySfx("PortalDeviceWorking1");
    }

    void OnPortalDeviceClose()
    {
      AudioManager.Instance.PlaySfx("PortalDeviceWorking1");
    }
  }
}
