/*
 * Button that shows a skip price in a text label; PriceText reads and writes that label's text
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
  public class SkipLevelButton : UIButton
  {
    [SerializeField]
    private Text _priceLabel;

    public string PriceText 
    {
      get { return _priceLabel.text; }
      set { _priceLabel.text = value; }
    }
  }
}
