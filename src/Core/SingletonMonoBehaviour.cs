using System;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// One live instance per type. Instance returns the live one, else one found in the scene,
    /// else a copy of the [Prefab] resource, else a new object carrying the component.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        #region Fields

        private static T _instance;

        #endregion

        #region Properties

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a per-scene singleton is looked
                // up again after its scene is gone.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                if (_instance == null)
                {
                    PrefabAttribute prefabAttribute = GetPrefabAttribute();
                    GameObject prefab = prefabAttribute != null ? Resources.Load<GameObject>(prefabAttribute.Name) : null;

                    if (prefab != null)
                    {
                        GameObject obj = Instantiate(prefab);
                        obj.name = prefab.name;

                        _instance = obj.GetComponent<T>();
                    }
                    else
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Methods from Base Class

        /// <summary>
        /// A second instance destroys its object; a [Prefab] singleton survives scene loads.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);

                return;
            }

            _instance = (T)this;

            if (GetPrefabAttribute() != null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        #endregion

        #region Private Methods

        private static PrefabAttribute GetPrefabAttribute()
        {
            return (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute), true);
        }

        #endregion
    }
}
