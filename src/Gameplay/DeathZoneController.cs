using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A trigger box, given in level space, that kills the player (the pit under the level). It
    /// switches off after a kill until Restart.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class DeathZoneController : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private FollowCamera _camera;

        private BoxCollider2D _collider;

        #endregion

        #region Properties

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

        private void OnTriggerEnter2D(Collider2D other)
        {
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                Collider.enabled = false;
                player.Die();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Places the box; the camera's level length must already be set, since world = level -
        /// camera center.
        /// </summary>
        public void Prepare(Rect zone)
        {
            if (_camera == null)
            {
                _camera = FindObjectOfType<FollowCamera>();
            }

            Vector2 center = new Vector2(zone.x + zone.width / 2, zone.y + zone.height / 2) - _camera.Center;
            transform.position = new Vector3(center.x, center.y, transform.position.z);
            transform.localScale = Vector3.one;

            Collider.isTrigger = true;
            Collider.offset = Vector2.zero;
            Collider.size = new Vector2(zone.width, zone.height);
            Collider.enabled = true;
        }

        public void Restart()
        {
            Collider.enabled = true;
        }

        #endregion
    }
}
