using UnityEngine;
using System.Collections.Generic;
using QuavaRa;

namespace QuavaRa.UI
{
    /// <summary>
    /// World picker. Item i is world GameScenes.Forest + i, so _items must be in world order.
    /// </summary>
    public class WorldSelect : Window
    {
        #region Inspector Variables

        [SerializeField]
        private List<GridItem> _items;

        #endregion

        #region Window Methods

        public override void Open()
        {
            base.Open();

            for (int worldIndex = 0; worldIndex < _items.Count; worldIndex++)
            {
                GridItem item = _items[worldIndex];
                WorldSaveData worldData = GameManager.Instance.SaveData[WorldAt(worldIndex)];

                item.Index = worldIndex;
                item.IsLocked = worldData.Locked;
                item.DeathText = worldData.Deaths.ToString();
                item.CoinsText = string.Format("{0}/{1}", worldData.CollectedCoins, worldData.TotalCoins);

                // item is declared inside the loop, so each lambda reads its own tile's Index.
                UnityEngine.Events.UnityAction action = () => { OnWorldSelectButtonClicked(item.Index); };

                item.AddListener(action);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when "Back" button is clicked
        /// </summary>
        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
        }

        public void OnWorldSelectButtonClicked(int index)
        {
            // Locked tiles still receive clicks, so they get a different sound instead of opening.
            if (!_items[index].IsLocked)
            {
                AudioManager.Instance.PlaySfx("ButtonClicked");

                // LevelSelect reads the chosen world from WorldScene when it opens.
                GameManager.Instance.WorldScene = WorldAt(index);

                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<LevelSelect>());
            }
            else
            {
                AudioManager.Instance.PlaySfx("LockedClicked");
            }
        }

        #endregion

        #region Private Methods

        // The worlds are the consecutive GameScenes values from Forest on.
        private static GameScenes WorldAt(int index)
        {
            return (GameScenes)((int)GameScenes.Forest + index);
        }

        #endregion
    }
}
