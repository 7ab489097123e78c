/*
 * Exposes static settings stored in PlayerPrefs, each under its own key and with a default for
 * when the key is missing. Booleans are stored as the ints 1 and 0. Setters only change
 * PlayerPrefs in memory, and Sync calls PlayerPrefs.Save to write them to disk.
 */
using UnityEngine;

namespace QuavaRa
{
    public class GameSettings
    {
        #region Constants
        
        private const string LAST_VERSION_KEY = "lastVersion";
        private const string MUSIC_VOLUME_KEY = "musicVolume";
        private const string SOUND_VOLUME_KEY = "soundVolume";
        private const string IS_RECORDING_KEY = "isRecording";
        private const string IS_FIRST_LAUNCH = "isFirstLaunch";
        private const string REWARDED_VIDEO_COOLDOWN = "rewardedVideoCooldown";
        private const string LAST_TIMESTAMP = "lastTimestamp";
        
        #endregion

        #region Properties
        
        public static string LastVersion
        {
            get
            {
                // Defaults to an empty string, so any nonempty Version differs from it on the
                // first run.
                return PlayerPrefs.GetString(LAST_VERSION_KEY, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(LAST_VERSION_KEY, value);
            }
        }

        public static float MusicVolume
        {
            get
            {
                // Both volumes default to 0.5 until a value is stored.
                return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 0.5f);
            }
            set
            {
                PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
            }
        }

        public static float SoundVolume
        {
            get
            {
                return PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 0.5f);
            }
            set
            {
                PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, value);
            }
        }

        public static bool IsRecording
        {
            get
            {
                return PlayerPrefs.GetInt(IS_RECORDING_KEY, 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(IS_RECORDING_KEY, value ? 1 : 0);
            }
        }

        public static bool IsFirstLaunch
        {
            get
            {
                // Defaults to 1, so this reads true until something stores false.
                return PlayerPrefs.GetInt(IS_FIRST_LAUNCH, 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(IS_FIRST_LAUNCH, value ? 1 : 0);
            }
        }

        public static int RewardedVideoCooldown
        {
            get
            {
                return PlayerPrefs.GetInt(REWARDED_VIDEO_COOLDOWN, 0);
            }
            set
            {
                PlayerPrefs.SetInt(REWARDED_VIDEO_COOLDOWN, value);
            }
        }

        public static string LastTimestamp
        {
            get
            {
                // No default is passed, so PlayerPrefs returns an empty string when the key is
                // unset.
                return PlayerPrefs.GetString(LAST_TIMESTAMP);
            }
            set
            {
                PlayerPrefs.SetString(LAST_TIMESTAMP, value);
            }
        }
        
        #endregion

        #region Public Methods
        
        public static void Sync()
        {
            PlayerPrefs.Save();
        }

        #endregion
    }
}
