using System;
using UnityEngine;

namespace QuavaRa
{
    public class LightRenderCamera : MonoBehaviour
    {
        #region Types and Enums
        
        public enum RenderTextureDepth
        {
            None = 0,
            _16Bit = 16,
            _24Bit = 24,
        }

        public enum PRRenderTextureFormat
        {
            ARGB32 = 0,
            ARGBHalf = 2,
            RGB565 = 4,
            ARGB4444 = 5,
            ARGB1555 = 6,
            Default = 7,
            ARGB2101010 = 8,
            DefaultHDR = 9,
            ARGBFloat = 11,
        }

        #endregion

        #region Fields
        
        [SerializeField]
        private RenderTextureDepth _rtTextureDepth;

        /// <summary>
        /// Read only when the texture is created in Awake; later changes in the inspector have no
        /// effect.
        /// </summary>
        [Tooltip("This must be set before the component is enabled to take effect")]
        [SerializeField]
        private FilterMode _rtFilterMode;

        [SerializeField]
        [Range(0, 16)]
        private int _anisoLevel;

        [Header("Render Texture Setup")]
        [SerializeField]
        private RenderTextureFormat _rtFormat = RenderTextureFormat.Default;

        [Header("Render Quad")]
        [SerializeField]
        private LightRenderQuad _renderQuad;

        private Camera _lightCamera = null;
        private RenderTexture _renderTexture;
        
        #endregion

        #region Methods from Base Class
        
        private void Awake()
        {
            _lightCamera = GetComponent<Camera>();

            // The orthographic size is half the view height, so the quad is scaled to cover
            // exactly what the camera sees.
            float height = _lightCamera.orthographicSize * 2;
            _renderQuad.Prepare(new Vector2(height * _lightCamera.aspect, height));

            // With the Fishman selected no render texture is made, so the camera renders to screen
            // and the quad keeps its own material texture.
            if (GameManager.Instance.PlayerData.SelectedCharacter != Character.Fishman)
            {
                CreateRenderTexture();
            }
        }

        private void Start()
        {
            // Runs after Awake sized the quad; resets the camera onto its parent so the light view
            // lines up.
            transform.localPosition = Vector3.zero;
        }


        /// <summary>
        /// The camera is detached first so it never renders into a texture that has been released.
        /// </summary>
        private void OnDestroy()
        {
            // Make sure to remove the Render Texture from the camera when it is destroyed
            if (_lightCamera != null)
            {
                _lightCamera.targetTexture = null;
            }

            // Release the Render Texture and destroy it
            if (_renderTexture != null)
            {
                _renderTexture.Release();
                DestroyImmediate(_renderTexture);
            }

            if(_renderQuad != null && _renderQuad.LightTexture != null)
            {
                _renderQuad.LightTexture = null;
            }
        }

        #endregion

        #region Private Methods
        
        private void CreateRenderTexture()
        {
            if (_lightCamera == null)
            {
                return;
            }

            // Check if the current Render Texture has to be replaced or doesn't exist
            if (_renderTexture != null)
            {
                _lightCamera.targetTexture = null;
                _renderTexture.Release();
                DestroyImmediate(_renderTexture);
            }

            if (_renderTexture == null)
            {
                RenderTextureFormat texFormat = _rtFormat;

                if (!SystemInfo.SupportsRenderTextureFormat(texFormat))
                {
                    Debug.LogWarning("Invalid texture format for this system. Defaulting to RenderTextureFormat.Default");
                    texFormat = RenderTextureFormat.Default;
                }

                int width = _lightCamera.pixelWidth;
                int height = _lightCamera.pixelHeight;

                // The created Render Texture will uses the setup from this script and the resolution of the camera
                _renderTexture = new RenderTexture(width, height, (int)_rtTextureDepth, texFormat);
                _renderTexture.name = "Light RT";

                // The filter mode and filter levels influences how most of the quality of the Render Texture will be
                _renderTexture.Create();
                _renderTexture.filterMode = _rtFilterMode;
                _renderTexture.anisoLevel = _anisoLevel;

                // At the end, the newly created Render Texture will be assigned to the camera
                _lightCamera.targetTexture = _renderTexture;
                // The quad shows the same texture the camera draws into.
                _renderQuad.LightTexture = _renderTexture;
            }
        }
        
        #endregion
    }
}
