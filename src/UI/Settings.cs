/*
 * Settings window that loads the stored music, sound and recording values into its controls in
 * Start. It then adds listeners so later changes update both the audio manager and GameSettings,
 * and OnDestroy removes the same listeners. Button handlers play a click sound and log an
 * analytics event, and some also open a web view, support mail or a rating prompt. When recording
 * is unsupported or not ready, the record row is hidden and the two rows below move up one slot.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace QuavaRa.UI
{
  public class Settings : Window
  {
    [SerializeField]
    private Slider _musicSlider;

    [SerializeField]
    private Slider _soundSlider;

    [SerializeField]
    private RecButton _recButton;

    [SerializeField]
    private Text _versionLabel;

    [SerializeField]
    private RectTransform _recordElement;

    [SerializeField]
    private RectTransform _emailSupportElement;

    [SerializeField]
    private RectTransform _privacyPolicyElement;
  
    protected override void Start()
    {
      base.Start();

      // Values are set before the listeners are added, so loading them neither calls these
      // handlers nor logs a recording change; the record icon still updates inside RecButton.
      _musicSlider.value = GameSettings.MusicVolume;
      _soundSlider.value = GameSettings.SoundVolume;
      _recButton.IsOn = GameSettings.IsRecording;

      _musicSlider.onValueChanged.AddListener(OnMusicSliderValueChanged);
      _soundSlider.onValueChanged.AddListener(OnSoundSliderValueChanged);
      _recButton.OnValueChanged += OnRecordingValueChanged;

      _versionLabel.text = string.Format("{0} {1}", ScriptLocalization.Version, GameManager.Instance.Version);

      // Both original positions are read before either is written. The support row takes the
      // record row's place and the privacy row takes the support row's place, which closes the
      // gap.
      if(PluginsManager.Instance.IsRecordingSupported == false || PluginsManager.Instance.IsReadyForRecording == false)
      {
        _recordElement.gameObject.SetActive(false);

        Vector2 recordPosition = _recordElement.anchoredPosition;
        Vector2 emailSupportPosition = _emailSupportElement.anchoredPosition;

        _emailSupportElement.anchoredPosition = recordPosition;
        _privacyPolicyElement.anchoredPosition = emailSupportPosition;
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      _musicSlider.onValueChanged.RemoveListener(OnMusicSliderValueChanged);
      _soundSlider.onValueChanged.RemoveListener(OnSoundSliderValueChanged);
      _recButton.OnValueChanged -= OnRecordingValueChanged;
    }

    public override void Open()
    {
      base.Open();
    }

    public override void Close()
    {
      base.Close();
    }

    public void OnBackButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      UIManager.Instance.CloseActiveWindow();
    }

    /// <summary>
    /// Runs on every slider move. It applies the volume to the audio manager at once and stores it
    /// in GameSettings, while OnMusicSliderClicked only plays a sound and logs.
    /// </summary>
    public void OnMusicSliderValueChanged(float value)
    {
      AudioManager.Instance.MusicVolume = value;
      GameSettings.MusicVolume = value;
    }

    public void OnMusicSliderClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "Music"
      });
    }

    public void OnSoundSliderValueChanged(float value)
    {
      AudioManager.Instance.SoundVolume = value;
      GameSettings.SoundVolume = value;
    }

    public void OnSoundSliderClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "FX"
      });
    }

    /// <summary>
    /// Reached through RecButton only after Start subscribes it. It stores the choice and logs its
    /// label as On or Off.
    /// </summary>
    public void OnRecordingValueChanged(bool value)
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      GameSettings.IsRecording = value;

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "Record",
        Label = value ? "On" : "Off"
      });
    }

    public void OnEmailSupportButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      PluginsManager.Instance.EmailSupport();

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "Support",
      });
    }

    public void OnPrivacyPolicyButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      // The shared WebView window gets its Url before it is opened; the Facebook and Twitter
      // handlers do the same.
      var popup = UIManager.Instance.GetWindow<WebView>();
      popup.Url = "http://alrenor.com/privacy/";
      UIManager.Instance.OpenWindow(popup);

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "Privacy",
      });
    }

    public void OnFacebookButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      var popup = UIManager.Instance.GetWindow<WebView>();
      popup.Url = "https://www.facebook.com/SampleGamePage/";
      UIManager.Instance.OpenWindow(popup);

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "FB",
      });
    }

    public void OnTwitterButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");

      var popup = UIManager.Instance.GetWindow<WebView>();
      popup.Url = "https://twitter.com/alrenor";
      UIManager.Instance.OpenWindow(popup);

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "Twitter",
      });
    }

    public void OnRateButtonClicked()
    {
      AudioManager.Instance.PlaySfx("ButtonClicked");
      // Analytics is logged right after the rating request, whatever that request does.
      UniRate.Instance.RateIfNetworkAvailable();

      PluginsManager.Instance.LogEvent(new AnalyticsEvent()
      {
        Category = "Settings",
        Action = "RateMe",
      });
    }
  }
}
