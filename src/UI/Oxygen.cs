/*
 * Plays the bubbles-in-tank sound when its oxygen animation starts, unless the music source is
 * paused.
 */
using UnityEngine;

namespace QuavaRa.UI
{
    public class Oxygen : MonoBehaviour
    {
        private void OnOxygenAnimationStarted()
        {
            // sfx
            if (!AudioManager.Instance.MusicSourcePaused)
            {
                AudioManager.Instance.PlaySfx("BubblesInTank");
            }
        }
    }
}
