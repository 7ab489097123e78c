/*
 * Keeps an orthographic camera on the player's x each LateUpdate, at a fixed y and z depth, and
 * clamps it so the view stays inside a level centred on the world origin. Prepare turns the
 * level-space start into world space, so LevelLength must be set before it is called. _x holds the
 * unshaken x, and Apply adds the passing _shake offset, so shaking and following never disturb
 * each other. Moves that go through MoveTo report their signed distance along Direction to
 * OnPostMoveUpdate, and that includes the eased pan that Restart runs back to the start.
 */
using System;
using System.Collections;
using QuavaRa.LevelCreator;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// The level camera. It follows the player's x, kept inside the level, and tells listeners
    /// (the parallax camera) how far it moved along Direction after each move.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class FollowCamera : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Player _target;

        [SerializeField]
        private Vector2 _direction = Vector2.right;

        [SerializeField]
        private float _zDepth = -10f;

        [SerializeField]
        private float _restartDuration = 0.5f;

        [SerializeField]
        private float _shakeAmount = 0.15f;

        private Camera _camera;
        private Vector2 _levelLength;
        /// <summary>
        /// The start in world space; its y stays the camera's y from then on.
        /// </summary>
        private Vector2 _start;
        /// <summary>
        /// The camera's world x without shake; MoveTo measures each shift from it.
        /// </summary>
        private float _x;
        private Vector2 _shake;
        private bool _isFollowing;

        #endregion

        #region Events

        /// <summary>
        /// Raised after each move with the distance moved along Direction.
        /// </summary>
        public event Action<float> OnPostMoveUpdate;

        #endregion

        #region Properties

        public Vector2 LevelLength
        {
            get
            {
                return _levelLength;
            }
            set
            {
                _levelLength = value;
            }
        }

        /// <summary>
        /// Half the level length: level-space positions minus this are world positions.
        /// </summary>
        public Vector2 Center
        {
            get
            {
                // For example, LevelLength (40, 12) gives (20, 6), so the level-space point (0, 0)
                // becomes world (-20, -6).
                return _levelLength / 2;
            }
        }

        /// <summary>
        /// The camera's view in world units.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                if (_camera == null)
                {
                    _camera = GetComponent<Camera>();
                }
                // orthographicSize is half the view height; size 5 with aspect 1.6 gives a view of
                // 16 by 10.
                float height = _camera.orthographicSize * 2;
                return new Vector2(height * _camera.aspect, height);
            }
        }

        public Vector2 Direction
        {
            get
            {
                return _direction;
            }
        }

        public Vector3 ZDepth
        {
            get
            {
                return new Vector3(0, 0, _zDepth);
            }
        }

        public bool IsFollowing
        {
            get
            {
                return _isFollowing;
            }
            set
            {
                _isFollowing = value;
            }
        }

        #endregion

        #region Methods from Base Class

        /// <summary>
        /// LateUpdate runs after every Update, so the camera reads the player's position for this
        /// frame; while no Player exists, the search repeats every frame.
        /// </summary>
        private void LateUpdate()
        {
            if (!_isFollowing)
            {
                return;
            }
            if (_target == null)
            {
                _target = FindObjectOfType<Player>();
            }
            if (_target != null)
            {
                MoveTo(ClampX(_target.Position.x));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts the camera at its start (level space) and starts following; LevelLength must be
        /// set first.
        /// </summary>
        public void Prepare(PositionData start)
        {
            // Level space starts at the bottom-left, so subtracting Center gives world space; a
            // LevelLength that is still zero would leave the start unshifted.
            _start = start.ToVector2() - Center;
            _start.x = ClampX(_start.x);
            _x = _start.x;
            _shake = Vector2.zero;
            // The camera is placed through Apply rather than MoveTo, so this jump raises no
            // OnPostMoveUpdate.
            Apply();
            _isFollowing = true;
        }

        /// <summary>
        /// Pans back to the start, then follows again and calls done.
        /// </summary>
        public void Restart(Action done)
        {
            // Stopping all coroutines also ends any shake before it can reset itself, which is why
            // the offset is zeroed here; following is turned off so LateUpdate cannot fight the
            // pan.
            StopAllCoroutines();
            _shake = Vector2.zero;
            _isFollowing = false;
            StartCoroutine(PanToStart(done));
        }

        public void Shake(float duration)
        {
            StartCoroutine(Shaking(duration));
        }

        #endregion

        #region Private Methods

        private float ClampX(float x)
        {
            // With a level 40 wide and a view 16 wide, x is held in [-12, 12], so the view's edges
            // meet the level's edges at ±20.
            float min = -Center.x + Size.x / 2;
            float max = Center.x - Size.x / 2;
            // A level narrower than the view is shown centred.
            return min > max ? 0 : Mathf.Clamp(x, min, max);
        }

        private void MoveTo(float x)
        {
            // Only Direction's x counts: a move from 2 to 2.5 reports 0.5 with (1, 0) and -0.5
            // with (-1, 0).
            float shift = (x - _x) * _direction.x;
            _x = x;
            Apply();

            // A zero shift, such as while the camera is clamped at an edge, raises nothing.
            if (shift != 0 && OnPostMoveUpdate != null)
            {
                OnPostMoveUpdate(shift);
            }
        }

        private void Apply()
        {
            transform.position = new Vector3(_x + _shake.x, _start.y + _shake.y, _zDepth);
        }

        private IEnumerator PanToStart(Action done)
        {
            float from = _x;
            // Each frame eases linearly from the camera's current x to the start x through MoveTo,
            // so listeners get every shift; a duration of 0 or less skips straight to the final
            // move.
            for (float time = 0; time < _restartDuration; time += Time.deltaTime)
            {
                MoveTo(Mathf.Lerp(from, _start.x, time / _restartDuration));
                yield return null;
            }
            // The loop stops before the full duration is reached, so this lands exactly on the
            // start.
            MoveTo(_start.x);

            // Following is back on before done runs.
            _isFollowing = true;

            if (done != null)
            {
                done();
            }
        }

        private IEnumerator Shaking(float duration)
        {
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                // Each frame picks a fresh random offset in [-amount, amount] on each axis.
                _shake = new Vector2(UnityEngine.Random.Range(-_shakeAmount, _shakeAmount), UnityEngine.Random.Range(-_shakeAmount, _shakeAmount));
                Apply();
                yield return null;
            }
            // Clearing the offset returns the camera to its followed position.
            _shake = Vector2.zero;
            Apply();
        }

        #endregion
    }
}
