/*
 * Drives one level tile in a grid: it shows a 1-based level number, a death text and a coin text,
 * and it swaps between a lock overlay and the normal contents. The lock object's active state is
 * the lock flag itself. The lock setter and the click wiring both use the Button fetched in Awake,
 * so they must run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace QuavaRa.UI
{
    public class GridItem : MonoBehaviour
    {
        #region Inspector Variables 

        [SerializeField]
        private GameObject _elements;

        [SerializeField]
        private Text _indexLabel;

        [SerializeField]
        private Text _deathLabel;

        [SerializeField]
        private Text _coinsLabel;

        [SerializeField]
        private GameObject _lock;

        [SerializeField]
        private Color _pressedColorNormal;

        [SerializeField]
        private Color _pressedColorLocked;

        #endregion

        #region Member Variables

        private int _index;

        #endregion

        #region Component References

        private Button _button;

        #endregion

        #region Properties

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                // The label is 1-based, so index 0 shows "1" and index 14 shows "15".
                _indexLabel.text = string.Format("{0}", _index + 1);
            }
        }

        public bool IsLocked
        {
            get
            {
                return _lock.activeSelf;
            }
            set
            {
                // The lock and the contents are always set opposite to each other, so reading the
                // flag back from the lock object matches what was set.
                _lock.SetActive(value);
                _elements.SetActive(!value);

                // ColorBlock is a struct, so the copy is edited and then assigned back; editing it
                // in place would not change the button.
                ColorBlock colors = _button.colors;

                colors.pressedColor = value ? _pressedColorLocked : _pressedColorNormal;

                _button.colors = colors;
            }
        }

        public string DeathText
        {
            get
            {
                return _deathLabel.text;
            }
            set
            {
                _deathLabel.text = value;
            }
        }

        public string CoinsText
        {
            get
            {
                return _coinsLabel.text;
            }
            set
            {
                _coinsLabel.text = value;
            }
        }

        public Button Button
        {
            get
            {
                return _button;
            }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void AddListener(UnityAction action)
        {
            // Earlier listeners are removed first, so setting up the tile again leaves exactly one
            // click action.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(action);
        }

        #endregion
    }
}
