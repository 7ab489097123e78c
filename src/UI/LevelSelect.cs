/*
 * Level picker window that fills paged grids of tiles from the current world's save data each time
 * it opens, and loads the world scene when an unlocked tile is clicked. A tile's level number is
 * its page times twelve plus its position on the page, and the click handler reverses that to find
 * the tile again. On the first open the scroll view jumps to the last page that holds an unlocked
 * level.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using QuavaRa;

namespace QuavaRa.UI
{
    public class LevelSelect : Window
    {
        #region HardCoded Constants
        
        /// <summary>
        /// Stride between pages in level numbering; a page should hold at most this many tiles for
        /// the numbering to map back to the same tile.
        /// </summary>
        private const int _maxItemsOnPage = 12;

        #endregion

        #region Inspector Variables

        [SerializeField]
        private List<GridPage> _pages;

        [SerializeField]
        private HorizontalScrollSnap _horizontalScrollSnap;

        #endregion Inspector Variables

        #region Unity Methods

        protected override void Start()
        {
            base.Start();

            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the handler added in Start, so the snap component keeps no reference to a
            // destroyed window.
            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }

        #endregion

        #region Window Methods

        public override void Open()
        {
            base.Open();

            List<LevelSaveData> levels = GameManager.Instance.SaveData[GameManager.Instance.WorldScene].Levels;

            int lastWorldPage = 0;

            for (int pageIndex = 0; pageIndex < _pages.Count; pageIndex++)
            {
                GridPage page = _pages[pageIndex];

                for (int itemIndex = 0; itemIndex < page.Items.Count; itemIndex++)
                {
                    // Example: page 1, item 3 gives level 3 + 1 * 12 = 15. The levels list needs
                    // an entry for every level number reached here.
                    int levelNumber = itemIndex + pageIndex * _maxItemsOnPage;

                    GridItem item = page.Items[itemIndex];
                    LevelSaveData levelData = levels[levelNumber];

                    item.Index = levelNumber;
                    item.IsLocked = levelData.Locked;

                    if (!item.IsLocked)
                    {
                        // Pages are walked in order, so this ends as the highest page index with
                        // an unlocked level, or 0 if none is unlocked.
                        lastWorldPage = pageIndex;
                    }

                    item.DeathText = levelData.Deaths.ToString();
                    item.CoinsText = string.Format("{0}/{1}", levelData.CollectedCoins, levelData.TotalCoins);

                    // item is declared inside the loop, so each closure reads its own tile's
                    // index.
                    UnityEngine.Events.UnityAction action = () => { OnLevelSelectButtonClicked(item.Index); };

                    item.AddListener(action);
                }
            }

            // -1 is treated as "no page chosen yet", so only the first open jumps; later opens
            // keep the current page.
            if (_horizontalScrollSnap.DefaultPage == -1)
            {
                _horizontalScrollSnap.DefaultPage = lastWorldPage;
                _horizontalScrollSnap.ChangeScreen(_horizontalScrollSnap.DefaultPage, false);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion Window Methods

        #region Event Handlers

        /// <summary>
        /// Called when "Back" button is clicked
        /// </summary>
        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<WorldSelect>());
        }

        public void OnLevelSelectButtonClicked(int index)
        {
            // Reverses the numbering used in Open: index 15 gives page 15 / 12 = 1 and item 15 -
            // 12 = 3.
            int page = index / _maxItemsOnPage;
            int item = index - (page * _maxItemsOnPage);

            if (!_pages[page].Items[item].IsLocked)
            {
                AudioManager.Instance.PlaySfx("ButtonClicked");
                GameManager.Instance.LevelNumber = index;
                GameManager.Instance.LoadSceneAsync(GameManager.Instance.WorldScene);
            }
            else
            {
                AudioManager.Instance.PlaySfx("LockedClicked");
            }
        }

        private void OnScrollRectDidChangedPage(int pageIndex)
        {
            AudioManager.Instance.PlaySfx("PageChanged");
        }

        #endregion Event Handlers  
    }
}
