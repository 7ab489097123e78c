/*
 * Converts a drag threshold given in centimetres into pixels for this screen's density and applies
 * it to the event system. If no event system is assigned, it uses one on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuavaRa.UI
{
    public class PhysicalDragThreshold : MonoBehaviour
    {
        #region HardCoded Constants

        private const float _inchToCm = 2.54f;

        #endregion

        #region Inspector Variables

        [SerializeField]
        private EventSystem _eventSystem;

        [SerializeField]
        private float _dragThresholdCM = 0.5f;

        #endregion

        #region Methods

        private void Start()
        {
            if (_eventSystem == null)
            {
                _eventSystem = GetComponent<EventSystem>();
            }

            SetDragThreshold();
        }

        private void SetDragThreshold()
        {
            if (_eventSystem != null)
            {
                // Centimetres to inches, then to pixels: 0.5 cm at 326 dpi gives 0.5 * 326 / 2.54
                // = 64.2, cut down to 64; a dpi of 0 gives a threshold of 0.
                _eventSystem.pixelDragThreshold = (int)(_dragThresholdCM * Screen.dpi / _inchToCm);
            }
        }

        #endregion
    }
}
