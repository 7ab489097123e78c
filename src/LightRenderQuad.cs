/*
 * Scales a quad to a given world size and exposes, as LightTexture, the material texture slot
 * named by _mainTexId. Prepare must run before LightTexture is used, because _material is only
 * assigned there.
 */
using UnityEngine;

namespace QuavaRa
{
    public class LightRenderQuad : MonoBehaviour
    {
        #region Fields
        
        [SerializeField]
        private string _mainTexId;

        private Material _material;
        
        #endregion

        #region Properties
        
        public Texture LightTexture
        {
            get
            {
                return _material.GetTexture(_mainTexId);
            }
            set
            {
                _material.SetTexture(_mainTexId, value);
            }
        }

        #endregion

        #region Public Methods
        
        public void Prepare(Vector2 scale)
        {
            transform.localScale = scale;

            // Renderer.material returns this renderer's own material instance, so setting the
            // texture leaves shared materials unchanged.
            _material = GetComponent<Renderer>().material;
        }
        
        #endregion
    }
}
