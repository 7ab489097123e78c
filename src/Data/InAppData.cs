using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace QuavaRa
{
    /// <summary>
    /// A store item: a consumable's Value is its coin amount, a non-consumable's Value is a
    /// NonConsumableType.
    /// </summary>
    [Serializable]
    public class InAppData
    {
        #region Types and Structures

        public enum NonConsumableType
        {
            AllCharactersUnlocked
        }

        #endregion

        #region Fields

        [SerializeField]
        private string _id;
        [SerializeField]
        private ProductType _type;
        [SerializeField]
        private int _value;

        #endregion

        #region Properties

        public string Id
        {
            get { return _id; }
        }

        public ProductType Type
        {
            get { return _type; }
        }

        public int Value
        {
            get { return _value; }
        }

        #endregion
    }
}
