// Stand-in for the Unity engine's rendering types (UnityEngine: Camera, Renderer, SpriteRenderer, MeshRenderer, Material, Texture, Sprite, RenderTexture, RenderTextureFormat, FilterMode), written for this project's calls only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { }

    public enum RenderTextureFormat { Default = 7 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
    }

    /// <summary>A texture a camera draws into; it keeps its setup.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool created { get; private set; }

        public bool Create() { return created = true; }

        public void Release() { created = false; }
    }

    /// <summary>Its size in pixels is its rect's width and height.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }

    /// <summary>Textures by shader property name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        internal Renderer _owner; // the renderer whose own copy this is

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Texture> pair in source._textures) _textures[pair.Key] = pair.Value;
        }

        public Texture GetTexture(string name)
        {
            Texture texture;
            return _textures.TryGetValue(name, out texture) ? texture : null;
        }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material _sharedMaterial;

        /// <summary>This renderer's own material: first use copies the shared one (or makes a blank one), so changes touch no other renderer.</summary>
        public Material material
        {
            get
            {
                if (_sharedMaterial == null || !ReferenceEquals(_sharedMaterial._owner, this))
                {
                    _sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material();
                    _sharedMaterial.name += " (Instance)";
                    _sharedMaterial._owner = this;
                }
                return _sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>An orthographic camera; its pixel size is its target texture's, else the screen's.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5f;
        private float _aspect;

        public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }

        /// <summary>Pixel width over height unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
            set { _aspect = value; }
        }

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }

        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
    }
}
