using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// One product tile in the shop. Shop fills it from the store and listens to its Button.
    /// </summary>
    public class ShopItem : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private Text _titleLabel;

        [SerializeField]
        private Text _priceLabel;

        #endregion

        #region Member Variables

        private int _index;

        #endregion

        #region Component References

        private Button _button;

        #endregion

        #region Properties

        /// <summary>
        /// The product's position in the store's product list.
        /// </summary>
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

        public string Title
        {
            get
            {
                return _titleLabel.text;
            }
            set
            {
                _titleLabel.text = value;
            }
        }

        public string Price
        {
            get
            {
                return _priceLabel.text;
            }
            set
            {
                _priceLabel.text = value;
            }
        }

        /// <summary>
        /// A disabled item can't be clicked, e.g. a bought non-consumable.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return !_button.interactable;
            }
            set
            {
                _button.interactable = !value;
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
            // Needs a Button on the same object; Shop reads it in its Start.
            _button = GetComponent<Button>();
        }

        #endregion
    }
}
