/*
 * Maps each BrushCategory to a prefab configured in the inspector. GetLevelObject instantiates
 * that prefab and returns its component of type T, using a dictionary built in Awake.
 */
using System;
using System.Collections.Generic;
using QuavaRa.LevelCreator;
using UnityEngine;

namespace QuavaRa
{
    public class ObjectGenerator : MonoBehaviour 
	{
		#region Types and Structures
		
		[Serializable]
		public class LevelObject
		{
            #region Fields
            
			[SerializeField]
			private BrushCategory _category;

			[SerializeField]
			private GameObject _prefab;
            
            #endregion

            #region Constructors
            
			public LevelObject()
			{
			}
            
            #endregion

            #region Properties
            
			public BrushCategory Category
			{
				get
				{
					return _category;
				}
				set
				{
					_category = value;
				}
			}

			public GameObject Prefab
			{
				get
				{
					return _prefab;
				}
				set
				{
					_prefab = value;
				}
			}
			
			#endregion
		}
		
		#endregion

		#region Fields
        
		[SerializeField]
		private List<LevelObject> _levelObjects;

		private Dictionary<BrushCategory, LevelObject> _categorizedLevelObjects;
		
		#endregion

		#region Methods from Base Class
        
        private void Awake()
		{
			_categorizedLevelObjects = new Dictionary<BrushCategory, LevelObject> ();
			for(int i = 0; i < _levelObjects.Count; i++)
			{
				// Add throws ArgumentException if two entries share a category, so each category
				// may appear only once in _levelObjects.
				_categorizedLevelObjects.Add(_levelObjects[i].Category, _levelObjects [i]);
			}
		}
        
		#endregion

		#region Public Methods
        
		/// <summary>
		/// An unknown category throws KeyNotFoundException. If the prefab lacks a T component, the
		/// new instance is still created but GetComponent returns null.
		/// </summary>
		public T GetLevelObject<T>(BrushCategory category) where T : MonoBehaviour
		{
			LevelObject levelObject = _categorizedLevelObjects [category];

			GameObject obj = Instantiate (levelObject.Prefab);

			return obj.GetComponent<T> ();
		}
        
		#endregion
	}
}
