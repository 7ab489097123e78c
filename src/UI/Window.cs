/*
 * Base window that keeps an opened flag. Open and Close change it only when the state actually
 * differs, so repeated calls do nothing. Subclasses call these and the empty lifecycle methods
 * through base.
 */
using UnityEngine;

namespace QuavaRa.UI
{
  public class Window : MonoBehaviour
  {
    /// <summary>
    /// Set in the inspector and exposed through Mode; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    private WindowMode _mode;

    private bool _isOpened = false;

    public WindowMode Mode
    {
      get { return _mode; }
      set { _mode = value; }
    }

    public virtual void Open()
    {
      if(_isOpened)
      {
        return;
      }

      _isOpened = true;
    }

    public virtual void Close()
    {
      if(_isOpened == false)
      {
        return;
      }

      _isOpened = false;
    }

    // Use this for initialization
    protected virtual void Start()
    {

    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {

    }
  }
}
