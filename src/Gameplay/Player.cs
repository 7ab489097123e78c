using System;
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// The running character. It appears, runs until it dies or reaches the portal, and goes
    /// back to the point remembered by Prepare on Restart. Animator triggers: "Appear", "Idle",
    /// "Teleport", "Die" (the default state is the run).
    /// </summary>
    [RequireComponent(typeof(Controller2D))]
    public class Player : LevelElement
    {
        #region Fields

        [SerializeField]
        private float _appearDuration = 0.5f;

        [SerializeField]
        private float _dyingDuration = 1f;

        private Controller2D _controller;
        private Animator _animator;
        private bool _isRunning;
        private bool _isDying;
        private bool _isDisabled;
        private Vector2 _restartPosition;
        private bool _restartFlipped;

        #endregion

        #region Events

        public event Action<float> OnPlayerStartDying;
        public event Action OnPlayerDied;

        #endregion

        #region Properties

        public Controller2D Controller
        {
            get
            {
                if (_controller == null)
                {
                    _controller = GetComponent<Controller2D>();
                }
                return _controller;
            }
        }

        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = gameObject.GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }

        /// <summary>
        /// The controller moves the player only while this is true.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
            set
            {
                _isRunning = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Remembers the current position and facing as the restart point.
        /// </summary>
        public void Prepare()
        {
            _restartPosition = Position;
            _restartFlipped = Flipped;
            Controller.ResetMotion();
        }

        /// <summary>
        /// Plays the appear state, then starts running and the character sound.
        /// </summary>
        public void AnimateAppearState()
        {
            StartCoroutine(Appear());
        }

        public void AnimateIdleState()
        {
            StopAllCoroutines();
            _isRunning = false;
            AudioManager.Instance.StopCharacterSound();
            Animator.SetTrigger("Idle");
        }

        public void AnimateTeleportState()
        {
            Animator.SetTrigger("Teleport");
        }

        /// <summary>
        /// Stops the player for good (until Restart): no running, no contacts.
        /// </summary>
        public void Disable()
        {
            StopAllCoroutines();
            _isRunning = false;
            _isDisabled = true;
            Collider.enabled = false;
            AudioManager.Instance.StopCharacterSound();
        }

        public void Restart()
        {
            StopAllCoroutines();
            _isRunning = false;
            _isDying = false;
            _isDisabled = false;
            Position = _restartPosition;
            Flipped = _restartFlipped;
            Controller.ResetMotion();
            Collider.enabled = true;
        }

        /// <summary>
        /// Called by obstacles and the death zone: stops, raises OnPlayerStartDying with the
        /// dying time, then OnPlayerDied when it has passed.
        /// </summary>
        public void Die()
        {
            if (_isDying || _isDisabled)
            {
                return;
            }

            StopAllCoroutines();
            _isDying = true;
            _isRunning = false;
            AudioManager.Instance.StopCharacterSound();
            AudioManager.Instance.PlaySfx("PlayerDied");
            Animator.SetTrigger("Die");

            if (OnPlayerStartDying != null)
            {
                OnPlayerStartDying(_dyingDuration);
            }

            StartCoroutine(Dying());
        }

        #endregion

        #region Private Methods

        private IEnumerator Appear()
        {
            Animator.SetTrigger("Appear");

            yield return new WaitForSeconds(_appearDuration);

            _isRunning = true;
            AudioManager.Instance.PlayCharacterSound();
        }

        private IEnumerator Dying()
        {
            yield return new WaitForSeconds(_dyingDuration);

            if (OnPlayerDied != null)
            {
                OnPlayerDied();
            }
        }

        #endregion
    }
}
