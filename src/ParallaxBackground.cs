/*
 * Lays out equally sized background parts in a row centred on the origin and recycles them for
 * endless scrolling. Prepare sets the sizes, positions and starting index, and must run before
 * Rearrange. Each Rearrange moves the trailing part one full row length in the scroll direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa
{
    public class ParallaxBackground : MonoBehaviour 
	{
		#region Fields
		
		[SerializeField]
		private List<Transform> _parts;
		
		private int _index;

		private Vector2 _partSize;
		private Vector2 _totalLength;

		private int _direction;
		
		#endregion
		
		#region Properties

		public List<Transform> Parts
		{
            get
            {
                return _parts;
            }
            set
            {
                _parts = value;
            }
        }

        public Vector2 PartSize
        {
            get
            {
                return _partSize;
            }
        }

        public Vector2 TotalLength
        {
            get
            {
                return _totalLength;
            }
        }

        #endregion

        #region Methods from Base Class
        
        private void Awake()
		{
		}
		
		private void Start()
		{
		}
		
		#endregion

		#region Public Methods
		
		public void Prepare(Vector2 cameraSize, Vector2 partSizeInPixels, float pixelPerUnit, int direction)
		{
			// Converts pixels to world units: a 1024 pixel part at 100 pixels per unit becomes
			// 10.24 units.
			_partSize = partSizeInPixels / pixelPerUnit;
			// The y component is zero, so Rearrange only moves parts horizontally.
			_totalLength = new Vector2 (_partSize.x * _parts.Count, 0f);

			_direction = direction;
			
			//Setup the elements
			_index = _direction == 1 ? 0 : _parts.Count - 1;
			// The first centre is half a part in from the left edge. With 3 parts of 10 units the
			// total is 30 and x starts at -10, giving centres at -10, 0 and 10.
			float x = _totalLength.x / 2 * -1 + (_partSize.x / 2);

			for(int i = 0; i < _parts.Count; i++)
			{
				Transform part = _parts [i];
				
				part.position = new Vector2(x, 0);
				
				x += _partSize.x;
			}
		}
		
		/// <summary>
		/// _index is the trailing part. With direction 1 and the layout above, part 0 at -10 jumps
		/// to 20 and index moves to 1. Direction -1 starts from the last part and moves parts left.
		/// </summary>
		public void Rearrange()
		{
			_parts[_index].position += (Vector3)_totalLength * _direction;
			
			_index += _direction;
            // Index wraps around the list in the scroll direction, so parts are recycled in a
            // cycle.
            if (_direction == 1)
            {
                if (_index > _parts.Count - 1)
                {
                    _index = 0;
                }
            }
            else
            {
                if (_index < 0)
                {
                    _index = _parts.Count - 1;
                }
            }
        }
        
        #endregion
	}
}
