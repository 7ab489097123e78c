/*
 * Plays the "Sandwatch" sound effect each time its private handler is called.
 */
using UnityEngine;

namespace QuavaRa.UI
{
    public class Sandwatch : MonoBehaviour
    {
        #region Animation Methods

        private void OnSandwatchAnimationStarted()
        {
            AudioManager.Instance.PlaySfx("Sandwatch");
        }

        #endregion
    }
}
