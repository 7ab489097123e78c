/*
 * Shows the sprite of the first SpriteRenderer found on this object or its children, so swapping
 * Sprite changes only the picture and leaves the collider from LevelElement untouched.
 */
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A solid 1x1 tile; the player's raycasts stop on it.
    /// </summary>
    public class Platform : LevelElement
    {
        #region Fields

        private SpriteRenderer _renderer;

        #endregion

        #region Properties

        public Sprite Sprite
        {
            get
            {
                return Renderer.sprite;
            }
            set
            {
                Renderer.sprite = value;
            }
        }

        private SpriteRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                {
                    // Searched on first use and then cached; GetComponentInChildren checks this
                    // object before its children and, by default, skips inactive children.
                    _renderer = gameObject.GetComponentInChildren<SpriteRenderer>();
                }
                return _renderer;
            }
        }

        #endregion
    }
}
