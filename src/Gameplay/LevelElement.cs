using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Base of everything placed from a level brush. A fake element is drawn but its collider is
    /// off, so nothing ever touches it.
    /// </summary>
    public abstract class LevelElement : MonoBehaviour
    {
        #region Fields

        private Collider2D _collider;
        private bool _isFake;

        #endregion

        #region Properties

        public bool Active
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        public Vector2 Position
        {
            get
            {
                Vector3 position = transform.position;
                return new Vector2(position.x, position.y);
            }
            set
            {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
            }
        }

        /// <summary>
        /// Mirrors the object horizontally through the sign of its scale.
        /// </summary>
        public bool Flipped
        {
            get
            {
                return transform.localScale.x < 0;
            }
            set
            {
                Vector3 scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x) * (value ? -1 : 1);
                transform.localScale = scale;
            }
        }

        public bool IsFake
        {
            get
            {
                return _isFake;
            }
            set
            {
                _isFake = value;
                if (Collider != null)
                {
                    Collider.enabled = !value;
                }
            }
        }

        protected Collider2D Collider
        {
            get
            {
                if (_collider == null)
                {
                    _collider = GetComponent<Collider2D>();
                }
                return _collider;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The player behind a trigger contact, or null for anything else.
        /// </summary>
        protected Player GetPlayer(Collider2D other)
        {
            return _isFake ? null : other.GetComponent<Player>();
        }

        #endregion
    }
}
