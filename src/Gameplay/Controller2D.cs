using QuavaRa.LevelCreator;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Moves the running player with raycasts against the platforms' boxes: it runs at MoveSpeed
    /// in its facing direction, falls with Gravity, stops at walls and lands on floors or (with
    /// gravity flipped) ceilings. The input controller picked by Type acts on it each frame.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class Controller2D : MonoBehaviour
    {
        #region Types and Structures

        public struct CollisionInfo
        {
            public bool above, below;

            public void Reset()
            {
                above = below = false;
            }
        }

        #endregion

        #region Fields

        private const float SkinWidth = 0.015f;
        private const int RayCount = 3;
        private const float BlinkDistance = 50f;

        [SerializeField]
        private float _moveSpeed;

        [SerializeField]
        private float _jumpHeight;

        [SerializeField]
        private float _timeToJumpApex;

        [SerializeField]
        private ControlType _type;

        private IInputController _inputController;
        private BoxCollider2D _collider;
        private Player _player;
        private CollisionInfo _collisions;
        private Vector2 _velocity;
        private float _gravitySign = 1f;

        #endregion

        #region Properties

        public float MoveSpeed
        {
            get
            {
                return _moveSpeed;
            }
            set
            {
                _moveSpeed = value;
            }
        }

        public float JumpHeight
        {
            get
            {
                return _jumpHeight;
            }
            set
            {
                _jumpHeight = value;
            }
        }

        public float TimeToJumpApex
        {
            get
            {
                return _timeToJumpApex;
            }
            set
            {
                _timeToJumpApex = value;
            }
        }

        public ControlType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                _inputController = CreateInputController(value);
            }
        }

        /// <summary>
        /// -2·JumpHeight/TimeToJumpApex², pointing up instead once ChangeGravity has flipped it.
        /// </summary>
        public float Gravity
        {
            get
            {
                if (_timeToJumpApex <= 0)
                {
                    return 0;
                }
                return _gravitySign * -2 * _jumpHeight / (_timeToJumpApex * _timeToJumpApex);
            }
        }

        public CollisionInfo Collisions
        {
            get
            {
                return _collisions;
            }
        }

        private BoxCollider2D Collider
        {
            get
            {
                if (_collider == null)
                {
                    _collider = GetComponent<BoxCollider2D>();
                }
                return _collider;
            }
        }

        #endregion

        #region Methods from Base Class

        private void Update()
        {
            if (_player == null)
            {
                _player = GetComponent<Player>();
            }
            if (_player == null || !_player.IsRunning)
            {
                return;
            }

            if (_inputController == null)
            {
                _inputController = CreateInputController(_type);
            }
            _inputController.Update(this);

            _velocity.x = _moveSpeed * (transform.localScale.x < 0 ? -1 : 1);
            _velocity.y += Gravity * Time.deltaTime;

            Move(_velocity * Time.deltaTime);

            // Standing on a surface (or bumping into one) ends the vertical speed toward it.
            if ((_collisions.below && _velocity.y < 0) || (_collisions.above && _velocity.y > 0))
            {
                _velocity.y = 0;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Leaves the floor (the surface gravity pulls toward) fast enough to rise JumpHeight.
        /// </summary>
        public void Jump()
        {
            _velocity.y = -Gravity * _timeToJumpApex;
        }

        public void ChangeGravity()
        {
            _gravitySign = -_gravitySign;
        }

        /// <summary>
        /// Moves at once onto the surface on the other side (the ceiling when standing on the
        /// floor) and flips gravity toward it. Nothing happens when no surface is in reach.
        /// </summary>
        public void Blink()
        {
            float direction = Gravity < 0 ? 1 : -1;
            Bounds bounds = Collider.bounds;
            float nearest = -1;

            Collider.enabled = false;
            for (int i = 0; i < RayCount; i++)
            {
                Vector2 origin = new Vector2(RayLine(bounds.min.x, bounds.size.x, i), direction > 0 ? bounds.max.y - SkinWidth : bounds.min.y + SkinWidth);
                RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * direction, BlinkDistance);
                if (hit && (nearest < 0 || hit.distance < nearest))
                {
                    nearest = hit.distance;
                }
            }
            Collider.enabled = true;

            if (nearest < 0)
            {
                return;
            }

            transform.position += new Vector3(0, (nearest - SkinWidth) * direction, 0);
            _velocity.y = 0;
            _collisions.Reset();
            ChangeGravity();
        }

        /// <summary>
        /// Back to rest: no speed, gravity pointing down.
        /// </summary>
        public void ResetMotion()
        {
            _velocity = Vector2.zero;
            _gravitySign = 1f;
            _collisions.Reset();
        }

        #endregion

        #region Private Methods

        private static IInputController CreateInputController(ControlType type)
        {
            switch (type)
            {
                case ControlType.Gravity:
                    return new GravityController();
                case ControlType.Blink:
                    return new BlinkController();
                default:
                    return new JumpController();
            }
        }

        /// <summary>
        /// Moves by the given amount, shortened where the rays meet a platform. The player's own
        /// box is switched off meanwhile so the rays, which start inside it, skip it.
        /// </summary>
        private void Move(Vector2 amount)
        {
            Bounds bounds = Collider.bounds;
            _collisions.Reset();

            Collider.enabled = false;
            if (amount.x != 0)
            {
                float direction = Mathf.Sign(amount.x);
                float length = Mathf.Abs(amount.x) + SkinWidth;
                for (int i = 0; i < RayCount; i++)
                {
                    Vector2 origin = new Vector2(direction > 0 ? bounds.max.x - SkinWidth : bounds.min.x + SkinWidth, RayLine(bounds.min.y, bounds.size.y, i));
                    RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * direction, length);
                    if (hit)
                    {
                        amount.x = (hit.distance - SkinWidth) * direction;
                        length = hit.distance;
                    }
                }
            }
            if (amount.y != 0)
            {
                float direction = Mathf.Sign(amount.y);
                float length = Mathf.Abs(amount.y) + SkinWidth;
                for (int i = 0; i < RayCount; i++)
                {
                    Vector2 origin = new Vector2(RayLine(bounds.min.x, bounds.size.x, i) + amount.x, direction > 0 ? bounds.max.y - SkinWidth : bounds.min.y + SkinWidth);
                    RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * direction, length);
                    if (hit)
                    {
                        amount.y = (hit.distance - SkinWidth) * direction;
                        length = hit.distance;
                        _collisions.below = direction < 0;
                        _collisions.above = direction > 0;
                    }
                }
            }
            Collider.enabled = true;

            transform.position += new Vector3(amount.x, amount.y, 0);
        }

        /// <summary>
        /// The i-th of RayCount points spread evenly along one side, kept SkinWidth inside it.
        /// </summary>
        private static float RayLine(float min, float size, int i)
        {
            return min + SkinWidth + i * (size - 2 * SkinWidth) / (RayCount - 1);
        }

        #endregion
    }
}
