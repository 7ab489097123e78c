/*
 * Shows the player's coin total in a label and opens the shop window when tapped. The label
 * changes only when UpdateValue is called, so each screen that shows this frame calls it on open
 * and again after any coin change it makes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QuavaRa.UI
{
    public class CoinsFrame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField]
        private Text _coinsLabel;
        
        public void UpdateValue()
        {
            _coinsLabel.text = GameManager.Instance.PlayerCoins.ToString();
        }
        
        #region IPointerDownHandler
        
        /// <summary>
        /// Pointer down and up are left empty; only a full click on the frame opens the shop.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
        }
        
        #endregion
        
        #region IPointerUpHandler
        
        public void OnPointerUp(PointerEventData eventData)
        {
        }
        
        #endregion
        
        #region IPointerClickHandler
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // open shop window
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
        }
        
        #endregion
    }
}
