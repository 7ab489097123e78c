/*
 * Holds the inspector-assigned list of grid tiles for one page and gives callers that same list,
 * not a copy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuavaRa.UI
{
    public class GridPage : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private List<GridItem> _items;

        #endregion

        #region Properties 

        public List<GridItem> Items
        {
            get
            {
                return _items;
            }
        }

        #endregion
    }
}
