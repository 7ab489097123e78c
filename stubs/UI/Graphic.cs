// Stand-in for the Unity engine's UI graphics Graphic, Text and Image (UnityEngine.UI), written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// A visible UI element. It is hit at a screen point when its RectTransform rectangle (world
    /// position as centre, sizeDelta as size) holds the point; without a size it is never hit.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        private static readonly List<Graphic> _enabled = new List<Graphic>();

        [SerializeField] private Color _color = new Color(1f, 1f, 1f, 1f);

        public Color color { get { return _color; } set { _color = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        private void OnEnable() { _enabled.Remove(this); _enabled.Add(this); }

        private void OnDisable() { _enabled.Remove(this); }

        internal static List<Graphic> AllLive()
        {
            _enabled.RemoveAll(g => g == null);
            return _enabled.FindAll(g => g.isActiveAndEnabled);
        }

        internal bool Contains(Vector2 point)
        {
            RectTransform rect = rectTransform;
            if (rect == null || rect.sizeDelta.x <= 0f || rect.sizeDelta.y <= 0f) return false;
            Vector3 centre = rect.position;
            return Math.Abs(point.x - centre.x) <= rect.sizeDelta.x / 2f && Math.Abs(point.y - centre.y) <= rect.sizeDelta.y / 2f;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }

        /// <summary>Sizes the rectangle to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (_sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
        }
    }
}
