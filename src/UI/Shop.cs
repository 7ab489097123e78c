/*
 * Drives the in-app shop window: it pairs the scene's shop item widgets with store products, shows
 * each product's state and price, and starts purchases and rewarded videos. Start builds an
 * id-to-item map once and wires each item's button to its position in the store's product list.
 * Open subscribes to the plugin manager's video, purchase, restore and pause events, and Close
 * unsubscribes, so the handlers below run only while the window is open. Completed or restored
 * non-consumable purchases are recorded with the game manager, and their rewards are applied
 * through one shared routine.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace QuavaRa.UI
{
    public class Shop : Window
    {
        [SerializeField]
        private CoinsFrame       _coinsFrame;
        [SerializeField]
        private UIButton         _freeCoinsButton;
        [SerializeField]
        private List<ShopItem>   _items;

                                /// <summary>
                                /// Keyed by product id; filled in Start and read by
                                /// ProcessNonConsumablePurchase, so purchase handlers must not run
                                /// before Start.
                                /// </summary>
                                private Dictionary<string, ShopItem>    _categorizedItems;

        public  Action                                                  OnUpdateCoinsValue;

        protected override void Start()
        {
            base.Start();

            _categorizedItems       = new Dictionary<string, ShopItem>();

            // Items are paired by position: the i-th serialized ShopItem gets the id of the i-th
            // InAppItems entry, so both lists must share an order and InAppItems needs at least
            // _items.Count entries. Dictionary.Add throws if two entries share an id.
            for (int i = 0; i < _items.Count; ++i)
                _categorizedItems.Add(PluginsManager.Instance.InAppItems[i].Id, _items[i]);

            if (PluginsManager.Instance.StoreController != null &&
                PluginsManager.Instance.StoreController.products != null)
            {
                // Only products whose id has a shop item are shown; other store products are
                // skipped, and items with no matching product keep their default look and get no
                // click listener.
                for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
                {
                    Product product = PluginsManager.Instance.StoreController.products.all[i];

                    if (_categorizedItems.ContainsKey(product.definition.id))
                    {
                        ShopItem item = _categorizedItems[product.definition.id];
                        // Index is the product's position in products.all, which
                        // OnStoreItemClicked uses to find the product again.
                        item.Index = i;

                        // An owned item counts as purchased even if the store reports it as
                        // unavailable.
                        if (GameManager.Instance.IsItemPurchased(product.definition.id))
                        {
                            item.Price = ScriptLocalization.Purchased;
                            item.Disabled = true;
                        } 
                        else if (product.availableToPurchase)
                        {
                            int         value   = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Value;
                            ProductType type    = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Type;

                            // Consumables show their coin amount, so a remote Value of 500 gives
                            // the title "500"; other types show the store's localized title in
                            // upper case.
                            item.Title          = type == ProductType.Consumable ? value.ToString() : product.metadata.localizedTitle.ToUpper();
                            item.Price          = product.metadata.localizedPriceString;
                        }
                        else
                        {
                            item.Title          = "?";
                            item.Price          = "?";
                            item.Disabled       = true;
                        }

                        // The lambda reads item.Index when clicked, not when the listener is
                        // added.
                        item.Button.onClick.AddListener(() => { OnStoreItemClicked(item.Index); });
                    }
                }
            }
        }

        public override void Open()
        {
            base.Open();

            // The button may have been hidden when the cooldown expired with no video ready.
            _freeCoinsButton.Active = true;

            // A nonzero cooldown takes priority: the button shows the countdown and stays
            // disabled, whatever the video's availability.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                _freeCoinsButton.Interactable = false;
            } 
            else if (PluginsManager.Instance.RewardedVideoAvailable)
            {
                _freeCoinsButton.TitleText      = string.Format(ScriptLocalization.GetCoins, PluginsManager.Instance.RemoteData.WatchVideoReward);
                _freeCoinsButton.Interactable   = true;
            }
            else
            {
                _freeCoinsButton.TitleText      = ScriptLocalization.NotAvailable;
                _freeCoinsButton.Interactable   = false;
            }

            // Each += adds another handler, so Open and Close must alternate; opening twice
            // without closing would run each handler twice.
            PluginsManager.Instance.OnRewardedVideoCompleted        += OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired     += OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnPurchaseInAppCompleted        += OnPurchaseCompleted;
            PluginsManager.Instance.OnPurchaseInAppFailed           += OnPurchaseFailed;
            PluginsManager.Instance.OnPurchasesRestored             += OnPurchasesRestored;

            PluginsManager.Instance.OnGamePause                     += OnPause;

            _coinsFrame.UpdateValue();
        }

        public override void Close()
        {
            base.Close();

            PluginsManager.Instance.OnRewardedVideoCompleted        -= OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired     -= OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnPurchaseInAppCompleted        -= OnPurchaseCompleted;
            PluginsManager.Instance.OnPurchaseInAppFailed           -= OnPurchaseFailed;
            PluginsManager.Instance.OnPurchasesRestored             -= OnPurchasesRestored;

            PluginsManager.Instance.OnGamePause                     -= OnPause;
        }

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.CloseActiveWindow();
        }

        public void OnStoreItemClicked(int index)
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // Relies on the product list keeping the order it had in Start, since index was taken
            // from it there.
            Product product = PluginsManager.Instance.StoreController.products.all[index];
            PluginsManager.Instance.PurchaseItem(product);

            // The analytics action uses the last dot-separated part of the id, so an id
            // "pack.coins.small" is logged as "CLK-small".
            string shortId = product.definition.id.Split('.').Last();
            shortId = string.Format("{0}-{1}", "CLK", shortId);

            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category    = "Shop",
                Action      = shortId
            });
        }

        public void OnRewardedVideoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            PluginsManager.Instance.ShowRewardedVideo();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category    = "Shop",
                Action      = "GetCoins"
            });
        }

        public void OnRestorePurchasesButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.RestorePurchases();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category    = "Shop",
                Action      = "Restore"
            });
        }

        public void OnRewardedVideoCompleted()
        {
            CoinsPopup popup    = UIManager.Instance.GetWindow<CoinsPopup>();
            popup.Amount        = PluginsManager.Instance.RemoteData.WatchVideoReward;
            // The cooldown starts and the coin display refreshes only when the player confirms the
            // popup, not when the video ends.
            popup.OnOkClicked   = () =>
            {
                _coinsFrame.UpdateValue();
                PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);
                _freeCoinsButton.Interactable       = false;
                // ApplyTimer reads the cooldown that RewardedVideoTimer has just set.
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);

                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category    = "Shop",
                    Action      = "ReceivedCoins",
                    Value       = PluginsManager.Instance.RemoteData.WatchVideoReward
                });
            };
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
        }

        public void OnRewardedVideoTimerExpired()
        {
            _freeCoinsButton.StopTimer();
            _freeCoinsButton.Interactable   = true;
            _freeCoinsButton.TitleText      = string.Format(ScriptLocalization.GetCoins, PluginsManager.Instance.RemoteData.WatchVideoReward);
            // The button is reset to its ready state, then hidden when no video is loaded; Open
            // shows it again next time.
            _freeCoinsButton.Active         = PluginsManager.Instance.RewardedVideoAvailable;
        }

        public void OnPurchaseCompleted(Product product)
        {
            // Throws if the remote data has no entry for the product id.
            InAppData data = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];

            // For consumables, data.Value is the coin amount shown in the popup; for
            // non-consumables the same field holds a NonConsumableType.
            if (data.Type == ProductType.Consumable)
            {
                CoinsPopup popup    = UIManager.Instance.GetWindow<CoinsPopup>();
                popup.Amount        = data.Value;
                popup.OnOkClicked   = () =>
                {
                    _coinsFrame.UpdateValue();
                };
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
            } 
            else
            {
                InAppData.NonConsumableType type = (InAppData.NonConsumableType)data.Value;
                ProcessNonConsumablePurchase(product.definition.id, type);
            }

            // Revenue converts the store's decimal price to double, and each completed purchase is
            // logged with quantity 1.
            PluginsManager.Instance.LogInApp(new AnalyticsInApp()
            {
                TransactionId       = product.transactionID,
                Name                = product.metadata.localizedTitle,
                SKU                 = product.definition.id,
                Category            = product.definition.type.ToString(),
                Revenue             = (double)product.metadata.localizedPrice,
                Currency            = product.metadata.isoCurrencyCode,
                Quantity            = 1
            });

            // For example, an id "pack.coins.small" is logged as "IAP-small".
            string shortId = product.definition.id.Split('.').Last();
            shortId = string.Format("{0}-{1}", "IAP", shortId);

            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category    = "Shop",
                Action      = shortId,
                Value       = data.Type == ProductType.Consumable ? data.Value : (long?)null
            });
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {

        }

        public void OnPurchasesRestored(bool success)
        {
            if (success)
            {
                // Every non-consumable product with a receipt is processed again, so items already
                // owned pass through ProcessNonConsumablePurchase a second time.
                for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
                {
                    Product product = PluginsManager.Instance.StoreController.products.all[i];

                    if (product.definition.type == ProductType.NonConsumable &&
                        product.hasReceipt)
                    {
                        InAppData data = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
                        InAppData.NonConsumableType type = (InAppData.NonConsumableType)data.Value;

                        ProcessNonConsumablePurchase(product.definition.id, type);
                    }
                }
            }
        }

        /// <summary>
        /// Running this more than once for the same id has the same effect as running it once: the
        /// id is added only if missing, the item is set to purchased again, and only locked
        /// characters are unlocked.
        /// </summary>
        private void ProcessNonConsumablePurchase(string id, InAppData.NonConsumableType type)
        {
            if (!GameManager.Instance.IsItemPurchased(id))
                GameManager.Instance.AddPurchasedItem(id);

            // Throws if the id has no shop item, so every non-consumable the store can return
            // needs a matching ShopItem.
            ShopItem item = _categorizedItems[id];
            item.Price      = ScriptLocalization.Purchased;
            item.Disabled   = true;

            switch (type)
            {
                case InAppData.NonConsumableType.AllCharactersUnlocked:
                
                    // Character indices 0 to count-1 are taken from the number of names in the
                    // Character enum, so the game manager's character indices must follow that
                    // enum's order.
                    int characterCount = Enum.GetNames(typeof(Character)).Length;

                    for (int i = 0; i < characterCount; ++i)
                    {
                        if (!GameManager.Instance.IsCharacterUnlocked(i))
                            GameManager.Instance.UnlockCharacter(i);
                    }

                    break;
            }
        }

        /// <summary>
        /// Pausing stops the button's countdown display, and resuming restarts it from the cooldown
        /// the plugin manager reports at that moment. With no cooldown running, nothing changes.
        /// </summary>
        private void OnPause(bool pause)
        {
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                if (pause)
                    _freeCoinsButton.StopTimer();
                else
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
            }
        }
    }
}
