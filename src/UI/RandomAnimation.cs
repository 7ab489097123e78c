using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Holds the animator and the bounds, in seconds, of the random wait between animations;
    /// a subclass (GoldenButton) runs the loop.
    /// </summary>
    public class RandomAnimation : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        protected float _minAnimationInterval;
        [SerializeField]
        protected float _maxAnimationInterval;
        [SerializeField]
        protected Animator _animator;

        #endregion
    }
}
