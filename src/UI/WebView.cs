using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// Popup showing a web page. The caller sets Url before opening it.
    /// </summary>
    public class WebView : Window
    {
        #region Inspector Variables

        [SerializeField]
        private Text _urlLabel;

        #endregion

        #region Member Variables

        private string _url;

        #endregion

        #region Properties

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        #endregion

        #region Window Methods

        public override void Open()
        {
            base.Open();

            // The page shown is the Url set last, read on every open.
            _urlLabel.text = _url;
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when "Back" button is clicked
        /// </summary>
        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            UIManager.Instance.CloseActiveWindow();
        }

        #endregion
    }
}
