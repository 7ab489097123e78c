/*
 * Loading-scene script that waits one frame after Start, then cross-fades the music, unloads
 * unused assets and loads the scene the game manager names. Scene activation stays off until
 * loading reaches 90 percent; the script then waits a set delay, stops sound effects and lets the
 * scene activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace QuavaRa.UI
{
    public class Loading : MonoBehaviour
    {
        #region HardCoded Constants

        private const float _progressToWaitFor = 0.9f;

        #endregion

        #region Inspector Variables

        [SerializeField]
        private float _loadingDelay;

        #endregion

        #region Unity Methods

        private void Start()
        {
            StartCoroutine(AsyncLevelLoading());
        }

        #endregion

        #region Coroutines

        private IEnumerator AsyncLevelLoading()
        {
            yield return null;

            AudioManager.Instance.CrossFadeMusic(GameManager.Instance.SceneToLoad);

            Resources.UnloadUnusedAssets();

            AsyncOperation loading = SceneManager.LoadSceneAsync((int)GameManager.Instance.SceneToLoad);

            // With activation off, load progress stops at 0.9 and isDone stays false, which is why
            // the loop checks progress against that value.
            loading.allowSceneActivation = false;

            while (!loading.isDone)
            {
                if (loading.progress >= _progressToWaitFor)
                {
                    yield return new WaitForSeconds(_loadingDelay);

                    AudioManager.Instance.StopSfx();

                    loading.allowSceneActivation = true;
                }

                yield return null;
            }
        }

        #endregion
    }
}
