/*
 * Plays a recurring shine on a golden button: a coroutine waits a random time between the
 * inherited minimum and maximum intervals, fires the animator's Shine trigger, then starts itself
 * again.
 */
using UnityEngine;
using System.Collections;

namespace QuavaRa.UI
{
  public class GoldenButton : RandomAnimation
  {
    private void OnEnable()
    {
      StartCoroutine(ShineAnimationRoutine());
    }

    private IEnumerator ShineAnimationRoutine()
    {
      yield return new WaitForSeconds(Random.Range(_minAnimationInterval, _maxAnimationInterval));

      _animator.SetTrigger("Shine");
      StartCoroutine(ShineAnimationRoutine());
    }

    /// <summary>
    /// Called when the shine animation starts; the shine sound plays only while the music source is
    /// not paused.
    /// </summary>
    void OnShineAnimationStarted()
    {
      if(AudioManager.Instance.MusicSourcePaused == false)
      {
        AudioManager.Instance.PlaySfx("GoldenButtonShine");
      }
    }
  }
}
