/*
 * Pause window for a running level. Opening it refreshes the coin frame and shows the skip price
 * taken from remote data. Its button handlers raise resume, skip and replay events for
 * subscribers. A skip is paid in coins through a confirmation popup whose OK callback refreshes
 * coins, logs analytics and raises OnSkipLevel. Without enough coins the shop opens instead, and a
 * temporary window-close handler refreshes the coins once the shop closes. Returning to the menu
 * waits for recording to stop before restoring time scale and loading the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace QuavaRa.UI
{
  public class PauseMenu : Window
  {
    [SerializeField]
    private CoinsFrame _coinsFrame;

    [SerializeField]
    private SkipLevelButton _skipLevelButton;

    public event Action OnGameResume;
    public event Action OnSkipLevel;
    public event Action OnGameReplay;

    /// <summary>
    /// Deaths in the current level, set from outside and read only when logging a restart from
    /// pause.
    /// </summary>
    private int _deathCount;
    public int DeathCount
    {
      get { return _deathCount; }
      set { _deathCount = value; }
    }

    public override void Open()
    {
      base.Open();

      _coinsFrame.UpdateValue();
      _skipLevelButton.PriceText = PluginsManager.Instance.RemoteData.SkipLevelPrice.ToString();
    }

    public override void Close()
    {
      base.Close();
    }

    public void OnResumeButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      if (OnGameResume != null)
      {
        OnGameResume();
      }
    }

    public void OnSkipLevelButtonClicked()
    {
      // Example: with a price of 50, a player holding 60 coins gets the popup with Amount -50,
      // while one holding 40 is sent to the shop.
      if(GameManager.Instance.PlayerCoins >= PluginsManager.Instance.RemoteData.SkipLevelPrice)
      {
        AudioManager.Instance.PlaySfx("GoldenButtonClicked");

        var popup = UIManager.Instance.GetWindow<CoinsPopup>();
        popup.Amount = -PluginsManager.Instance.RemoteData.SkipLevelPrice;
        // Skip work is deferred to the popup's OK callback, so nothing is refreshed, logged or
        // raised unless the player confirms.
        popup.OnOkClicked = () =>
        { 
          _coinsFrame.UpdateValue();

          PluginsManager.Instance.LogEvent(new AnalyticsEvent()
          {
            Category = "Game",
            Action = "LevelSkipped",
            Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
            Value = -PluginsManager.Instance.RemoteData.SkipLevelPrice
          });

          if (OnSkipLevel != null)
          {
            OnSkipLevel();
          }
        };

        UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
      }
      else
      {
        // Subscribed before the shop opens so the coin frame can refresh after a purchase;
        // OnWindowClose removes this subscription itself.
        UIManager.Instance.OnWindowClose += OnWindowClose;

        AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
        UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
      }
    }

    public void OnRestartButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Game",
        Action = "LevelResetPause",
        Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
        Deaths = DeathCount.ToString()
      });

      if(OnGameReplay != null)
      {
        OnGameReplay();
      }
    }

    public void OnMenuButtonClicked()
    {
      // The whole exit runs inside the StopRecording callback, so sounds stop and the scene load
      // begins only after that call reports back.
      PluginsManager.Instance.StopRecording(() =>
      {
        AudioManager.Instance.StopCharacterSound();
        AudioManager.Instance.PlaySfx("ButtonClicked");

        // Time scale is set back to 1 before the menu scene loads.
        Time.timeScale = 1.0f;
        GameManager.Instance.DefaultMenu = MenuType.LevelSelect;
        GameManager.Instance.LoadSceneAsync(GameScenes.Menu);
      });
    }

    private void OnWindowClose(Window window)
    {
      // Closing any other window leaves the subscription in place; only a Shop closing removes it
      // and refreshes the coins.
      Shop shop = window as Shop;
      if (shop != null)
      {
        UIManager.Instance.OnWindowClose -= OnWindowClose;
        _coinsFrame.UpdateValue();
      }
    }
  }
}
