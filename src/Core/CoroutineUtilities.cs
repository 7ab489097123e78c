using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public static class CoroutineUtilities
    {
        /// <summary>
        /// Waits on real time, so it keeps running while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator WaitForRealTime(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;

            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
