/*
 * Moves this parallax camera along x alongside a FollowCamera, scaled by _speed, and tells the
 * ParallaxBackground to recycle one part each time the accumulated shift passes a part width.
 * Start picks a random starting x inside the background's span and rearranges parts to match. The
 * move subscription is added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;

namespace QuavaRa
{
    public class ParallaxCamera : MonoBehaviour
    {
        #region Fields
        
        [SerializeField]
		private float _referencePixelPerUnit;

		[SerializeField]
        private Vector2 _partSizeInPixels;

        [SerializeField]
        private FollowCamera _cameraToFollow;
        [SerializeField]
        private ParallaxBackground _background;
        [SerializeField]
        private float _speed;

        private float _passedDistance;
        private float _targetDistance;

        private Vector3 _directionMultiplier;

        #endregion

        #region Methods from Base Class
        
        private void Start()
        {
			_directionMultiplier = _cameraToFollow.Direction.x == 1 ? Vector3.right : Vector3.left;

            _cameraToFollow.OnPostMoveUpdate += OnPostMoveUpdate;

            _background.Prepare(_cameraToFollow.Size, _partSizeInPixels, _referencePixelPerUnit, (int)_directionMultiplier.x);
            _targetDistance = _background.PartSize.x;

            // These bounds keep the view inside the background. A total length of 30 with a camera
            // width of 10 gives a range from -10 to 10.
            float minX = (-_background.TotalLength.x + _cameraToFollow.Size.x) / 2;
            float maxX = (_background.TotalLength.x - _cameraToFollow.Size.x) / 2;
            float x = UnityEngine.Random.Range(minX, maxX);

            // Counts part widths from the trailing edge. With direction 1, x 3, maxX 10 and part
            // 10, the count is 1.3, giving one Rearrange, and the leftover 3 is carried into
            // _passedDistance. With direction -1 the same x gives 0.7.
            float count = Mathf.Abs((x + maxX * _directionMultiplier.x) / _targetDistance);
            int iterations = (int)count;
			
			for (int i = 0; i < iterations; i++)
			{
				_background.Rearrange();
			}
            
            _passedDistance += (count - iterations) * _targetDistance;

            transform.position = Vector3.right * x  + _cameraToFollow.ZDepth;
            transform.rotation = _cameraToFollow.transform.rotation;
        }

        private void OnDestroy()
        {
            _cameraToFollow.OnPostMoveUpdate -= OnPostMoveUpdate;
        }
        
        #endregion

        #region Private Methods
        
        /// <summary>
        /// The followed camera's shift is scaled by _speed, so 0.5 at speed 0.2 moves 0.1. At most
        /// one part is recycled per call, and any excess stays in _passedDistance for later calls.
        /// </summary>
        private void OnPostMoveUpdate(float shiftX)
        {
            float shift = shiftX * _speed;

            transform.position += _directionMultiplier * shift;
            _passedDistance += shift;

            if(_passedDistance > _targetDistance)
            {
                _background.Rearrange();
                _passedDistance -= _targetDistance;
            }
        }
        
        #endregion
    }
}
