using System;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// An id that differs per platform, e.g. a game-service achievement id.
    /// </summary>
    [Serializable]
    public class PlatformDependentData
    {
        #region Fields

        [SerializeField]
        private string _android;
        [SerializeField]
        private string _ios;

        #endregion

        #region Properties

        /// <summary>
        /// The iOS id in an iOS build, the Android id otherwise.
        /// </summary>
        public string Value
        {
            get
            {
#if UNITY_IOS
                return _ios;
#else
                return _android;
#endif
            }
        }

        #endregion
    }
}
