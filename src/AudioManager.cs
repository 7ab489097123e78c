using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Music per scene, sound effects by clip name and the looping character sound, each on its
    /// own source. Volumes come from GameSettings.
    /// </summary>
    [Prefab("AudioManager")]
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        #region Fields

        [SerializeField]
        private AudioSource     _musicSource;
        [SerializeField]
        private AudioSource     _sfxSource;
        [SerializeField]
        private AudioSource     _characterSource;

        [Header("Music")]
        [SerializeField]
        private AudioClip       _menuMusic;
        [SerializeField]
        private AudioClip       _forestMusic;
        [SerializeField]
        private AudioClip       _castleMusic;
        [SerializeField]
        private AudioClip       _caveMusic;
        [SerializeField]
        private float           _crossFadeDuration = 1f;

        [Header("Sounds")]
        [SerializeField]
        private List<AudioClip> _soundEffects;
        [SerializeField]
        private AudioClip       _characterSound;

                                private float           _musicVolume;
                                private float           _soundVolume;
                                private bool            _musicSourcePaused;
                                private bool            _characterSoundPaused;
                                private Coroutine       _fadeRoutine;

        #endregion

        #region Properties

        /// <summary>
        /// True while the application is in the background, which pauses the music.
        /// </summary>
        public bool MusicSourcePaused
        {
            get
            {
                return _musicSourcePaused;
            }
        }

        public float MusicVolume
        {
            get
            {
                return _musicVolume;
            }
            set
            {
                _musicVolume            = value;
                _musicSource.volume     = value;
            }
        }

        public float SoundVolume
        {
            get
            {
                return _soundVolume;
            }
            set
            {
                _soundVolume            = value;
                _sfxSource.volume       = value;
                _characterSource.volume = value;
            }
        }

        #endregion

        #region Methods from Base Class

        private void OnApplicationPause(bool paused)
        {
            if (paused == _musicSourcePaused)
                return;

            _musicSourcePaused = paused;

            if (paused)
                _musicSource.Pause();
            else
                _musicSource.UnPause();
        }

        #endregion

        #region Public Methods

        public void Init()
        {
            _musicSource.loop       = true;
            _characterSource.loop   = true;

            MusicVolume = GameSettings.MusicVolume;
            SoundVolume = GameSettings.SoundVolume;
        }

        /// <summary>
        /// Switches to the scene's music at once; a scene without music of its own, or with the
        /// track already playing, changes nothing.
        /// </summary>
        public void PlayMusic(GameScenes scene)
        {
            AudioClip clip = GetMusic(scene);

            if (clip == null || (clip == _musicSource.clip && _musicSource.isPlaying))
                return;

            StopFade();

            _musicSource.clip   = clip;
            _musicSource.volume = _musicVolume;
            _musicSource.Play();
        }

        /// <summary>
        /// Fades the playing music out and the scene's music in, in real time (a loading screen
        /// may run at any time scale).
        /// </summary>
        public void CrossFadeMusic(GameScenes scene)
        {
            AudioClip clip = GetMusic(scene);

            if (clip == null || (clip == _musicSource.clip && _musicSource.isPlaying))
                return;

            StopFade();

            _fadeRoutine = StartCoroutine(CrossFadeRoutine(clip));
        }

        /// <summary>
        /// Plays the clip of that name once; an unknown name only logs a warning.
        /// </summary>
        public void PlaySfx(string name)
        {
            AudioClip clip = _soundEffects.Find(c => c != null && c.name == name);

            if (clip == null)
            {
                Debug.LogWarning(string.Format("AudioManager: no sound effect named \"{0}\"", name));
                return;
            }

            _sfxSource.PlayOneShot(clip);
        }

        public void StopSfx()
        {
            _sfxSource.Stop();
        }

        /// <summary>
        /// Starts the character's looping sound (the player calls it when it starts running).
        /// </summary>
        public void PlayCharacterSound()
        {
            _characterSoundPaused = false;

            if (_characterSound == null)
                return;

            _characterSource.clip = _characterSound;
            _characterSource.Play();
        }

        public void PauseCharacterSound()
        {
            if (_characterSource.isPlaying)
            {
                _characterSource.Pause();
                _characterSoundPaused = true;
            }
        }

        /// <summary>
        /// Resumes only a sound that PauseCharacterSound paused.
        /// </summary>
        public void ResumeCharacterSound()
        {
            if (_characterSoundPaused)
            {
                _characterSoundPaused = false;
                _characterSource.UnPause();
            }
        }

        public void StopCharacterSound()
        {
            _characterSoundPaused = false;
            _characterSource.Stop();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The menu scenes share one track; each world has its own; Splash and Loading have none.
        /// </summary>
        private AudioClip GetMusic(GameScenes scene)
        {
            switch (scene)
            {
                case GameScenes.MainMenu:
                case GameScenes.Menu:
                    return _menuMusic;
                case GameScenes.Forest:
                    return _forestMusic;
                case GameScenes.Castle:
                    return _castleMusic;
                case GameScenes.Cave:
                    return _caveMusic;
                default:
                    return null;
            }
        }

        private void StopFade()
        {
            if (_fadeRoutine != null)
            {
                StopCoroutine(_fadeRoutine);
                _fadeRoutine = null;
            }
        }

        #endregion

        #region Coroutines

        private IEnumerator CrossFadeRoutine(AudioClip clip)
        {
            float half = _crossFadeDuration / 2;

            if (_musicSource.isPlaying)
            {
                float from = _musicSource.volume;
                float start = Time.realtimeSinceStartup;

                while (Time.realtimeSinceStartup - start < half)
                {
                    _musicSource.volume = from * (1 - (Time.realtimeSinceStartup - start) / half);
                    yield return null;
                }
            }

            _musicSource.clip   = clip;
            _musicSource.volume = 0;
            _musicSource.Play();

            float fadeInStart = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup - fadeInStart < half)
            {
                _musicSource.volume = _musicVolume * (Time.realtimeSinceStartup - fadeInStart) / half;
                yield return null;
            }

            _musicSource.volume = _musicVolume;
            _fadeRoutine = null;
        }

        #endregion
    }
}
