/*
 * A stat row with a title and a value label. Active shows or hides both labels together, and the
 * cached flag is what the getter returns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class TextRow : MonoBehaviour
    {
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Text _valueLabel;
        
        private bool _active;
        
        public string Title { get { return _titleLabel.text; } set { _titleLabel.text = value; } }
        public string Value { get { return _valueLabel.text; } set { _valueLabel.text = value; } }
        
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                // The flag is stored first, then both label objects follow it, so the two never
                // differ in visibility.
                _active = value;
                _titleLabel.gameObject.SetActive(value);
                _valueLabel.gameObject.SetActive(value);
            }
        }
        
        // called when row is localized
        public void OnLocalizeCallback()
        {
            // wait until text is localized
            if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation))
            {
                // An empty translation is left alone. Otherwise " :" is appended, so "Deaths"
                // becomes "Deaths :".
                return;
            }
            
            // update variables
            I2.Loc.Localize.MainTranslation = string.Format("{0} :", I2.Loc.Localize.MainTranslation);
        }
    }
}
