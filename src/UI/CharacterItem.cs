using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace QuavaRa.UI
{
    /// <summary>
    /// One character page on the character select screen: its lock with the price, the selected
    /// mark and the character's idle animation.
    /// </summary>
    public class CharacterItem : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private int _price;

        [SerializeField]
        private Text _priceLabel;

        [SerializeField]
        private GameObject _lock;

        [SerializeField]
        private GameObject _selectedMark;

        [SerializeField]
        private Animator _animator;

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
            }
        }

        public int Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                _priceLabel.text = _price.ToString();
            }
        }

        public bool IsLocked
        {
            get
            {
                // Read back from the lock object, like GridItem.
                return _lock.activeSelf;
            }
            set
            {
                _lock.SetActive(value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _selectedMark.activeSelf;
            }
            set
            {
                _selectedMark.SetActive(value);
            }
        }

        /// <summary>
        /// The idle animation plays only while the animator is enabled.
        /// </summary>
        public bool IsAnimating
        {
            get
            {
                return _animator.enabled;
            }
            set
            {
                _animator.enabled = value;
            }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            // AddListener uses this Button, so it needs Awake to have run first.
            _button = GetComponent<Button>();

            _priceLabel.text = _price.ToString();
        }

        public void AddListener(UnityAction action)
        {
            // Removes earlier code-added handlers so repeated opens do not stack clicks. Listeners
            // set in the Inspector are not removed.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(action);
        }

        #endregion
    }
}
